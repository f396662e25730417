using UnityEngine;

namespace Presentation
{
    public class Attention : MonoBehaviour
    {
        [SerializeField]
        private PresentationBallController ball;

        /// <summary>
        /// The collider that moves up towards the end of the maze and checks if the ball is inside of it.
        /// </summary>
        [SerializeField]
        private AttentionArea area;

        [SerializeField]
        private Slide slide;

        [Range(0, 1)]
        [HideInInspector]
        public float value;

        /// <summary>
        /// How much we want to multiply the increase speed when the ball enters the area without having to modify more parameters.
        /// </summary>
        [SerializeField]
        private float increaseSpeedMultiplier = 0.5f;

        [Header("Linear")]
        [SerializeField]
        private float attentionChangeSpeedLinear;

        /// <summary>
        /// A starting value that is used so that the kids see that, from the beginning of the maze, their attention is at 25%.
        /// </summary>
        [SerializeField]
        private float startingValue = 0.25f;

        #region Incremental
        [Header("Incremental")]
        [SerializeField, Range(0, 1)]
        private float attentionChangeSpeedIncremental;

        /// <summary>
        /// The time until the attention gets to its max change speed. This value needs modification only for it to be different from the default value of 5s.
        /// </summary>
        [SerializeField]
        private float timeAtMaxChangeSpeed = 5f;

        private float bulbOnTime;
        private float bulbOffTime;
        #endregion

        private float valueAtEndOfLastSlide;

        private void Awake()
        {
            value = startingValue;
            valueAtEndOfLastSlide = value;
        }

        private void Update()
        {
            if (AppManager.Instance.state == AppManager.AppState.Gameplay && area.checkForAttention)
            {
                LinearChange(true, true);

                value = Mathf.Clamp01(value);
            }
        }

        /// <summary>
        /// Increases or decreases the value of attention depending on weather or not the ball is on at a constant rate.
        /// </summary>
        private void LinearChange(bool increase, bool decrease)
        {
            if (increase && ball.isOn) value += attentionChangeSpeedLinear * increaseSpeedMultiplier * Time.deltaTime;
            if (decrease && !ball.isOn) value -= attentionChangeSpeedLinear * Time.deltaTime;
        }

        /// <summary>
        /// Increases or decreases the value of attention depending on weather or not the ball is on with an increasing/decreasing change speed.
        /// </summary>
        private void AcceleratedChange(bool increase, bool decrease)
        {
            if (increase)
            {
                if (ball.isOn)
                {
                    bulbOnTime += Time.deltaTime;
                    bulbOnTime = Mathf.Clamp(bulbOnTime, 0, timeAtMaxChangeSpeed);
                    value += attentionChangeSpeedIncremental * Utilities.Remap(bulbOnTime, 0, timeAtMaxChangeSpeed, 0, 1) * Time.deltaTime;
                }
                else bulbOnTime = 0;
            }

            if (decrease)
            {
                if (!ball.isOn)
                {
                    bulbOffTime += Time.deltaTime;
                    bulbOffTime = Mathf.Clamp(bulbOffTime, 0, timeAtMaxChangeSpeed);
                    value -= attentionChangeSpeedIncremental * Utilities.Remap(bulbOffTime, 0, timeAtMaxChangeSpeed, 0, 1) * Time.deltaTime;
                }
                else bulbOffTime = 0;
            }
        }

        /// <summary>
        /// Resets the value to the starting value.
        /// </summary>
        public void ResetAttention() => value = startingValue;

        public void UndoAttentionValue()
        {
            value = valueAtEndOfLastSlide;
        }

        public void SaveLastSlideAttentionValue()
        {
            valueAtEndOfLastSlide = value;
        }
    }
}
