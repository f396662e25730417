/*
 * Keeps the maze's walls, obstacle floors and goal line matched to mazeWidth, and runs the maze's
 * part of a slide round. Editing mazeWidth in the inspector triggers OnValidate, which repositions
 * the walls, refits each floor and resizes the goal line. StartMazeZoomIn animates scale and
 * height, resets the ball, shows a prompt and then starts the ball once an arrow key is pressed.
 * EndMaze moves the ball to its end phase, waits for the meter, sends analytics and shows the
 * repeat and continue buttons. Those buttons then call ContinueAfterMazeEnded or
 * RepeatAfterMazeEnded, which hide the minigame and let the slide advance or replay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Presentation
{
    public class PresentationMaze : MonoBehaviour
    {
        /// <summary>
        /// Full inner span: the walls sit at ±mazeWidth/2, and the ball's horizontal clamp uses it
        /// too.
        /// </summary>
        public float mazeWidth;
        /// <summary>
        /// Width last applied by OnValidate; starts at 0, so any nonzero width is applied on the
        /// first validation.
        /// </summary>
        private float lastMazeWidth;

        /// <summary>
        /// Found by child order under "Borders": child 0 is the left wall and child 1 the right.
        /// </summary>
        private Transform leftWall;
        private Transform rightWall;

        public GoalLine goalLine;
        public PresentationBallController ball;
        public Slide slide;
        [SerializeField] private Animator talkMinigameAnimator;
        [SerializeField] private GameObject panelInputTutorial;
        [SerializeField] private AttentionArea attentionArea;
        public AttentionMeter meter;
        [SerializeField] private AttentionMeter2 meter2;
        [SerializeField] private Animator juliaAnimator;
        [SerializeField] private AttentionMeter3 meter3;
        [SerializeField] private RepeatSlideOptions repeatSlideOptions;

        /// <summary>
        /// Owned here: ClearObstacles destroys every floor's object and empties the list.
        /// </summary>
        public List<ObstacleFloor> floors = new List<ObstacleFloor>();

        void Awake()
        {
            leftWall = transform.Find("Borders").GetChild(0);
            rightWall = transform.Find("Borders").GetChild(1);
        }

        void OnValidate()
        {
            // Runs only when the width changed, so editing other fields does not move walls or
            // obstacles.
            if (lastMazeWidth != mazeWidth)
            {
                lastMazeWidth = mazeWidth;

                // if these references are null, orevents code from running if you update maze while app and not playing
                if (leftWall == null)
                {
                    leftWall = transform.Find("Borders").GetChild(0);
                }
                if (rightWall == null)
                {
                    rightWall = transform.Find("Borders").GetChild(1);
                }

                // Keeps each wall's Y; Z becomes 0.
                leftWall.localPosition = new Vector3(-mazeWidth / 2, leftWall.localPosition.y);
                rightWall.localPosition = new Vector3(mazeWidth / 2, rightWall.localPosition.y);

                foreach (ObstacleFloor floor in floors)
                {
                    floor.AdjustObstaclesPositionToMatchMazeWidth();
                    floor.AdjustObstaclesSizeToMatchHoleProperties();
                }

                if (goalLine == null)
                {
                    goalLine = transform.Find("Goal line").GetComponent<GoalLine>();
                }
                goalLine.SetWidth(mazeWidth);
            }
        }

        public float GetBorderWallThickness()
        {
            // Half the left wall's scaled width, for example rect width 40 at scale 0.5 gives 10.
            // The right wall is taken to have the same thickness.
            return leftWall.GetComponent<RectTransform>().rect.width * leftWall.localScale.x / 2;
        }

        public void ClearObstacles()
        {
            foreach (ObstacleFloor floor in floors)
            {
                // Destroy takes effect at the end of the frame, and the list is cleared right away
                // so it holds no references to doomed objects.
                Destroy(floor.gameObject);
            }
            floors.Clear();
        }

        public void StartMazeZoomIn(float desiredScale, float desiredLocalYPos)
        {
            StartCoroutine(ZoomIn(desiredScale, desiredLocalYPos));
        }

        private IEnumerator ZoomIn(float desiredScale, float desiredLocalYPos)
        {
            // Delay before the zoom begins.
            yield return new WaitForSeconds(1.2f);
            float animationTime = 0.56f;
            float initialScale = transform.localScale.x;
            float initialMazeYPos = transform.localPosition.y;

            for (float t = 0; t < animationTime; t += Time.deltaTime)
            {
                float newScale = Utilities.Remap(t, 0, animationTime, initialScale, desiredScale);
                // Keeps the scale between its start and the target while growing, so a frame never
                // overshoots the target.
                newScale = Mathf.Clamp(newScale, initialScale, desiredScale);
                transform.localScale = new Vector3(newScale, newScale, newScale);

                float newYPos = Utilities.Remap(t, 0, animationTime, initialMazeYPos, desiredLocalYPos);
                transform.localPosition = new Vector3(transform.localPosition.x, newYPos, transform.localPosition.z);

                yield return null;
            }

            // The loop exits with t still below animationTime, so the final values are set exactly
            // here.
            transform.localScale = new Vector3(desiredScale, desiredScale, desiredScale);
            transform.localPosition = new Vector3(transform.localPosition.x, desiredLocalYPos, transform.localPosition.z);

            // The ball is reset after the zoom, so its start height is taken in the zoomed layout.
            ball.RestartBall();

            StartCoroutine(attentionArea.AppearFromBelow());

            // START TALK MINIGAME
            panelInputTutorial.SetActive(true);     // turn on "press any key to start"

            // WaitUntil checks the predicate once per frame; only the left or right arrow counts.
            yield return new WaitUntil(PlayerPressedAKeyToStartTalkMinigame);

            // hide "press any key"
            panelInputTutorial.SetActive(false);

            // start game
            ball.StartBallFalling();
        }

        private bool PlayerPressedAKeyToStartTalkMinigame()
        {
            // GetKeyDown is true only on the frame the key goes down, so holding a key from before
            // does not count.
            if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                return true;
            }

            return false;
        }

        public IEnumerator EndMaze()
        {
            // Switching the phase first starts the ball's end movement during the wait.
            ball.fase = PresentationBallController.Fase.end;
            yield return new WaitForSeconds(0.3f);

            // increase engagement meter
            yield return StartCoroutine(meter3.UpdateEngagedMeter());

            // Runs only after the meter coroutine finishes, because yielding the started coroutine
            // waits for it.
            AnalyticsPresentation.Instance.SendSlideData();
            repeatSlideOptions.ActivateButtons();
        }

        public void ContinueAfterMazeEnded()
        {
            // On the last slide only the finished event is raised; the minigame is not hidden
            // here.
            if (slide.IsLastSlide())
            {
                slide.TriggerFinishedLastSlideEvent();
            }
            else
            {
                // Hides the object two levels above the maze, then advances; NextSlide increments
                // the slide index.
                transform.parent.parent.gameObject.SetActive(false);
                slide.NextSlide();

                juliaAnimator.SetTrigger("setJuliaToThinkSmoothPos");
                slide.musicManager.SwapToThink();
            }
        }

        public void RepeatAfterMazeEnded()
        {
            // Same hiding as continue, but RepeatSlide keeps the slide index and rebuilds the same
            // slide.
            transform.parent.parent.gameObject.SetActive(false);
            slide.RepeatSlide();

            juliaAnimator.SetTrigger("setJuliaToThinkSmoothPos");
            slide.musicManager.SwapToThink();
        }
    }
}
