/*
 * Drives the moving area that measures whether the ball is inside it during a maze. Static events
 * switch it: reaching the starting line sets it moving down and fades its image in, reaching the
 * goal line stops attention checking, and a new maze resets and deactivates it. AppearFromBelow
 * reactivates it and eases it up from under the first floor to just above the starting line. While
 * the ball touches its collider the ball's bulb is on and the indicator is sent green; the first
 * contact in each maze also enables attention checking and stamps the attention start time in
 * AnalyticsPresentation.
 */
using System.Collections;
using UnityEngine;

namespace Presentation
{
    public class AttentionArea : MonoBehaviour
    {
        //Irrelevant but necessary
        [SerializeField]
        private PresentationMaze maze;

        //Reference to the starting line
        [SerializeField]
        private Transform ballFallsUntilThisLine;

        /// <summary>
        /// Used to know when to start falling.
        /// </summary>
        public float speed;
        /// <summary>
        /// Degrees of wheel rotation per unit of vertical movement.
        /// </summary>
        public float wheelsRotationSpeedMultiplier = 1f;

        // Used for the quacker to react to the ball
        [SerializeField]
        private JuliaTalkPresentation julia; 

        // Used for the indicator arrow to react
        [SerializeField]
        private AttentionAreaIndicator indicator; 

        [HideInInspector]
        public bool move;

        [HideInInspector]
        public bool checkForAttention;

        /// <summary>
        /// Makes the first-contact work in OnCollisionEnter2D happen once per maze; ResetArea
        /// clears it.
        /// </summary>
        private bool ballHasAlreadyEntered;

        [SerializeField]
        private float startOffsetFromStartingLine;

        [SerializeField]
        private AnimationCurve animationCurve;

        private Vector3 lastLocalPosition;

        [SerializeField]
        private Transform rightWheel;

        [SerializeField]
        private Transform leftWheel;

        private void Awake()
        {
            // These are static events, so OnDestroy must remove the same handlers or the events
            // keep calling this destroyed component.
            PresentationBallController.OnBallReachedStartingLine += StartAttentionGameplay;

            GoalLine.OnBallReachedGoalLine += StopAttentionGameplay;

            Slide.OnStartNewMaze += ResetArea;

            // Starts with attention checking off; it only turns on at the first ball contact.
            StopAttentionGameplay();

            lastLocalPosition = transform.localPosition;
        }

        private void Update()
        {
            if (AppManager.Instance.state == AppManager.AppState.Gameplay)
            {
                // Used for the collider to fall into position when the ball is on the starting line
                if (move)
                {
                    Vector3 frameMovement = new Vector3(0, speed * Time.deltaTime, 0);

                    transform.localPosition -= frameMovement;
                }

                // Measured from the actual position, so any movement in Gameplay, including
                // AppearFromBelow's, turns the wheels. Moving down 2 units with a multiplier of 1
                // turns the right wheel by -2 degrees and the left by +2.
                float amountMoved = transform.localPosition.y - lastLocalPosition.y; 

                rightWheel.Rotate(0f, 0f, amountMoved * wheelsRotationSpeedMultiplier);
                
                leftWheel.Rotate(0f, 0f, -amountMoved * wheelsRotationSpeedMultiplier);

                lastLocalPosition = transform.localPosition;
            }
        }

        private void StartAttentionGameplay()
        {
            move = true;

            StartCoroutine(FadeIn());
        }

        private IEnumerator FadeIn()
        {
            var animationDuration = .5f;

            var t = 0f;

            var img = GetComponent<UnityEngine.UI.Image>();

            // The image's current alpha is the target; with 0.8 the alpha reaches 0.4 at t = 0.25
            // s.
            var maxAlpha = img.color.a;

            Color c = img.color;

            c.a = 0;

            img.color = c;

            while(t < animationDuration)
            {
                c.a = Mathf.Clamp01(Utilities.Remap(t, 0, animationDuration, 0, maxAlpha));

                img.color = c;

                yield return null;

                t += Time.deltaTime;
            }

            c.a = maxAlpha;

            img.color = c;
        }

        /// <summary>
        /// Lifts the attention collider in nice way.
        /// </summary>
        public IEnumerator AppearFromBelow()
        {
            var offsetFromFirstFloor = 50f;

            gameObject.SetActive(true);

            // Starts 50 units below the first maze floor in world space, regardless of where the
            // area was.
            var startingYPosition = maze.floors[0].transform.position.y - offsetFromFirstFloor;

            transform.position = new Vector3(transform.position.x, startingYPosition, transform.position.z);

            var t = 0f;

            var animationDuration = .7f;

            var startYPosition = transform.position.y;

            var finalYPosition = ballFallsUntilThisLine.position.y + startOffsetFromStartingLine;

            while (t < animationDuration)
            {
                var normalizedTime = Utilities.Remap(t, 0, animationDuration, 0, 1);

                // The curve's output is mapped from 0..1 onto the start and final heights, so
                // curve values outside 0..1 overshoot them.
                var newYPosition = Utilities.Remap(animationCurve.Evaluate(normalizedTime), 0, 1, startYPosition, finalYPosition);

                transform.position = new Vector3(transform.position.x, newYPosition, transform.position.z);

                yield return null;

                t += Time.deltaTime;
            }

            // The loop stops at whatever t reached, so the final position is set explicitly.
            transform.position = new Vector3(transform.position.x, finalYPosition, transform.position.z);
        }

        private void StopAttentionGameplay()
        {
            checkForAttention = false;
        }

        /// <summary>
        /// Called to reset the area.
        /// </summary>
        private void ResetArea()
        {
            move = false;

            ballHasAlreadyEntered = false;

            checkForAttention = false;

            // Deactivating the GameObject also stops its Update and any running coroutines.
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            PresentationBallController.OnBallReachedStartingLine -= StartAttentionGameplay;

            GoalLine.OnBallReachedGoalLine -= StopAttentionGameplay;

            Slide.OnStartNewMaze -= ResetArea;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // When the ball enters this REALLY HACKY collider
            if (collision.gameObject == maze.ball.gameObject) 
            {
                if (!ballHasAlreadyEntered)
                {
                    ballHasAlreadyEntered = true;

                    checkForAttention = true;

                    AnalyticsPresentation.Instance.attentionStartDateTime = Utilities.GetCurrentDateAndTime();
                }

                // Unlike the block above, this runs on every contact, so the bulb and indicator
                // follow the ball each time it re-enters.
                maze.ball.TurnOnBulb();

                julia.TriggerConfidentTalking();

                indicator.SetGoalColorToGreen();
            }
        }

        private void OnCollisionExit2D(Collision2D collision)
        {
            if (collision.gameObject == maze.ball.gameObject)
            {
                maze.ball.TurnOffBulb();

                julia.TriggerWorriedTalking();

                indicator.SetGoalColorToRed();
            }
        }
    }
}
