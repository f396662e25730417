/*
 * Makes a sprite with a child collider into a clickable action button under a Post. Each gameplay
 * frame it raycasts the mouse against the collider to track hover, press and release. A release
 * inside, after a press inside, switches to the activated sprite, keeps the icon enlarged and
 * calls the matching ActionsController action. TransitionSize eases the icon scale toward its goal
 * every gameplay frame, even while the post blocks input, so a grow or shrink that has started
 * still finishes.
 */
using TMPro;
using UnityEngine;

namespace Quacker
{
    public class PostButton : MonoBehaviour
    {
        private BoxCollider2D buttonCollider;

        /// <summary>
        /// Also read by PostScrollInput to refuse drags over a button, and reset by it after any
        /// action.
        /// </summary>
        [HideInInspector] public bool mouseInside;
        private bool clickedInside;
        /// <summary>
        /// Latches once the button fires and nothing in this class resets it; while it is set,
        /// hovering no longer changes the size goal.
        /// </summary>
        private bool activated;

        /// <summary>
        /// The chosen value is what ActionsController's static event passes to its listeners.
        /// </summary>
        public enum ActionButtonType { LIKE, DISLIKE, REPORT }
        public ActionButtonType buttonType;

        [SerializeField] private Sprite activatedSprite;
        [SerializeField] private GameObject particlesClickPrefab;

        // Transitions
        private int selectedTransitionGoal = 0;
        /// <summary>
        /// Progress from 0 to 1 between the minimum and maximum icon scale; the goal is always 0 or
        /// 1.
        /// </summary>
        private float selectedTransitionCurrentValue = 0f;
        private readonly float selectedTransitionSpeed = 10f;

        private Post postParent;
        private ActionsController actionsController;

        // Events section
        public delegate void MouseEvent();
        public MouseEvent OnClickUpCustomButton;

        private void Awake()
        {
            // Expects the hit collider on child 1 and the scaled, swapped icon on child 0, a Post
            // in a parent, and ActionsController on the GameController object.
            buttonCollider = transform.GetChild(1).GetComponent<BoxCollider2D>();
            postParent = GetComponentInParent<Post>();
            actionsController = GameObject.FindWithTag("GameController").GetComponent<ActionsController>();
        }

        private void Update()
        {
            // Manage state
            if (AppManager.Instance.state == AppManager.AppState.Gameplay)
            {
                // Check mouse input
                if (postParent.IsInteractable())
                {
                    ManageMouseInteractionEventsWithCustomButton();
                }

                // Transition
                TransitionSize();
            }
        }

        private void TransitionSize()
        {
            // Gives the sign of the remaining gap: +1 or -1, or NaN when goal equals current
            // (0/0), which becomes 0. At speed 10 and 60 fps each frame moves about 0.167, so a
            // full grow takes about six frames, and Clamp01 stops overshoot.
            float direction = (selectedTransitionGoal - selectedTransitionCurrentValue) / Mathf.Abs(selectedTransitionGoal - selectedTransitionCurrentValue);
            if (float.IsNaN(direction))
            {
                direction = 0;
            }
            selectedTransitionCurrentValue = Mathf.Clamp01(selectedTransitionCurrentValue + direction * Time.deltaTime * selectedTransitionSpeed);
            float buttonMinScale = 1.115273f;
            float buttonMaxSCale = 1.56562f;
            float updatedScale = Utilities.Remap(selectedTransitionCurrentValue, 0f, 1f, buttonMinScale, buttonMaxSCale);
            transform.GetChild(0).localScale = new Vector3(updatedScale, updatedScale, updatedScale);
        }

        private void ManageMouseInteractionEventsWithCustomButton()
        {
            // The ray is tested against the collider's axis-aligned bounds, not its exact shape.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (buttonCollider.bounds.IntersectRay(ray))
            {
                // Mouse enter over raycast from main camera 
                if (!mouseInside)
                {
                    // On the frame the pointer enters, only the hover is recorded; a press is
                    // captured only on a later frame while the pointer is already inside.
                    MouseEnterCustomButton();
                }
                else
                {
                    // Mouse down event
                    if (Input.GetMouseButtonDown(0))
                    {
                        clickedInside = true;
                    }
                }
            }
            else
            {
                // Mouse exit over raycast from main camera 
                if (mouseInside)
                {
                    MouseExitCustomButton();
                }
            }

            // A release anywhere clears the pending press, but only a release while still hovering
            // activates the button.
            if (clickedInside)
            {
                // Mouse up event
                if (Input.GetMouseButtonUp(0))
                {
                    clickedInside = false;
                    if (mouseInside)
                    {
                        ActivateActionButton();

                        switch (buttonType)
                        {
                            case ActionButtonType.LIKE:
                                actionsController.LikeAction();
                                break;
                            case ActionButtonType.DISLIKE:
                                actionsController.DislikeAction();
                                break;
                            case ActionButtonType.REPORT:
                                actionsController.ReportAction();
                                break;
                            default:
                                break;
                        }
                        AudioManager.Instance.PlaySoundAdditive("fxtap");
                    }
                }
            }
        }

        private void MouseEnterCustomButton()
        {
            mouseInside = true;
            // An activated button keeps its enlarged size when hovered again.
            if (!activated)
            {
                selectedTransitionGoal = 1;
            }
        }

        private void MouseExitCustomButton()
        {
            mouseInside = false;
            // An activated button stays enlarged when the pointer leaves.
            if (!activated)
            {
                selectedTransitionGoal = 0;
            }
        }

        private void ActivateActionButton()
        {
            activated = true;
            selectedTransitionGoal = 1;
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = activatedSprite;

            if (particlesClickPrefab != null)
            {
                // The particles are spawned unparented at the button's world position.
                Instantiate(particlesClickPrefab).transform.position = transform.position;
            }
        }
    }
}
