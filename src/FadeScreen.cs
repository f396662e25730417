/*
 * Persistent singleton that fades full-screen white or black overlay Images, taken from its first
 * and second child. FadeIn takes an overlay from opaque to clear, and FadeOut from clear to
 * opaque. Both are coroutines the caller must start and can yield on. The object also listens for
 * CameraForUIAnchors.OnNewCamera so its canvas follows the camera of each newly loaded scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FadeScreen : MonoBehaviour {
    private static FadeScreen _instance;
    public static FadeScreen Instance
    {
        get {
            return _instance;
        }
    }

    // Referencias
    Image whiteFadeScreen;
    Image blackFadeScreen;

    public float fadeDefaultDuration;   // seconds
    public bool fading = false;     // Query this to false: Is fading => {wait}

	void Awake() {
		// Singleton Management
		if (_instance != null && _instance != this) {
			// A duplicate destroys itself and returns before subscribing, so only the surviving
			// instance handles OnNewCamera.
			Destroy(this.gameObject);
			return;
		} else {
			_instance = this;
		}
		DontDestroyOnLoad(gameObject);

        // Referencias
        whiteFadeScreen = transform.GetChild(0).GetComponent<Image>();
        blackFadeScreen = transform.GetChild(1).GetComponent<Image>();

        CameraForUIAnchors.OnNewCamera += GetNewCameraReferenceForCanvas;
    }

    public IEnumerator FadeIn (bool isBrightFade, float fadeDuration = -1f) {
        // Solo funcinonar en cuanto tenga el white
        Image fadeScreen;
        if (isBrightFade) {
            fadeScreen = whiteFadeScreen;
        } else {
            fadeScreen = blackFadeScreen;
        }

        // A negative duration, including the -1 default, selects fadeDefaultDuration. A duration
        // of 0 skips the loop and sets the final alpha at once.
        float t = (fadeDuration < 0) ? fadeDefaultDuration : fadeDuration;
        float startTime = t;

        Color auxColor = fadeScreen.color;
        auxColor.a = 1;
        fadeScreen.color = auxColor;    // Start totally opaque

        fading = true;

        while (t > 0) {
            t -= Time.deltaTime;
            // Remap is given the countdown range startTime to 0 and the alpha range 1 to 0. With a
            // 0.5 s fade, t = 0.25 sits halfway and gives alpha 0.5.
            auxColor.a = Utilities.Remap(t, startTime, 0f, 1f, 0f);
            fadeScreen.color = auxColor;
            yield return null;
        }

        // Override to zero alpha in case it was left semi-transparent
        auxColor.a = 0;
        fadeScreen.color = auxColor;

        fading = false;
    }


    public IEnumerator FadeOut(bool isBrightFade, float fadeDuration = -1f) {
        // Solo funcinonar en cuanto tenga el white
        Image fadeScreen;
        if (isBrightFade) {
            fadeScreen = whiteFadeScreen;
        } else {
            fadeScreen = blackFadeScreen;
        }

        float t = (fadeDuration < 0) ? fadeDefaultDuration : fadeDuration;
        float startTime = t;

        Color auxColor = fadeScreen.color;
        auxColor.a = 0;
        fadeScreen.color = auxColor;    // Start totally transparent

        fading = true;

        while (t > 0) {
            t -= Time.deltaTime;
            // The same countdown is mapped onto alpha 0 to 1, so the overlay grows opaque as t
            // falls.
            auxColor.a = Utilities.Remap(t, startTime, 0f, 0f, 1f);
            fadeScreen.color = auxColor;
            yield return null;
        }

        // Override to full alpha in case it was left semi-transparent
        auxColor.a = 1;
        fadeScreen.color = auxColor;
    }


    void GetNewCameraReferenceForCanvas(Camera _cam) {
        // Makes the announced camera the canvas worldCamera so the overlay renders with the new
        // scene's camera.
        GetComponent<Canvas>().worldCamera = _cam;
    }
    void OnDestroy() {
        // Unsubscribing from the static event keeps it from holding a handler on a destroyed
        // object.
        CameraForUIAnchors.OnNewCamera -= GetNewCameraReferenceForCanvas;
    }
}
