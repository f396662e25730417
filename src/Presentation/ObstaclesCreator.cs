/*
 * Builds the talk minigame's column of obstacle floors from the current slide's answers, one floor
 * per answer object, in bullet-point order, stacked downwards. GenerateObstaclesBySlideAnswers
 * clears the maze, shrinks it, creates floors with a default hole at a random offset and records
 * each intended width. It then waits for the start animation, and CorrectObstacles reveals each
 * answer while animating its floor to the recorded width. Correct answers get wide holes with
 * small sideways steps; incorrect ones get narrow holes with large steps. StartTalkMinigame later
 * zooms in near the first obstacle.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


namespace Presentation
{
    public class ObstaclesCreator : MonoBehaviour
    {
        private PresentationMaze maze;
        private Transform obstaclesParent;
        [SerializeField]
        private ObstacleFloor obstacleFloorPrefab;
        [SerializeField]
        private Animator talkMinigameAnimator;
        [SerializeField]
        private TalkButtonController talkButton;
        [SerializeField]
        private CorrectionIconFeedback obstacleCorrectionFeedbackPrefab;

        [Header("Hole creation properties")]
        [SerializeField]
        private float correctWidth = 158;
        [SerializeField]
        private float incorrectWidth = 67;
        [SerializeField]
        private float defaultWidth = 100; // when there is no hole
        [SerializeField]
        private float correctMinOffset = 50, correctMaxOffset = 90;
        [SerializeField]
        private float incorrectMinOffset = 170, incorrectMaxOffset = 220;
        /// <summary>
        /// CorrectObstacles reads this list by the same index as maze.floors, so both lists must be
        /// filled in the same order.
        /// </summary>
        private List<ObstacleData> obstaclesCreatedData = new List<ObstacleData>();
        /// <summary>
        /// Not reset in CreateObstacles, so a new run steps on from the last offset of the previous
        /// run.
        /// </summary>
        private float lastHoleOffset;


        [Header("Floors spacing")]
        [SerializeField]
        private float distanceBetweenFloors = 20;
        private float startWorldPos;

        [Header("Maze Zoom Values")]
        [SerializeField]
        private float minScale = 0.6f, maxScale = 1.0f; // definitions for zooming minigame
        [SerializeField]
        private float distanceToZoomInFromFirstObstacle;



        /*---------------Unity Start, Update, Etc.---------------*/
        private void Awake()
        {
            maze = GetComponent<PresentationMaze>();
            // Finds a direct child named "Obstacles" that becomes the parent of every floor.
            obstaclesParent = transform.Find("Obstacles");
        }

        /*
         * Creates one obstacle floor at the given height and registers it in the maze.
         */
        public void InstantiateObstacleFloor(float heightWorldspace, float holeWidth, float holeOffset)
        {
            // First, instantiate with no hole
            ObstacleFloor floor = Instantiate(obstacleFloorPrefab, obstaclesParent);
            floor.transform.position = new Vector3(
                floor.transform.position.x,
                heightWorldspace,
                floor.transform.position.z
            );
            // Must come before the width and offset setters, which reset both values to 0 when no
            // maze is set.
            floor.SetMazeReference(maze);
            floor.HoleWidth = holeWidth;
            floor.HoleOffset = holeOffset;
            // Walls are placed at the maze edges first, then sized from the hole.
            floor.AdjustObstaclesPositionToMatchMazeWidth();
            floor.AdjustObstaclesSizeToMatchHoleProperties();

            maze.floors.Add(floor);
        }

        /// <summary>
        /// Moves the hole sideways by a random step in [minOffset, maxOffset], with a coin flip for
        /// direction, and reverses the direction if the hole edge would cross the maze edge.
        /// Example: mazeWidth 400 and holeWidth 158 set the limit at 121; going right from 80 by 70
        /// gives 150 &gt; 121, so the result is 10.
        /// </summary>
        private float RandomHoleOffset(float holeWidth, float minOffset, float maxOffset, float lastOffset, float mazeWidth)
        {
            float randomOffset = Random.Range(minOffset, maxOffset);
            if (CalculateRandomBool(50))
            {
                if (lastOffset + randomOffset > mazeWidth/2 - holeWidth/2)
                {
                    return lastOffset - randomOffset;
                }
                return lastOffset + randomOffset;
            }
            if (lastOffset - randomOffset < - mazeWidth / 2 + holeWidth / 2)
            {
                return lastOffset + randomOffset;
            }
            return lastOffset - randomOffset;
        }

        public IEnumerator GenerateObstaclesBySlideAnswers()
        {
            maze.ClearObstacles();
            maze.goalLine.gameObject.SetActive(false);

            // Sets small scale at begining of minigame
            transform.localScale = new Vector3(minScale, minScale, minScale);
            transform.localPosition = new Vector3(0f, 0f, 0f);

            CreateObstacles();

            talkMinigameAnimator.SetTrigger("start");

            // Waits one frame so the trigger can take effect, then polls until layer 0's current
            // state has played once (normalizedTime 1).
            yield return null;
            while (talkMinigameAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }

            // Started rather than yielded, so this coroutine ends while the corrections run on
            // their own.
            StartCoroutine(CorrectObstacles());
        }

        private void CreateObstacles()
        {
            int numberOfObstacles = 0;
            foreach (BulletPoint bullet in maze.slide.bulletpoints)
            {
                numberOfObstacles += bullet.GetNumberOfAnswerObjects();
            }

            // Centres the stack on this transform by putting half its span above it. Example: 4
            // answers, spacing 20 and scale 0.6 give a start 24 units higher.
            float startHeight = 
                transform.position.y + ((numberOfObstacles) * distanceBetweenFloors * transform.lossyScale.x) / 2;

            obstaclesCreatedData.Clear();
            for (int i = 0; i < maze.slide.bulletpoints.Count; i++)
            {
                for (int j = 0; j < maze.slide.bulletpoints[i].GetNumberOfAnswerObjects(); j++)
                {
                    float width, offset;

                    if (maze.slide.bulletpoints[i].GetIfAnswerObjectIsCorrect(j))
                    {
                        // answer is correct, then, create correct hole
                        width = correctWidth;
                        offset = RandomHoleOffset(correctWidth, correctMinOffset, correctMaxOffset, lastHoleOffset, maze.mazeWidth);
                    }
                    else
                    {
                        // answer is incorrect, then, create incorrect hole
                        width = incorrectWidth;
                        offset = RandomHoleOffset(incorrectWidth, incorrectMinOffset, incorrectMaxOffset, lastHoleOffset, maze.mazeWidth);
                    }

                    ObstacleData obsData;
                    obsData.holeWidth = width;
                    obsData.holeOffset = offset;
                    obstaclesCreatedData.Add(obsData);

                    /*
                     * Obstacles are created here
                     */
                    float height = startHeight - (distanceBetweenFloors * (maze.floors.Count) * transform.lossyScale.x);
                    // Floor k sits k spacings below startHeight, because maze.floors grows by one
                    // per call. It starts with defaultWidth; the real width is applied later by
                    // CorrectObstacles.
                    InstantiateObstacleFloor(height, defaultWidth, offset);

                    // The next hole's step is measured from this one.
                    lastHoleOffset = offset;
                }
            }

            // A value of 1 places the goal line exactly one floor spacing below the last floor.
            float distanceMultiplierFromDefaultFloorsDistance = 1f;
            
            // set transform for goalline's height, one floor distance below the last obstacle
            float goalLineHeight = maze.floors[maze.floors.Count-1].transform.position.y -
                distanceBetweenFloors * distanceMultiplierFromDefaultFloorsDistance * transform.lossyScale.x;

            maze.goalLine.transform.position = new Vector3(
                maze.goalLine.transform.position.x,
                goalLineHeight,
                maze.goalLine.transform.position.z
            );

            maze.goalLine.gameObject.SetActive(true);
        }

        /// <summary>
        /// Walks the same nested order as CreateObstacles, so obstacleIndex matches both the floor
        /// and its recorded data. Each step shows the answer icon, spawns feedback at the hole and
        /// starts the width and vibration coroutines, which begin after their own 1 s delay, then
        /// waits 0.25 s. The talk button appears 0.25 s after the last step, before the last
        /// floor's animation ends.
        /// </summary>
        private IEnumerator CorrectObstacles()
        {
            //tiny time to look at the maze before the holes start to change
            yield return new WaitForSeconds(0.2f);

            int obstacleIndex = 0;
            float secondsBetweenCorrections = 0.25f;

            for (int bulletPointsIndex = 0; bulletPointsIndex < maze.slide.bulletpoints.Count; bulletPointsIndex++)
            {
                for (int answerIndex = 0; answerIndex < maze.slide.bulletpoints[bulletPointsIndex].GetNumberOfAnswerObjects(); answerIndex++)
                {
                    maze.slide.bulletpoints[bulletPointsIndex].ShowAnswerIcon(answerIndex);

                    Vector3 holePosWorldSpace = maze.floors[obstacleIndex].GetHoleWorldPosition();

                    // The parent is three levels above this object, so that many ancestors must
                    // exist.
                    CorrectionIconFeedback iconFeedback = Instantiate(
                        obstacleCorrectionFeedbackPrefab, 
                        holePosWorldSpace, 
                        Quaternion.identity, 
                        transform.parent.parent.parent
                    );

                    iconFeedback.StartIconFeedback(maze.slide.bulletpoints[bulletPointsIndex].GetIfAnswerObjectIsCorrect(answerIndex));

                    StartCoroutine(maze.floors[obstacleIndex].ChangeHoleWidthAnimated(obstaclesCreatedData[obstacleIndex].holeWidth));
                    StartCoroutine(maze.floors[obstacleIndex].Vibrate());
                    maze.floors[obstacleIndex].TintObstacleEndPartColor(maze.slide.bulletpoints[bulletPointsIndex].GetIfAnswerObjectIsCorrect(answerIndex));

                    obstacleIndex++;

                    yield return new WaitForSeconds(secondsBetweenCorrections);
                }
            }

            yield return new WaitForSeconds(secondsBetweenCorrections);

            talkButton.EnterButton();
        }

        /// <summary>
        /// The zoom target comes from the first floor's local height plus the configured distance,
        /// and is passed negated together with maxScale.
        /// </summary>
        public void StartTalkMinigame()
        {
            // Execute zoom in
            float heightDifferenceFromFirstObstacleToZoomInPosition =
                (obstaclesParent.GetChild(0).localPosition.y + distanceToZoomInFromFirstObstacle);

            maze.StartMazeZoomIn(maxScale, -heightDifferenceFromFirstObstacleToZoomInPosition);

            AnalyticsPresentation.Instance.talkStartDateTime = Utilities.GetCurrentDateAndTime();
        }

        private bool CalculateRandomBool(int accuracyPercentage)
        {
            // The integer overload of Random.Range returns 0..99, so a threshold of 50 gives
            // exactly a 50% chance.
            float randomFloat = Random.Range(0, 100);

            return randomFloat < accuracyPercentage;
        }

        /// <summary>
        /// The width and offset a floor is meant to end with; only holeWidth is read later.
        /// </summary>
        struct ObstacleData
        {
            public float holeWidth;
            public float holeOffset;
        }
    }
}
