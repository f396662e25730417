/*
 * A persistent singleton that changes scenes either behind a loading screen or between screen
 * fades. LoadScene drives the loading bar, tips and text while Unity loads in the background. It
 * holds activation until a minimum bar time has passed and a key is pressed, then fades out,
 * activates the scene and fades back in. The fade methods choose which of fade-out and fade-in
 * wrap a load that activates as soon as it is ready. It also keeps its Canvas's world camera
 * current from CameraForUIAnchors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    private static SceneLoader _instance;

    public static SceneLoader Instance { get { return _instance; } }

    [SerializeField] private LoadingScreenTipManager loadingScreen;
    [SerializeField] private LoadingBarDisplay loadingBar;
    [SerializeField] private LoadingTextManager loadingText;

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);

            // Only the instance that survives subscribes, and OnDestroy removes the subscription.
            CameraForUIAnchors.OnNewCamera += GetNewCameraReferenceForCanvas;
        }
    }

    public void OpenScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void LoadScene(int sceneIndex)
    {
        StartCoroutine(LoadSceneAsyncWithLoadingBar(sceneIndex));
    }

    public void FadeWhiteToScene(int sceneIndex, float fadeDuration = -1)
    {
        StartCoroutine(LoadSceneAsyncFade(sceneIndex, true, true, true, fadeDuration));
    }

    public void FadeBlackToScene(int sceneIndex, float fadeDuration = -1)
    {
        StartCoroutine(LoadSceneAsyncFade(sceneIndex, false, true, true, fadeDuration));
    }

    public void OnlyFadeInToScene(int sceneIndex, bool isBrightFade, float fadeDuration)
    {
        StartCoroutine(LoadSceneAsyncFade(sceneIndex, isBrightFade, false, true, fadeDuration));
    }

    public void OnlyFadeOutToScene(int sceneIndex, bool isBrightFade, float fadeDuration)
    {
        StartCoroutine(LoadSceneAsyncFade(sceneIndex, isBrightFade, true, false, fadeDuration));
    }

    private IEnumerator LoadSceneAsyncWithLoadingBar(int sceneIndex)
    {
        loadingBar.ResetLoadingBar();
        loadingScreen.StartLoadingScreen();
        loadingText.SetLoadingText();

        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneIndex);

        // While activation is held, Unity's reported progress stops at 0.9, so dividing by 0.9
        // scales loading to the range 0 to 1.
        operation.allowSceneActivation = false;
        float timer = 0f;
        float minBarAnimationTime = 4f;
        while (!operation.isDone)
        {
            float minBarAnimationProgress = Mathf.Clamp01(timer / minBarAnimationTime);
            // The bar follows whichever is behind, the load or a 4 s minimum: 2 s in with loading
            // done gives min(0.5, 1) = 0.5.
            float targetProgress = Mathf.Min(minBarAnimationProgress, Mathf.Clamp01(operation.progress / 0.9f));
            loadingBar.SetTarget(targetProgress);
            
            if (operation.progress >= 0.9f && minBarAnimationProgress == 1) // scene is done loading
            {
                loadingText.SetReadyText();
                // isDone stays false until activation is allowed, so the loop keeps waiting for a
                // key, and the fade-out finishes before the new scene appears.
                if (Input.anyKeyDown)
                {
                    yield return StartCoroutine(FadeScreen.Instance.FadeOut(true, -1));
                    operation.allowSceneActivation = true;
                }
            }


            yield return null;
            timer += Time.deltaTime;
        }

        loadingScreen.StopLoadingScreen();
        yield return StartCoroutine(FadeScreen.Instance.FadeIn(true, -1));
    }

    private IEnumerator LoadSceneAsyncFade(int sceneIndex, bool isBrightFade, bool fadeOut = true, bool fadeIn = true, float fadeDuration = -1)
    {
        if (fadeOut)
        {
            yield return StartCoroutine(FadeScreen.Instance.FadeOut(isBrightFade, fadeDuration));
        }

        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneIndex);

        // Activation is allowed at once, so the scene switches as soon as loading finishes.
        operation.allowSceneActivation = true;

        while (!operation.isDone)
        {
            yield return null;
        }

        if (fadeIn)
        {
            yield return StartCoroutine(FadeScreen.Instance.FadeIn(isBrightFade, fadeDuration));
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    private void GetNewCameraReferenceForCanvas(Camera _cam)
    {
        // Needs a Canvas on this GameObject.
        GetComponent<Canvas>().worldCamera = _cam;
    }

    private void OnDestroy()
    {
        CameraForUIAnchors.OnNewCamera -= GetNewCameraReferenceForCanvas;
    }
}
