/*
 * Drives main-menu submenu transitions. Each button handler is ignored while a transition runs;
 * otherwise it starts a coroutine that fades the current submenu out, plays the yellow panel
 * animation and fades the target submenu in. The static state flag is the only guard against
 * overlapping transitions. Because it is static, it is shared by every instance and reset in
 * Start. Submenus are CanvasGroups whose GameObjects are switched on before fading in and off
 * after fading out.
 */
using System.Collections;
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
    public enum State {
        WaitingForPlayerInput,
        Transitioning
    }
    public static State state;

    // Referencias a submenús
    [SerializeField] private Animator yellowPanelAnim;
    [SerializeField] private CanvasGroup mainSubmenu;
    [SerializeField] private CanvasGroup contentSubmenu;
    [SerializeField] private CanvasGroup optionsSubmenu;
    [SerializeField] private CanvasGroup creditsSubmenu;

    void Start() {
        // Comenzar la secuencia
        state = State.WaitingForPlayerInput;
    }

    /// <summary>
    /// The one-frame wait lets the Animator act on the trigger before normalizedTime is read. The
    /// loop then waits until the current state on layer 0 reaches the end of its clip, at
    /// normalizedTime 1.
    /// </summary>
    IEnumerator AnimateYellowPanel(bool expand) {
        if (expand) {
            yellowPanelAnim.SetTrigger("expandPanel");
        } else {
            yellowPanelAnim.SetTrigger("shortenPanel");
        }
        yield return null;
        while (yellowPanelAnim.GetCurrentAnimatorStateInfo (0).normalizedTime < 1) {
            yield return null;
        }
    }

    public void OnContentSubmenuClicked() {
        if (state == State.Transitioning) return;
        StartCoroutine(OpenContentSubmenu());
    }

    IEnumerator OpenContentSubmenu() {
        state = State.Transitioning;
        // This fade is not awaited, so the main submenu fades out while the panel expands. The
        // target submenu starts fading in only once the panel animation finishes.
        StartCoroutine(FadeSubmenuElementsAnimation(mainSubmenu, false));
        yield return StartCoroutine(AnimateYellowPanel(true));
        yield return StartCoroutine(FadeSubmenuElementsAnimation(contentSubmenu, true));
        state = State.WaitingForPlayerInput;
    }

    public void OnOptionsSubmenuClicked() {
        if (state == State.Transitioning) return;
        StartCoroutine(OpenOptionsSubmenu());
    }

    IEnumerator OpenOptionsSubmenu() {
        state = State.Transitioning;
        StartCoroutine(FadeSubmenuElementsAnimation(mainSubmenu, false));
        yield return StartCoroutine(AnimateYellowPanel(true));
        yield return StartCoroutine(FadeSubmenuElementsAnimation(optionsSubmenu, true));
        state = State.WaitingForPlayerInput;
    }

    public void OnCreditsSubmenuClicked() {
        if (state == State.Transitioning) return;
        StartCoroutine(OpenCreditsSubmenu());
    }

    IEnumerator OpenCreditsSubmenu() {
        state = State.Transitioning;
        StartCoroutine(FadeSubmenuElementsAnimation(mainSubmenu, false));
        yield return StartCoroutine(AnimateYellowPanel(true));
        yield return StartCoroutine(FadeSubmenuElementsAnimation(creditsSubmenu, true));
        state = State.WaitingForPlayerInput;
    }

    public void OnCommingSoonButtonClicked()
    {
        if (state == State.Transitioning) return;

        // Loads the coming-soon scene through SceneLoader without entering Transitioning.
        SceneLoader.Instance.FadeWhiteToScene((int)SceneIndexes.COMING_SOON, -1f);
    }

    public void OnBackToMainSubmenuClicked() {
        if (state == State.Transitioning) return;
        StartCoroutine(ReturnToMainSubmenu());
    }

    IEnumerator ReturnToMainSubmenu() {
        state = State.Transitioning;
        
        // Ocultar si activo
        if (contentSubmenu.gameObject.activeSelf)
            StartCoroutine(FadeSubmenuElementsAnimation(contentSubmenu, false));
        if (optionsSubmenu.gameObject.activeSelf)
            StartCoroutine(FadeSubmenuElementsAnimation(optionsSubmenu, false));
        if (creditsSubmenu.gameObject.activeSelf)
            StartCoroutine(FadeSubmenuElementsAnimation(creditsSubmenu, false));

        // The fade-outs above run in parallel with the panel shortening, and only submenus whose
        // GameObject is active are faded. The main submenu fades in only after the panel finishes.
        yield return StartCoroutine(AnimateYellowPanel(false));
        yield return StartCoroutine(FadeSubmenuElementsAnimation(mainSubmenu, true));
        state = State.WaitingForPlayerInput;
    }

    public IEnumerator FadeSubmenuElementsAnimation(CanvasGroup canvasGroup, bool show) {
        float animationTime = 0f;
        // At 60 fps each frame adds about 0.0167 s, so a fade takes about 8 frames. Alpha is set
        // to the goal afterwards because the last step can overshoot 0.13.
        float fadeAnimationDuration = 0.13f;
        float alphaStart, alphaGoal;

        if (show) {
            alphaStart = 0f;
            alphaGoal = 1f;
        } else {
            alphaStart = 1f;
            alphaGoal = 0f;
        }
        
        // Activating before the first alpha change makes the group visible during the fade-in.
        // Groups being hidden are deactivated only after reaching alpha 0.
        if (show) canvasGroup.gameObject.SetActive(true);

        canvasGroup.alpha = alphaStart;
        while (animationTime < fadeAnimationDuration) {
            yield return null;
            animationTime += Time.deltaTime;
            canvasGroup.alpha = Utilities.Remap(animationTime, 0f, fadeAnimationDuration, alphaStart, alphaGoal);
        }
        canvasGroup.alpha = alphaGoal;
        if (!show) canvasGroup.gameObject.SetActive(false);
    }

}
