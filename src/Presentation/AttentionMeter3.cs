/*
 * Drives a gauge whose arrow shows a curve-converted attention value and reports a colour band for
 * each step. Update only redraws the arrow from engagedValue, adding a small sine wobble, and
 * spins two wheels during Gameplay. engagedValue itself changes only in the UpdateEngagedMeter
 * coroutine, which animates the meter in, moves the arrow toward the current attention, hands the
 * band to the results manager and animates the meter out, or in ResetMeter when a new maze starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Presentation
{
    public class AttentionMeter3 : MonoBehaviour
    {
        #region Variables

        public enum EngagedLevel
        {
            Red,
            Orange,
            Yellow,
            Green
        }

        /// <summary>
        /// Arrow position on the 0–1 scale after the curve; the arrow angle is derived from it
        /// every Gameplay frame, so changing it moves the arrow.
        /// </summary>
        private float engagedValue;

        [Header("Custom")]
        //The class that stores the current attention value of the session
        [SerializeField] private Attention attention;
        [SerializeField] private SlideResultsManager results;


        [Header("GameObjects <GET FROM PARENT OBJECT>")]
        //The Gameobject taken as the "Classmates Indicator" in the main meter
        [SerializeField] private Image classmatesIndicator;
        private Animator anim; //The animator of this Attention Meter

        [Header("Arrow Indicator")]
        [SerializeField] private Transform arrow;
        /// <summary>
        /// Z angles for engagedValue 0 and 1, so the arrow turns from positive toward negative
        /// angles as engagement rises.
        /// </summary>
        private float minRotation = 70.1f;
        private float maxRotation = -72.6f;
        private float arrowAngle;
        /// <summary>
        /// Units of engagedValue per second in UpdateEngagedMeter; it must be above zero for the
        /// arrow to reach a goal different from its current value.
        /// </summary>
        public float arrowMoveSpeed = 1f;
        public float arrowFlickerSpeed = 1f;
        public float arrowFlickerForce = 1f;

        [Header("Assets")]
        //List of Sprite for Classmates Indicator per state
        [SerializeField] private List<Sprite> classmatesStates;

        [Header("Animation Curve")]
        [SerializeField] private AnimationCurve engagedStateConversion;

        [Space]
        [SerializeField] private Transform wheel1;
        [SerializeField] private Transform wheel2;
        [SerializeField] private float wheel1Speed;
        [SerializeField] private float wheel2Speed;

        [Space]
        [Range(0f, 1f)]
        public float debugAttention;

        #endregion


        #region Unity Event Functions

        private void Start()
        {
            anim = GetComponent<Animator>();

            // The arrow starts from the curve value at the midpoint, not from the session's
            // attention.
            engagedValue = engagedStateConversion.Evaluate(0.5f);
            float newArrowRotation = Utilities.Remap(engagedValue, 0f, 1f, minRotation, maxRotation);
            arrow.localRotation = Quaternion.Euler(arrow.localRotation.eulerAngles.x, arrow.localRotation.eulerAngles.y, newArrowRotation);

            Slide.OnFinishedLastSlide += TriggerEndGameAnimation;
            Slide.OnStartNewMaze += ResetMeter;

            AppManager.Instance.OnRestartScene += StopMotorSounds;
            AppManager.Instance.OnBackToMenu += StopMotorSounds;
        }

        private void StopMotorSounds()
        {
            AudioManager.Instance.StopSound("fxmotor", 0f);
            AudioManager.Instance.StopSound("fxrodamotor", 0f);
        }

        private void Update()
        {
            if (AppManager.Instance.state == AppManager.AppState.Gameplay) //Rotate meter and wheels while in Gameplay
            {
                // Update the arrow rotation
                float newArrowRotation = Utilities.Remap(engagedValue, 0f, 1f, minRotation, maxRotation);
                // Adds an oscillation whose amplitude is arrowFlickerForce degrees; with force 1
                // the angle sways between one degree below and one degree above the base angle.
                float flick = Mathf.Sin(Time.time * arrowFlickerSpeed) * arrowFlickerForce;
                arrowAngle = newArrowRotation + flick;
                arrow.localRotation = Quaternion.Euler(this.arrow.localRotation.eulerAngles.x, this.arrow.localRotation.eulerAngles.y, arrowAngle);


                wheel1.Rotate(0, 0, wheel1Speed * Time.deltaTime);
                wheel2.Rotate(0, 0, wheel2Speed * Time.deltaTime);
            }
        }

        #endregion


        #region Custom Functions

        public IEnumerator UpdateEngagedMeter()
        {
            AudioManager.Instance.PlaySound("fxmotor", 0.8f);
            anim.SetTrigger("In");
            // Waits one frame so the animator can act on the In trigger before its state is read
            // below; otherwise the state info could still describe the previous state.
            yield return null;

            // Holds until the current layer-0 state has played through once, when normalizedTime
            // reaches 1.
            while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
                yield return null;

            yield return new WaitForSeconds(0.7f);

            AudioManager.Instance.PlaySound("fxrodamotor", 0);

            float goalEngagedValue = engagedStateConversion.Evaluate(attention.value);
            // When the goal equals the current value, the else branch runs and its loop exits at
            // once.
            if (goalEngagedValue - engagedValue > 0) //new attention is greater
            {
                // Steps by arrowMoveSpeed times deltaTime each frame and can overshoot the goal by
                // up to one step, which the assignment after the loops corrects.
                while (engagedValue < goalEngagedValue)
                {
                    engagedValue += arrowMoveSpeed * Time.deltaTime;
                    yield return null;
                }
            }
            else
            {
                while (engagedValue > goalEngagedValue)
                {
                    engagedValue -= arrowMoveSpeed * Time.deltaTime;
                    yield return null;
                }
            }

            engagedValue = goalEngagedValue;
            AudioManager.Instance.StopSound("fxrodamotor", 0);

            // The band comes from the exact goal, not from the stepped value.
            results.SetNextResult(CalculateCurrentEngagedLevel(goalEngagedValue));

            // These pauses keep the coroutine running while the Out animation plays, so a caller
            // yielding on it resumes about two seconds after this point.
            yield return new WaitForSeconds(1f);

            anim.SetTrigger("Out");
            AudioManager.Instance.StopSound("fxmotor", 0.8f);

            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Splits 0–1 into equal bands, one per EngagedLevel member. With four members each band is
        /// 0.25 wide: 0.6 fails the 0.25 and 0.5 tests and returns Yellow, any value at or below
        /// 0.25 (negatives too) returns Red, and values above 1 fall through to Green.
        /// </summary>
        private EngagedLevel CalculateCurrentEngagedLevel(float attentionValueConverted)
        {
            int enumSize = System.Enum.GetNames(typeof(AttentionMeter3.EngagedLevel)).Length;

            float delta = 1.0f / enumSize;

            for (int loop = 0; loop < enumSize; loop += 1)
            {
                if (attentionValueConverted <= delta * (loop + 1))
                {
                    return (EngagedLevel)loop;
                }
            }

            Debug.Log("Code should not reach here");
            return AttentionMeter3.EngagedLevel.Green;
        }


        private void TriggerEndGameAnimation()
        {
            Debug.Log("Meter End Game animation");
        }

        private void ResetMeter()
        {
            // Snaps the arrow to the reset attention without animating it.
            attention.ResetAttention();
            engagedValue = this.engagedStateConversion.Evaluate(attention.value);
        }

        /// <summary>
        /// The Slide events are static and AppManager outlives the scene, so the handlers are
        /// removed here; otherwise a destroyed meter would still be called.
        /// </summary>
        private void OnDestroy()
        {
            Slide.OnFinishedLastSlide -= TriggerEndGameAnimation;
            Slide.OnStartNewMaze -= ResetMeter;
            AppManager.Instance.OnRestartScene -= StopMotorSounds;
            AppManager.Instance.OnBackToMenu -= StopMotorSounds;
        }

        #endregion
    }
}
