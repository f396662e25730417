using UnityEngine;

[ExecuteInEditMode]
public class KeepCameraAtAspectRatio : MonoBehaviour
{
	Camera cam;

	void Awake() {
		cam = GetComponent<Camera>();
	}

    void Start()
    {
		ChangeCameraViewportRectToMatchAspectRatio();
		if (Application.isPlaying) {
			AppManager.OnScreenResized += ChangeCameraViewportRectToMatchAspectRatio;
		}
    }
	
	void Update()
	{
#if UNITY_EDITOR
		// Update in editor only to see the effects on resizing the game window
		if (!Application.isPlaying) {
			ChangeCameraViewportRectToMatchAspectRatio();
		}
#endif
	}

	void ChangeCameraViewportRectToMatchAspectRatio() {
		float desiredAspectRatio = 16f/9f;
		float sourceAspectRatio = (float)Screen.width/(float)Screen.height/desiredAspectRatio;
		if (sourceAspectRatio < 1f) {
			Rect r = cam.rect;
			r.width = 1f;
			r.height = sourceAspectRatio;
			r.x = 0;
			r.y = (1f - sourceAspectRatio) / 2f;
			cam.rect = r;
		} else {
			float widthAspect = 1/sourceAspectRatio;
			Rect r = cam.rect;
			r.width = widthAspect;
			r.height = 1f;
			r.x = (1f - widthAspect) / 2f;
			r.y = 0;
			cam.rect = r;
		}
	}

	void OnDestroy() {
		if (Application.isPlaying) {
			AppManager.OnScreenResized -= ChangeCameraViewportRectToMatchAspectRatio;
		}
	}

	void UpdateViewportOnNewCamera (Camera cam) {
		ChangeCameraViewportRectToMatchAspectRatio();
	}
}
