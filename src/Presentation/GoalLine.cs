/*
 * Marks the finish of a maze. When the assigned ball collides with it, it starts the parent maze's
 * end sequence, raises a static event, plays the final sound and records the slide end time for
 * analytics. SetWidth sizes the visual rect and the collider together.
 */
using UnityEngine;

namespace Presentation
{
    public class GoalLine : MonoBehaviour
    {
        #region Setup

        public delegate void BallReachesGoalLine();
        public static event BallReachesGoalLine OnBallReachedGoalLine;
        private PresentationMaze maze;
        private RectTransform rectTrans;
        private BoxCollider2D boxCollider;
        [SerializeField] private GameObject ball;

        private void Awake()
        {
            // Requires a PresentationMaze on the direct parent.
            maze = transform.parent.GetComponent<PresentationMaze>();
            rectTrans = GetComponent<RectTransform>();
            boxCollider = GetComponent<BoxCollider2D>();
        }
        #endregion
        #region CustomMethods
        public void SetWidth(float width)
        {
            // Set width in recttransform
            if (rectTrans == null)
            {
                rectTrans = GetComponent<RectTransform>();
            }
            rectTrans.sizeDelta = new Vector2(width, rectTrans.sizeDelta.y);

            // Set width in box collider
            if (boxCollider == null)
            {
                boxCollider = GetComponent<BoxCollider2D>();
            }
            boxCollider.size = new Vector2(width, boxCollider.size.y);
        }
        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject == ball)
            {
                // The coroutine runs on this GoalLine, so disabling or destroying it stops the end
                // sequence.
                StartCoroutine(maze.EndMaze());

                if (OnBallReachedGoalLine != null)
                    OnBallReachedGoalLine();

                AudioManager.Instance.PlaySound("fxfinal", 0f);
                AnalyticsPresentation.Instance.slideEndDateTime = Utilities.GetCurrentDateAndTime();
            }
        }
        #endregion
    }
}
