/*
 * Uses Space as the mask control while the round is Started: pressing starts the mask-down
 * animation and counts it, and releasing starts the mask-up animation. Both stop working once a
 * photo has been taken. Globo_RiderAnimation's coroutines write maskState, and Phone reads it.
 */
using UnityEngine;

namespace BikeGame
{
    public class Globo_Mask : MonoBehaviour
    {
        [SerializeField]
        private Globo_KeysUI keysUI;
        [SerializeField]
        private Globo_GameplayManager gameManager;
        [SerializeField]
        private Globo_Shame shame;
        [SerializeField]
        private Globo_RiderAnimation riderAnim;

        public MaskState maskState;
        public enum MaskState
        {
            Up,
            Down,
            GoingUp,
            GoingDown
        }

        private void Update()
        {
            if(AppManager.Instance.state != AppManager.AppState.Gameplay) return;
            if (gameManager.gameState != Globo_GameplayManager.GameState.Started) return;

            if (Phone.photoHasBeenTaken == false)
            {
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    riderAnim.StartMaskDownAnimation();
                    AnalyticsBikeMask.Instance.timesMaskOff++;
                }

                if (Input.GetKeyUp(KeyCode.Space))
                {
                    riderAnim.StartMaskUpAnimation();
                }
            }

            // Counts every state except Up, so time spent in GoingDown and GoingUp is included. It
            // keeps counting after a photo.
            if(maskState != MaskState.Up) AnalyticsBikeMask.Instance.timeWithMaskOff += Time.deltaTime;
        }
    }
}
