using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Presentation
{
    /// <summary>
    /// Dial variant of the meter: an arrow angle replaces the fill bar, and two wheels spin while
    /// gameplay runs.
    /// </summary>
    public class AttentionMeter2 : MonoBehaviour
    {
        #region Variables

        //Changed to Determine Current Engaged State per Engaged States defined in the Inspector (you can resize the list to add or remove Engaged States)
        private int engagedLevel = -1;

        [Header("Custom")]
        //The class that stores the current attention value of the session
        [SerializeField] private Attention attention;


        [Header("GameObjects <GET FROM PARENT OBJECT>")]
        //The Gameobject taken as the "Classmates Indicator" in the main meter
        [SerializeField] private Image classmatesIndicator;
        private Animator anim; //The animator of this Attention Meter

        [Header("Arrow Indicator")]
        [SerializeField] private Transform arrow;
        /// <summary>
        /// Remap is called with the 0..1 converted value against 65..-67 degrees, so higher
        /// attention turns the arrow toward the negative z angle.
        /// </summary>
        private float minRotation = 65f;
        private float maxRotation = -67f;
        private float arrowAngle;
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
            // The Animator must be on this same GameObject, because it is fetched here rather than
            // assigned in the Inspector.
            anim = GetComponent<Animator>();


            //send variable to meter converter
            float attentionValueConverted = engagedStateConversion.Evaluate(attention.value);

            float newArrowRotation = Utilities.Remap(attentionValueConverted, 0f, 1f, minRotation, maxRotation);
            arrow.localRotation = Quaternion.Euler(arrow.localRotation.eulerAngles.x, arrow.localRotation.eulerAngles.y, newArrowRotation);


            //update the values.

            engagedLevel = CalculateCurrentEngagedLevel(classmatesStates.Count, attentionValueConverted);
            classmatesIndicator.sprite = classmatesStates[engagedLevel];
        }

        // Update is called once per frame
        private void Update()
        {
            // We only want to update the attention meters in the gameplay state
            if (AppManager.Instance.state == AppManager.AppState.Gameplay)
            {
                // Update the arrow rotation
                float attentionValueConverted = engagedStateConversion.Evaluate(attention.value);

                float newArrowRotation = Utilities.Remap(attentionValueConverted, 0f, 1f, minRotation, maxRotation);
                // The flicker swings the arrow by up to arrowFlickerForce degrees either way, with
                // a period of 2π / arrowFlickerSpeed seconds. It is visual only: the engaged band
                // uses the value without flicker.
                float flick = Mathf.Sin(Time.time * arrowFlickerSpeed) * arrowFlickerForce;
                arrowAngle = newArrowRotation + flick;
                arrow.localRotation = Quaternion.Euler(this.arrow.localRotation.eulerAngles.x, this.arrow.localRotation.eulerAngles.y, arrowAngle);

                int newEngagedLevel = CalculateCurrentEngagedLevel(classmatesStates.Count, attentionValueConverted);
                // The trigger name "Buzz" must match this meter's animator controller exactly.
                if (engagedLevel != newEngagedLevel)
                {
                    //play the trigger you made in the meter and classmates state animator to "buzz"
                    anim.SetTrigger("Buzz");


                    //update the engaged level
                    engagedLevel = newEngagedLevel;

                    //change the image
                    classmatesIndicator.sprite = classmatesStates[engagedLevel];
                }


                // The wheel speeds are degrees per second, and the wheels turn only in the
                // Gameplay state.
                wheel1.Rotate(0, 0, wheel1Speed * Time.deltaTime);
                wheel2.Rotate(0, 0, wheel2Speed * Time.deltaTime);
            }
        }

        #endregion


        #region Custom Functions

        /// <summary>
        /// Same banding as in AttentionMeter. For example, with 5 sprites delta is 0.2, so 0.41
        /// falls in band 2.
        /// </summary>
        private int CalculateCurrentEngagedLevel(int numberOfEngagedStates, float attentionValueConverted)
        {
            float delta = 1.0f / numberOfEngagedStates;

            for (int loop = 0; loop < numberOfEngagedStates; loop += 1)
            {
                if (attentionValueConverted <= delta * (loop + 1))
                {
                    return loop;
                }
            }

            Debug.Log("Code should not reach here");
            return engagedLevel;
        }


        public void TriggerMeterUpAnimation()
        {
            this.anim.SetTrigger("MeterUp");
        }

        private void TriggerMeterDownAnimation()
        {
            //trigger corresponding animation
            this.anim.SetTrigger("MeterDown");
        }

        private void OnDestroy()
        {
        }

        #endregion
    }
}
