/*
 * Lets the player drag the current post up and down inside the feed area, and snaps it back when
 * it is pulled past the screen limits. A press that hits the parent's screen collider, with no
 * action button hovered, starts a drag. The post then follows the vertical mouse offset, converted
 * to world units, relative to Post.defaultPosition. On release it either eases back toward the
 * limit it crossed, or, if the post is ready to leave and was pushed above the top, starts
 * Post.PostOut and asks the gameplay manager for the next post.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quacker
{
    public class PostScrollInput : MonoBehaviour
    {
        private Vector3 mousePosAtStartDrag;
        private bool mouseDragging;
        /// <summary>
        /// This post's action buttons, whose hover flags block drags and are cleared after any
        /// action.
        /// </summary>
        [SerializeField] private List<PostButton> actions;
        [SerializeField] private SpriteRenderer postRenderer;
        private Vector3 lastMousePos = Vector3.zero;
        private BoxCollider2D quackerScreenCollider;
        private Vector3 startDragPosition;
        private bool moveToGoal;
        /// <summary>
        /// Assigned in Awake and also read by Post.SetPostData to cap the resting height.
        /// </summary>
        [HideInInspector] public Transform topLimit;
        [HideInInspector] public Transform botLimit;
        /// <summary>
        /// +1 when released above the top limit, -1 when below the bottom limit, 0 when inside the
        /// limits.
        /// </summary>
        private float postDraggedDirection = 0;
        private Post post;
        private void Awake()
        {
            post = GetComponent<Post>();
            // Expects the great-grandparent to have a child named "Screen Limits", with the top
            // marker as its child 0 and the bottom marker as its child 1.
            topLimit = transform.parent.parent.parent.Find("Screen Limits").GetChild(0);
            botLimit = transform.parent.parent.parent.Find("Screen Limits").GetChild(1);
            // The parent's BoxCollider2D defines the area where a press can start a drag.
            quackerScreenCollider = transform.parent.GetComponent<BoxCollider2D>();

            ActionsController.OnActionPerformed += SetMouseOutsidePostButtons;
        }

        private void Update()
        {
            if (AppManager.Instance.state == AppManager.AppState.Gameplay)
            {
                if (CanBeDragged())
                {
                    // Mouse start drag input
                    if (Input.GetMouseButtonDown(0))
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        // A press over a hovered button is not a drag, so clicks don't move the
                        // post. The offset from defaultPosition is stored so the post keeps its
                        // place instead of jumping.
                        if (quackerScreenCollider.bounds.IntersectRay(ray) && !MouseIsHoveringAnyActionButton())
                        {
                            mouseDragging = true;
                            startDragPosition = transform.position - post.defaultPosition;
                            moveToGoal = false;
                            mousePosAtStartDrag = Input.mousePosition;
                        }
                    }

                    if (mouseDragging)
                    {
                        // Relationship between mouse movement screen space and world space
                        Vector3 cursorMovement = Input.mousePosition - mousePosAtStartDrag;
                        // Converting both the offset and the screen origin, then subtracting,
                        // leaves a world-space length without the camera's position; the Scale
                        // that follows zeroes x and z, so movement is vertical only.
                        Vector3 magnitudeOfDrag = Camera.main.ScreenToWorldPoint(cursorMovement) - Camera.main.ScreenToWorldPoint(Vector3.zero);
                        magnitudeOfDrag = Vector3.Scale(magnitudeOfDrag, new Vector3(0, 1, 0));

                        // Apply movement to post
                        Vector3 position = post.defaultPosition + startDragPosition + magnitudeOfDrag;
                        transform.position = position;
                        
                        // Mouse release input
                        if (Input.GetMouseButtonUp(0))
                        {
                            mouseDragging = false;
                            
                            // Apply goal to go if is outside screen
                            if (transform.position.y > topLimit.position.y)
                            {
                                postDraggedDirection = 1;
                            }
                            else if (transform.position.y - post.GetPostBounds().size.y < botLimit.position.y)
                            {
                                postDraggedDirection = -1;
                            }
                            else
                            {
                                postDraggedDirection = 0;
                            }

                            moveToGoal = postDraggedDirection != 0;

                            // Make it leave screen 
                            if (post.isReadyToLeave)
                            {
                                if (postDraggedDirection > 0 && transform.position.y > topLimit.position.y)
                                {
                                    moveToGoal = false;
                                    StartCoroutine(post.PostOut());
                                    GameObject.FindWithTag("GameController").GetComponent<FakeNewsGameplayManager>().CreateNextPost();
                                }
                            }
                        }
                    }

                    if (moveToGoal)
                    {
                        if (postDraggedDirection > 0 && transform.position.y > topLimit.position.y)
                        {
                            float goalVal = topLimit.position.y;
                            // Each frame closes 13 x deltaTime of the remaining gap, about 22% at
                            // 60 fps, and stops once the gap is within 0.1 units.
                            transform.position = new Vector3(transform.position.x, transform.position.y + (goalVal - transform.position.y) * Time.deltaTime * 13f, transform.position.z);
                            if (Mathf.Abs(transform.position.y - goalVal) < 0.1f)
                            {
                                moveToGoal = false;
                            }
                        }

                        if (postDraggedDirection < 0)
                        {
                            if (transform.position.y - post.GetPostBounds().size.y < botLimit.position.y)
                            {
                                // This goal puts the post's bottom edge exactly on the bottom
                                // limit.
                                float goalVal = botLimit.position.y + post.GetPostBounds().size.y;
                                transform.position = new Vector3(transform.position.x, transform.position.y + (goalVal - transform.position.y) * Time.deltaTime * 13f, transform.position.z);
                                if (Mathf.Abs(transform.position.y - goalVal) < 0.1f)
                                {
                                    moveToGoal = false;
                                }
                            }
                        }
                    }

                    lastMousePos = Input.mousePosition;
                }
            }
        }

        /// <summary>
        /// Drags are refused while the conditions panel is open, during an in/out animation and
        /// after the game has ended.
        /// </summary>
        private bool CanBeDragged()
        {
            if (post.manager.conditionsButtonScript.isConditionsPanelOpen)
            {
                return false;
            }

            if (post.isDuringInOutAnimation)
            {
                return false;
            }

            if (post.manager.gameEnded)
            {
                return false;
            }

            return true;
        }

        private bool MouseIsHoveringAnyActionButton()
        {
            foreach (PostButton action in actions)
            {
                if (action.mouseInside)
                {
                    return true;
                }
            }
            return false;
        }

        private int GetMouseVerticalDirection()
        {
            float verticalDelta = Input.mousePosition.y - lastMousePos.y;
            if (verticalDelta == 0)
            {
                return 0;
            }
            return (int)Mathf.Sign(verticalDelta);
        }

        /// <summary>
        /// Clears stale hover flags after an action, so MouseIsHoveringAnyActionButton does not
        /// keep blocking the next drag.
        /// </summary>
        private void SetMouseOutsidePostButtons(PostButton.ActionButtonType actionType)
        {
            foreach (PostButton action in actions)
            {
                action.mouseInside = false;
            }
        }

        private void OnDestroy()
        {
            ActionsController.OnActionPerformed -= SetMouseOutsidePostButtons;
        }
    }
}
