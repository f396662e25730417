/*
 * Runs a falling ball for a maze minigame in three phases. In intro the ball drops until it
 * crosses a marker transform. In gameplay the ball holds its height and the maze scrolls against a
 * signed vertical speed. In end the ball moves by itself again. Update acts only while the app is
 * in the Gameplay state, and it moves the ball only after StartBallFalling sets fall, with arrow
 * input sliding it sideways between the maze's border walls. CollisionWithWall, called from
 * outside, shifts the maze under the ball, sets an upward speed and randomizes spin, while
 * RestartBall returns everything to the idle start.
 */
using UnityEngine;

namespace Presentation
{
    public class PresentationBallController : MonoBehaviour
    {
        /// <summary>
        /// Horizontal speed in local units per second at full input, since GetAxisRaw yields -1, 0
        /// or 1.
        /// </summary>
        [SerializeField] private float ballMaxSpeed;
        /// <summary>
        /// Magnitude of the starting downward speed, which Start and RestartBall set as a negative
        /// value; the end phase also uses it, scaled by 1.5.
        /// </summary>
        [SerializeField] private float fallSpeedDefault;

        public bool fall = false;

        private float ballRadius;
        private CircleCollider2D ballCollider;
        /// <summary>
        /// World-space Y captured in Awake, which RestartBall restores.
        /// </summary>
        private float startPositionY;
        /// <summary>
        /// Either +1 or -1; CollisionWithWall may flip it, and it signs the per-frame rotation.
        /// </summary>
        private int rotationDirection = 1;

        [SerializeField] private PresentationMaze maze;
        [SerializeField] private Transform ballFallsUntilThisLine;
        /// <summary>
        /// Degrees per second; zero until the first bounce and reset to zero by RestartBall, so the
        /// ball does not spin before it hits a wall.
        /// </summary>
        private float rotationSpeed;

        [HideInInspector] public bool isOn;
        private UnityEngine.UI.Image bulbImage;
        [SerializeField] private Sprite bulbOff;
        [SerializeField] private Sprite bulbOn;

        [Header("bounce properties")]
        public float maxFallSpeed;
        /// <summary>
        /// Sign convention used throughout: negative means moving down and positive means moving
        /// up, clamped to ±maxFallSpeed every frame.
        /// </summary>
        public float currentFallSpeed;
        public float gravity = 9.8f;
        /// <summary>
        /// Positive speed assigned on every wall hit, so the ball rises until gravity brings the
        /// speed back below zero; time to the apex is snapVelocityAtBounce / gravity.
        /// </summary>
        public float snapVelocityAtBounce = 300f;
        /// <summary>
        /// Applied only while the speed is negative, so descent can accelerate at a different rate
        /// than ascent.
        /// </summary>
        public float gravityMultiplierWhenFalling = 1f;
        [HideInInspector] public Fase fase;

        public delegate void BallReachesStartingLine();
        /// <summary>
        /// Static, so listeners subscribe without a reference to the ball; it is raised once per
        /// intro, because the phase changes on the same frame.
        /// </summary>
        public static event BallReachesStartingLine OnBallReachedStartingLine;

        void Awake()
        {
            ballRadius = GetComponent<RectTransform>().rect.width / 2;
            ballCollider = GetComponent<CircleCollider2D>();
            startPositionY = transform.position.y;

            // Expects the first child to carry the Image whose sprite shows the bulb state.
            bulbImage = transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
        }

        void Start()
        {
            // Negative, so the ball moves downward from the first falling frame.
            currentFallSpeed = -fallSpeedDefault;
        }

        void Update()
        {
            // Outside Gameplay, nothing moves or rotates, not even the spin.
            if (AppManager.Instance.state != AppManager.AppState.Gameplay)
                return;

            if (fall)
            {
                float horizontalMvementDirection = Input.GetAxisRaw("Horizontal");
                // With ballMaxSpeed 400 and a 0.02 s frame, holding right moves the ball 8 units.
                transform.localPosition += new Vector3(horizontalMvementDirection * ballMaxSpeed * Time.deltaTime, 0, 0);

                // horizontal limits (walls)
                if (transform.localPosition.x - ballCollider.radius < -(maze.mazeWidth / 2) + maze.GetBorderWallThickness())
                {
                    // Snaps the ball's centre so its edge touches the left wall's inner face: with
                    // mazeWidth 800, wall half-thickness 10 and radius 20, the limit is -400 + 20
                    // + 10 = -370. Y is kept and Z becomes 0.
                    transform.localPosition = new Vector3(-(maze.mazeWidth / 2) + ballCollider.radius + maze.GetBorderWallThickness(), transform.localPosition.y);
                }
                if (transform.localPosition.x + ballCollider.radius > maze.mazeWidth / 2 - maze.GetBorderWallThickness())
                {
                    // Mirror of the left limit: in the same example the centre is capped at 400 -
                    // 20 - 10 = 370.
                    transform.localPosition = new Vector3(maze.mazeWidth / 2 - ballCollider.radius - maze.GetBorderWallThickness(), transform.localPosition.y);
                }
            }

            if (fall)
                BounceMovement();

            // rotation
            Quaternion deltaRotation = Quaternion.Euler(0, 0, rotationSpeed * Time.deltaTime * rotationDirection);
            // Multiplying by the delta rotation accumulates spin each frame, scaled by deltaTime
            // so it is frame-rate independent; it runs even when fall is false.
            transform.rotation = transform.rotation * deltaRotation;
        }

        private void BounceMovement()
        {
            // Each phase integrates currentFallSpeed with gravity, then clamps it to ±maxFallSpeed
            // before using it.
            switch (fase)
            {
                case Fase.intro:
                    {
                        currentFallSpeed -= gravity * gravityMultiplierWhenFalling * Time.deltaTime;
                        currentFallSpeed = Mathf.Clamp(currentFallSpeed, -maxFallSpeed, maxFallSpeed);
                        transform.localPosition += new Vector3(0, currentFallSpeed * Time.deltaTime, 0);
                        // Compares world Y values; once the ball is at or below the marker, the
                        // phase becomes gameplay, so this branch and the event fire only once.
                        if (transform.position.y <= ballFallsUntilThisLine.position.y)
                        {
                            fase = Fase.gameplay;
                            if (OnBallReachedStartingLine != null)
                                OnBallReachedStartingLine();
                        }
                    }
                    break;
                case Fase.gameplay:
                    {
                        // The multiplier applies only while descending. With gravity 9.8,
                        // multiplier 2 and a 0.02 s frame, a falling speed drops by 0.392 and a
                        // rising speed by 0.196.
                        if (currentFallSpeed < 0)
                        {
                            currentFallSpeed -= gravity * gravityMultiplierWhenFalling * Time.deltaTime;
                            currentFallSpeed = Mathf.Clamp(currentFallSpeed, -maxFallSpeed, maxFallSpeed);
                        }
                        else
                        {
                            currentFallSpeed -= gravity * Time.deltaTime;
                            currentFallSpeed = Mathf.Clamp(currentFallSpeed, -maxFallSpeed, maxFallSpeed);
                        }

                        // The maze moves by the negated speed instead of the ball, so the ball
                        // keeps its local height while the walls scroll past it.
                        maze.transform.localPosition += new Vector3(0, -currentFallSpeed * Time.deltaTime, 0);
                    }
                    break;
                case Fase.end:
                    {
                        // moving down
                        {
                            // Both blocks in this phase run every frame, so the ball's vertical
                            // step is the sum of this gravity step and the fixed step below.
                            currentFallSpeed -= gravity * gravityMultiplierWhenFalling * Time.deltaTime;
                            currentFallSpeed = Mathf.Clamp(currentFallSpeed, -maxFallSpeed, maxFallSpeed);
                            transform.localPosition += new Vector3(0, currentFallSpeed * Time.deltaTime, 0);
                        }

                        // moving up    (to leave maze)
                        {
                            // Adds a constant -1.5 × fallSpeedDefault per second: with
                            // fallSpeedDefault 100 that is -150 units per second, independent of
                            // currentFallSpeed.
                            transform.localPosition += new Vector3(0, -fallSpeedDefault * 1.5f * Time.deltaTime, 0);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// deltaY is the world gap between the ball centre and a point one scaled ball radius above
        /// the wall's top edge. Example: wall centre 90 with half-height 10, radius 20 at scale 1,
        /// ball at 120 gives 90 + 10 + 20 - 120 = 0, so nothing moves; a ball at 115 gives 5.
        /// </summary>
        public void CollisionWithWall(Collider2D wallCollider)
        {
            // hit the ball at the bottom of the wall
            float deltaY = wallCollider.transform.position.y +
                wallCollider.bounds.extents.y +
                ballCollider.radius * transform.lossyScale.x -
                transform.position.y;

            // The maze is shifted instead of the ball, which keeps the ball at its fixed gameplay
            // height, matching how BounceMovement scrolls the maze.
            var mazePosition = maze.transform.position;
            mazePosition.y -= deltaY;
            maze.transform.position = mazePosition;

            // The integer overload of Random.Range excludes the maximum, so only 0, 1 and 2 occur.
            switch (UnityEngine.Random.Range(0, 3))     // sometimes two ball_puzzle sounds can overlap, causing a weird loud effect, so make it randomly pick between three options
            {
                case 0: AudioManager.Instance.PlaySoundAdditive("fxbombeta1"); break;
                case 1: AudioManager.Instance.PlaySoundAdditive("fxbombeta2"); break;
                case 2: AudioManager.Instance.PlaySoundAdditive("fxbombeta3"); break;
            }


            // Replaces any current speed, so every hit gives the same rebound whatever the impact
            // speed.
            currentFallSpeed = snapVelocityAtBounce;
            // Random.value lies in [0, 1], so the spin direction flips on roughly 60% of hits.
            if (Random.value > 0.4f)
                rotationDirection *= -1;
            // The integer overload yields 350 to 749 degrees per second.
            rotationSpeed = Random.Range(350, 750);
        }

        public void RestartBall()
        {
            // Reactivates the ball in case it was disabled between rounds.
            gameObject.SetActive(true);
            fall = false;
            currentFallSpeed = -fallSpeedDefault;
            // The world position sets the start height; the next line then zeroes local X, so the
            // ball is centred in its parent while keeping that height.
            transform.position = new Vector3(0, startPositionY, 0);
            transform.localPosition = new Vector3(0, transform.localPosition.y, 0);
            // Stops spinning until the next bounce sets a new speed.
            rotationSpeed = 0;
            transform.rotation = Quaternion.Euler(0, 0, 0);
            TurnOffBulb();
        }

        public void StartBallFalling()
        {
            // Needs currentFallSpeed to be negative already, as set by Start or RestartBall, so
            // the intro drop starts downward.
            fall = true;
            fase = Fase.intro;
        }

        public void TurnOnBulb()
        {
            // isOn is public so other code can read the bulb state; the sprite swap is the visible
            // part.
            isOn = true;
            bulbImage.sprite = bulbOn;
        }

        public void TurnOffBulb()
        {
            isOn = false;
            bulbImage.sprite = bulbOff;
        }

        /// <summary>
        /// Phases advance intro to gameplay inside BounceMovement; end is set from outside, by the
        /// maze's EndMaze.
        /// </summary>
        public enum Fase
        {
            intro,
            gameplay,
            end
        }
    }
}
