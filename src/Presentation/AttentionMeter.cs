using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Presentation
{
    /// <summary>
    /// Shows the session attention as a bar fill and as one classmates sprite, chosen by splitting
    /// the converted 0..1 value into as many equal bands as there are sprites.
    /// </summary>
    public class AttentionMeter : MonoBehaviour
    {
        #region Variables

        //Changed to Determine Current Engaged State per Engaged States defined in the Inspector (you can resize the list to add or remove Engaged States)
        private int engagedLevel = -1;

        [Header("Custom")]
        //The class that stores the current attention value of the session
        [SerializeField] private Attention attention;


        [Header("GameObjects <GET FROM PARENT OBJECT>")]
        //The Gameobject taken as the "Bar Indicator Fill" in upper left hand corner
        [SerializeField] private Image redBarIndicator;
        //The Gameobject taken as the "Classmates Indicator" in the main meter
        [SerializeField] private Image classmatesIndicator;
        //The animator of this Attention Meter
        [SerializeField] private Animator animator;

        [Header("Assets")]
        //List of Sprite for Classmates Indicator per state
        [SerializeField] private List<Sprite> classmatesStates;

        [Header("Animation Curve")]
        [SerializeField] private AnimationCurve engagedStateConversion;

        #endregion

        #region Unity Event Functions

        private void Start()
        {
            //send variable to meter converter
            float attentionValueConverted = engagedStateConversion.Evaluate(attention.value);

            //update the values.
            redBarIndicator.fillAmount = attentionValueConverted;

            // Start sets the sprite without a buzz, so the first Update only buzzes if the band
            // has changed since then.
            engagedLevel = CalculateCurrentEngagedLevel(classmatesStates.Count, attentionValueConverted);
            classmatesIndicator.sprite = classmatesStates[engagedLevel];
        }

        private void Update()
        {
            // We only want to update the attention meters in the gameplay state
            if (AppManager.Instance.state == AppManager.AppState.Gameplay)
            {
                //update the red bar indicator as usual.

                float attentionValueConverted = engagedStateConversion.Evaluate(attention.value);
                // The curve output goes straight into fillAmount, so the curve should return
                // values in 0..1.
                redBarIndicator.fillAmount = attentionValueConverted;

                int newEngagedLevel = CalculateCurrentEngagedLevel(classmatesStates.Count, attentionValueConverted);
                // Buzz and swap the sprite only when the band changes, not every frame.
                if (engagedLevel != newEngagedLevel)
                {
                    //play the trigger you made in the meter and classmates state animator to "buzz"
                    animator.SetTrigger("buzz");


                    //update the engaged level
                    engagedLevel = newEngagedLevel;

                    //change the image
                    classmatesIndicator.sprite = classmatesStates[engagedLevel];
                }
            }
        }

        #endregion

        #region Custom Functions

        /// <summary>
        /// Each band's upper bound is inclusive. With 4 states delta is 0.25, so 0.25 gives 0, 0.3
        /// gives 1 and 1.0 gives 3. A value above 1, or an empty list, matches no band and returns
        /// the current engagedLevel unchanged.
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

        public void MeterIn()
        {
            //trigger corresponding animation

            this.animator.SetTrigger("meter in");
        }

        public void MeterOut()
        {
            //trigger corresponding animation

            this.animator.SetTrigger("meter out");
        }
        #endregion
    }
}
