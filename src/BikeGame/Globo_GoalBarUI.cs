/*
 * Moves the rider icon along a horizontal progress bar. Start places it at initPos, and on each
 * Gameplay frame its local x is recomputed from the manager's currentDistance against
 * distanceGoal, keeping its y and z.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace BikeGame
{
    public class Globo_GoalBarUI : MonoBehaviour
    {
        [SerializeField]
        private Globo_GameplayManager gameManager;
        [SerializeField]
        private Transform riderIcon;
        public float initPos;
        public float finalPos;

        private void Start()
        {
            riderIcon.transform.localPosition = new Vector3(initPos, riderIcon.transform.localPosition.y, riderIcon.transform.localPosition.z);
        }
        private void Update()
        {
            if(AppManager.Instance.state == AppManager.AppState.Gameplay)
            {
                UpdateIconPosition();
            }
        }

        public void UpdateIconPosition()
        {
            // Passes distance on the 0..distanceGoal scale and the initPos..finalPos bar range to
            // Utilities.Remap. The clamp then treats finalPos as the lower bound and initPos as
            // the upper, so it assumes finalPos is not greater than initPos.
            float newPosition = Utilities.Remap(gameManager.currentDistance, 0, gameManager.distanceGoal, initPos, finalPos);
            newPosition = Mathf.Clamp(newPosition, finalPos, initPos);
            riderIcon.transform.localPosition = new Vector3(newPosition, riderIcon.transform.localPosition.y, riderIcon.transform.localPosition.z);
        }
    }
}
