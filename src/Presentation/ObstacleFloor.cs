/*
 * Shows one horizontal maze floor with a hole in it, made of two ObstacleWall pieces and their UI
 * graphics on either side of a gap. Setting HoleWidth or HoleOffset clamps the value to the maze
 * width and then resizes both walls and graphics through AdjustObstaclesSizeToMatchHoleProperties,
 * so a PresentationMaze reference must be in place first (SetMazeReference, or a scene lookup by
 * name). Two coroutines animate the gap width along a curve and shake the floor vertically over
 * the same delay and duration. Walls report their collisions through FloorHit, which reacts only
 * to the maze's ball. Start picks random sprites and flips for each side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


namespace Presentation
{
    public class ObstacleFloor : MonoBehaviour
    {
        /// <summary>
        /// The walls on each side of the hole; their x scale receives the computed side widths, and
        /// FloorHit only flashes the ones that are assigned.
        /// </summary>
        public ObstacleWall leftObstacle;
        public ObstacleWall rightObstacle;

        [Header("Hole shape")]
        [SerializeField]
        private PresentationMaze maze;
        /// <summary>
        /// Set to true when the ball touches either wall; nothing in this class sets it back to
        /// false.
        /// </summary>
        [HideInInspector]
        public bool hit = false;
        /// <summary>
        /// The offset is measured from the maze centre and the width spans the whole gap, both in
        /// the same units as maze.mazeWidth.
        /// </summary>
        [SerializeField]
        private float holeWidth, holeOffset;
        public float HoleWidth
        {
            get { return holeWidth; }
            // Without a maze the width drops to 0 and no resizing happens, because the wall widths
            // depend on mazeWidth. Example: mazeWidth 400 and value 500 give a stored width of
            // 400.
            set {
                if (maze == null)
                {
                    holeWidth = 0;
                    return;
                }

                holeWidth = Mathf.Clamp(value, 0, maze.mazeWidth);
                AdjustObstaclesSizeToMatchHoleProperties();
            }
        }
        public float HoleOffset
        {
            get { return holeOffset; }
            set {
                if (maze == null)
                {
                    holeOffset = 0;
                    return;
                }

                // With mazeWidth 400 the range is -200..200; the clamp ignores the hole's own
                // width, so a wall that would need a negative width is held at 0 by Mathf.Max in
                // the resize.
                holeOffset = Mathf.Clamp(value, -maze.mazeWidth/2, maze.mazeWidth/2);
                AdjustObstaclesSizeToMatchHoleProperties(); 
            }
        }
        [SerializeField]
        private AnimationCurve holeAnimCurve;

        [Header("Graphics")]
        public RectTransform leftGraphic, rightGraphic;
        public List<Sprite> floorSources = new List<Sprite>();
        public List<Sprite> endPartSources = new List<Sprite>();
        /// <summary>
        /// Applied only to the end-part images by TintObstacleEndPartColor.
        /// </summary>
        private Color correctTint = new Color(  136f/255f, 179f/255f, 117f/255f),
                      incorrectTint= new Color( 176f/255f,  89f/255f,  80f/255f);

        /// <summary>
        /// Both coroutines wait this long before moving, so they start in step when they are
        /// launched together.
        /// </summary>
        private float waitTimeBeforeAnimation = 1f;
        public float yDisplacement = 0.1f;



        /// <summary>
        /// Maps the elapsed time to 0..1, samples holeAnimCurve, and maps the sample from 0..1 onto
        /// startWidth..goalWidth. Each frame it assigns through the HoleWidth setter, which clamps
        /// the value and resizes the walls. The last frame can stop short of 1.7 s, so goalWidth is
        /// assigned once more after the loop.
        /// </summary>
        public IEnumerator ChangeHoleWidthAnimated(float goalWidth)
        {
            yield return new WaitForSeconds(waitTimeBeforeAnimation);

            float t = 0;
            float animationDuration = 1.7f;
            float startWidth = HoleWidth;
            while (t < animationDuration)
            {
                float normalizedTime = Utilities.Remap(t, 0, animationDuration, 0, 1);
                float value = Utilities.Remap(holeAnimCurve.Evaluate(normalizedTime), 0, 1, startWidth, goalWidth);
                HoleWidth = value;

                yield return null;
                t += Time.deltaTime;
            }
            HoleWidth = goalWidth;
        }
        public IEnumerator Vibrate()
        {
            yield return new WaitForSeconds(waitTimeBeforeAnimation);

            float t = 0;
            float animationDuration = 1.7f;
            float yStartPos = transform.localPosition.y;
            while (t < animationDuration)
            {
                // With yDisplacement 0.1 the floor moves within ±0.1 of its starting height, at 50
                // rad/s, which is about 8 cycles per second.
                float y = Mathf.Sin(t * 50) * yDisplacement;
                transform.localPosition = new Vector3(
                    transform.localPosition.x,
                    yStartPos + y,
                    transform.localPosition.z
                );

                yield return null;
                t += Time.deltaTime;
            }
            // Restores the exact starting height, because the last sine sample is almost never
            // zero.
            transform.localPosition = new Vector3(
                transform.localPosition.x,
                yStartPos,
                transform.localPosition.z
            );
        }



        /*---------------Unity Start, Update, Etc.---------------*/
        private void Start()
        {
            // Randomizes left image and skew sprite
            leftGraphic.GetComponent<Image>().sprite = floorSources[Random.Range(0, floorSources.Count)];
            // Sets the height to the texture's pixel height and keeps the width, which
            // AdjustObstaclesSizeToMatchHoleProperties later overwrites.
            leftGraphic.sizeDelta = new Vector2(leftGraphic.sizeDelta.x, leftGraphic.GetComponent<Image>().mainTexture.height);

            // Half the time the graphic is flipped vertically by forcing y scale to -1, not by
            // negating the current value.
            if (Random.value > 0.5f)
            {
                leftGraphic.localScale = new Vector3(
                    leftGraphic.localScale.x,
                    -1,
                    leftGraphic.localScale.z
                );
            }
            // Child 0 is the end-part image; each of its axes is flipped independently with a 50%
            // chance.
            leftGraphic.GetChild(0).GetComponent<Image>().sprite = endPartSources[Random.Range(0, endPartSources.Count)];
            Vector3 endScaleLeft = leftGraphic.GetChild(0).localScale;

            if (Random.value > 0.5f)
            {
                endScaleLeft.x *= -1;
            }
            if (Random.value > 0.5f)
            {
                endScaleLeft.y *= -1;
            }
            leftGraphic.GetChild(0).localScale = endScaleLeft;

            // Randomizes right image and skew sprite
            rightGraphic.GetComponent<Image>().sprite = floorSources[Random.Range(0, floorSources.Count)];
            rightGraphic.sizeDelta = new Vector2(rightGraphic.sizeDelta.x, rightGraphic.GetComponent<Image>().mainTexture.height);

            if (Random.value > 0.5f)
            {
                rightGraphic.localScale = new Vector3(
                    rightGraphic.localScale.x,
                    -1,
                    rightGraphic.localScale.z
                );
            }
            rightGraphic.GetChild(0).GetComponent<Image>().sprite = endPartSources[Random.Range(0, endPartSources.Count)];
            Vector3 endScaleRight = rightGraphic.GetChild(0).localScale;

            if (Random.value > 0.5f)
            {
                endScaleRight.x *= -1;
            }
            if (Random.value > 0.5f)
            {
                endScaleRight.y *= -1;
            }
            rightGraphic.GetChild(0).localScale = endScaleRight;
        }

        /// <summary>
        /// Other colliders are ignored. A ball hit sets the flag, flashes both walls, and passes
        /// the wall's own collider (Collision2D.otherCollider in the wall's callback) to the ball.
        /// </summary>
        public void FloorHit(Collision2D collision)
        {
            // Test if the colliding object is ball
            if (collision.gameObject == maze.ball.gameObject)
            {
                hit = true;

                // Flash obstacle red
                if (leftObstacle != null)
                {
                    leftObstacle.HitFeedback();
                }
                if (rightObstacle != null)
                {
                    rightObstacle.HitFeedback();
                }

                maze.ball.CollisionWithWall(collision.otherCollider);
            }
        }

        private void OnValidate()
        {
            // Re-running the setters clamps values edited in the Inspector and resizes the walls
            // in the editor; with no maze assigned, both values are reset to 0.
            HoleWidth = holeWidth;
            HoleOffset = holeOffset;
        }

        /// <summary>
        /// Example: mazeWidth 400, offset 50 and width 100 give right = max(200 - 100, 0) = 100 and
        /// left = max(0 + 200, 0) = 200, so 200 + 100 + 100 covers the full 400. The lookup for a
        /// missing maze only matters for direct calls, because the setters return early without a
        /// maze.
        /// </summary>
        public void AdjustObstaclesSizeToMatchHoleProperties()
        {
            if (maze == null)
            {
                maze = GameObject.Find("Maze").GetComponent<PresentationMaze>();
            }

            // First, calculate how wide each obstacle should be.
            // Then, adjust each graphic above to acquire the proper best size for each one.
            // For the right graphic:
            float rightWidth = Mathf.Max(maze.mazeWidth / 2 - (HoleOffset + HoleWidth / 2), 0);
            rightObstacle.SetWidthAsRight(rightWidth);

            // For the left graphic:
            float leftWidth = Mathf.Max(HoleOffset - HoleWidth / 2 - (-maze.mazeWidth / 2), 0);
            leftObstacle.SetWidthAsLeft(leftWidth);

            // finally adjust graphics widths, keeping their heights
            leftGraphic.sizeDelta = new Vector2(leftWidth, leftGraphic.sizeDelta.y);
            rightGraphic.sizeDelta = new Vector2(rightWidth, rightGraphic.sizeDelta.y);
        }

        public void AdjustObstaclesPositionToMatchMazeWidth()
        {
            if (maze == null)
            {
                maze = GameObject.Find("Maze").GetComponent<PresentationMaze>();
            }

            Vector3 rightPos = rightObstacle.transform.localPosition;
            // Puts each wall's anchor point at its maze edge, ±mazeWidth/2, and moves the matching
            // graphic to the same spot.
            rightPos.x = maze.mazeWidth / 2;
            rightObstacle.transform.localPosition = rightPos;

            Vector3 leftPos = leftObstacle.transform.localPosition;
            leftPos.x = -maze.mazeWidth / 2;
            leftObstacle.transform.localPosition = leftPos;

            leftGraphic.localPosition = leftPos;
            rightGraphic.localPosition = rightPos;
        }

        private void ChangeObstacleColor(Color newColor)
        {
            // Recolours both side graphics and their end parts together.
            leftGraphic.GetComponent<Image>().color = newColor;
            leftGraphic.GetChild(0).GetComponent<Image>().color = newColor;

            rightGraphic.GetComponent<Image>().color = newColor;
            rightGraphic.GetChild(0).GetComponent<Image>().color = newColor;
        }

        public void TintObstacleEndPartColor(bool correctColor)
        {
            // Only the end parts are tinted; the main floor graphics keep their colour.
            if (correctColor)
            {
                leftGraphic.GetChild(0).GetComponent<Image>().color = correctTint;
                rightGraphic.GetChild(0).GetComponent<Image>().color = correctTint;
            }
            else
            {
                leftGraphic.GetChild(0).GetComponent<Image>().color = incorrectTint;
                rightGraphic.GetChild(0).GetComponent<Image>().color = incorrectTint;
            }
        }

        public void SetMazeReference(PresentationMaze _maze)
        {
            maze = _maze;
        }

        public Vector3 GetHoleWorldPosition()
        {
            Vector3 holePositionWorldSpace = transform.position;

            // Scales the local offset into world units. Example: offset 50 with lossyScale.x 0.6
            // moves x by 30. Y and z stay at the floor's position, and rotation is not taken into
            // account.
            holePositionWorldSpace.x += HoleOffset * transform.lossyScale.x;

            return holePositionWorldSpace;
        }
    }
}
