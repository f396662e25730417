/*
 * Parallax background. Each frame it shifts the Image's anchored position by how far the mouse is
 * from the screen centre, and inverse flips the direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuBackgroundMouseAnimation : MonoBehaviour
{
    [Header("Options")]
    public bool inverse = false;

    Vector2 mousePositionClampedInsideScreen;

    Vector2 mouseDisplacementInPixels;
    Vector2 mouseDisplacementNormalized;

    Image background;

    Vector2 calculatedImageAnchoredPosition;
    public Vector2 pixelDisplacementLimits;

    void Awake() {
        background = GetComponent<Image>();
    }

    void Update() {
        // Clamping keeps the normalized displacement within -1 to 1 even when the cursor leaves
        // the window.
        mousePositionClampedInsideScreen = new Vector2 (Mathf.Clamp (Input.mousePosition.x, 0, Screen.width), (Mathf.Clamp (Input.mousePosition.y, 0, Screen.height)));

        if (inverse) {
            mouseDisplacementInPixels = new Vector2 (Screen.width/2f, Screen.height/2f) - mousePositionClampedInsideScreen;
        } else {
            mouseDisplacementInPixels = mousePositionClampedInsideScreen - new Vector2 (Screen.width/2f, Screen.height/2f);
        }

        mouseDisplacementNormalized.x = mouseDisplacementInPixels.x / (Screen.width/2f);
        mouseDisplacementNormalized.y = mouseDisplacementInPixels.y / (Screen.height/2f);

        // Normalized displacement squared to reduce effect on start and end. In between it is still linear.
        calculatedImageAnchoredPosition.x = mouseDisplacementNormalized.x * (pixelDisplacementLimits.x*2f - pixelDisplacementLimits.x * Mathf.Abs(mouseDisplacementNormalized.x));
        calculatedImageAnchoredPosition.y = mouseDisplacementNormalized.y * (pixelDisplacementLimits.y*2f - pixelDisplacementLimits.y * Mathf.Abs(mouseDisplacementNormalized.y));
        background.rectTransform.anchoredPosition = calculatedImageAnchoredPosition;
    }
}
