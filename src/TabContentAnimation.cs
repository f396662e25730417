/*
 * Animates tab content in response to a MenuTabSelector. Index 0 triggers "chapterTab", index 1
 * triggers "minigameTab", and other indices do nothing.
 */
using UnityEngine;

public class TabContentAnimation : MonoBehaviour
{
    [SerializeField] private MenuTabSelector tabSelector;
    private Animator animator;

    void Awake() {
        animator = GetComponent<Animator>();
        tabSelector.OnTabSelected += AnimateToTab;
    }

    void AnimateToTab(int tabindex) {
        if (tabindex == 0) {
            animator.SetTrigger("chapterTab");
        } else if (tabindex == 1) {
            animator.SetTrigger("minigameTab");
        }
    }

    void OnEnable() {
        // Resets to the start position on each enable, matching the selector's reset to tab 0 when
        // it is enabled.
        animator.SetTrigger("initPosition");
    }

    void OnDestroy() {
        tabSelector.OnTabSelected -= AnimateToTab;
    }
}
