/*
 * Auto-scrolls a credits ScrollRect downward while the primary mouse button is not held, and loops
 * back to the top when the bottom is reached. OnEnable resets alpha and position and starts the
 * loop coroutine. FadeContent then brings the CanvasGroup back in from transparent after each
 * loop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CreditsScrollController : MonoBehaviour
{
    [SerializeField] private float scrollSpeed = 0.02f;
    [SerializeField] private float fadeSpeed = 1f;
    private ScrollRect scrollRect;
    [SerializeField] private CanvasGroup group;

    void Awake() {
        scrollRect = GetComponent<ScrollRect>();
    }

    IEnumerator AutomaticAnimation() {
        while (true) {
            yield return null;
            if (Input.GetMouseButton(0)) {
                // El input del usuario gana a la animacion automatica
            } else {
                // Si no hay input, animar el scrollrect
                if (scrollRect.verticalNormalizedPosition <= 0f) {
                    yield return StartCoroutine(FadeContent(false));
                    scrollRect.verticalNormalizedPosition = 1f;
                    yield return StartCoroutine(FadeContent(true));
                }
                // Moves scrollSpeed of the normalized range per second. At the default 0.02, a
                // full pass from 1 to 0 takes 50 seconds.
                scrollRect.verticalNormalizedPosition -= Time.deltaTime * scrollSpeed;
            }
        }
    }

    IEnumerator FadeContent(bool appear) {
        if (!appear) {
            yield break;
        } else {
            group.alpha = 0f;
            // Alpha rises by fadeSpeed per second, so with the default 1 the fade-in lasts about
            // one second.
            while (group.alpha < 1f) {
                group.alpha += Time.deltaTime * fadeSpeed;
                yield return null;
            }
        }
    }

    void OnEnable() {
        group.alpha = 1f;
        scrollRect.verticalNormalizedPosition = 1f;
        StartCoroutine(AutomaticAnimation());
    }

}
