/*
 * Announces its own Camera through the static OnNewCamera event in Awake, so listeners such as
 * FadeScreen can use it.
 */
using UnityEngine;

public class CameraForUIAnchors : MonoBehaviour
{
    Camera cam;

    public delegate void CameraAspectRatioEvent(Camera _cam);
    public static CameraAspectRatioEvent OnNewCamera;

    void Awake() {
        cam = GetComponent<Camera>();

        if (OnNewCamera != null) OnNewCamera(cam);
    }
}
