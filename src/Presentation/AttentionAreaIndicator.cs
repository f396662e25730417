using System.Collections;
using UnityEngine;

namespace Presentation
{
    public class AttentionAreaIndicator : MonoBehaviour
    {
        private ColorState goToColor = ColorState.Red;
        private ColorState currentColor = ColorState.Red;
        private bool transitioning;

        [SerializeField]
        private Transform indicator;

        private void Update()
        {
            if (AppManager.Instance.state == AppManager.AppState.Gameplay)
            {
                // Constantly checks if the colliders' position has returned to the starting position in order to re-arm the arrow.
                if (goToColor == ColorState.Green)
                {
                    if (currentColor == ColorState.Red && !transitioning)
                    {
                        StartCoroutine(MoveToGoalColor(goToColor));
                    }
                }
                else
                {
                    if (currentColor == ColorState.Green && !transitioning)
                    {
                        StartCoroutine(MoveToGoalColor(goToColor));
                    }
                }
            }
        }

        /// <summary>
        /// Sets the goalColor into a nice spinny transition state.
        /// </summary>
        private IEnumerator MoveToGoalColor(ColorState goalColor)
        {
            transitioning = true;

            currentColor = goalColor;

            Quaternion goalQuaternion;

            if (goalColor == ColorState.Green) goalQuaternion = Quaternion.Euler(0, 0, 0);
            else goalQuaternion = Quaternion.Euler(0, 0, 180);

            indicator.Rotate(0, 0, -.1f);

            Quaternion startingQuaternion = indicator.rotation;

            float animationDuration = .1f;

            float animationTimer = 0f;

            while (animationTimer < animationDuration)
            {
                animationTimer += Time.deltaTime;

                var value = Utilities.Remap(animationTimer, 0, animationDuration, 0, 1);

                indicator.rotation = Quaternion.Slerp(startingQuaternion, goalQuaternion, value);

                yield return null;
            }

            indicator.rotation = goalQuaternion;

            currentColor = goalColor;

            transitioning = false;
        }

        /// <summary>
        /// Sets the goal color to green.
        /// </summary>
        public void SetGoalColorToGreen() => goToColor = ColorState.Green;

        /// <summary>
        /// Sets the goal color to red.
        /// </summary>
        public void SetGoalColorToRed() => goToColor = ColorState.Red;

        /// <summary>
        /// Represents the states the colliders around the finish line can be in.
        /// </summary>
        private enum ColorState
        {
            Green,
            Red
        }
    } 
}
