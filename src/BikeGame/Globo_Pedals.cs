/*
 * Reads the pedal keys while the round is Started and requires strict alternation between left
 * (Z/A/Left arrow) and right (X/D/Right arrow). A press on the side opposite the last pedal runs
 * PedalAction, which notifies speed, fatigue and the rider animation and flashes the effort
 * sprite. A press on the same side only starts the wrong-key coroutine on Globo_KeysUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BikeGame
{
    public class Globo_Pedals : MonoBehaviour
    {
        [SerializeField]
        private Globo_BikeSpeed bikeSpeed;
        [SerializeField]
        private Globo_Fatigue fatigue;
        [SerializeField]
        private Globo_KeysUI keys;
        [SerializeField]
        private GameObject effortDropsSprite;
        [SerializeField]
        private Globo_GameplayManager gameManager;
        [SerializeField]
        private Globo_GoalBarUI goalBar;
        [SerializeField]
        private Globo_RiderAnimation animations;

        private enum Pedal
        {
            LEFT,
            RIGHT
        }

        /// <summary>
        /// Starts at the enum's zero value, LEFT, so the first accepted press must be a right key;
        /// pressing left first is shown as wrong.
        /// </summary>
        private Pedal lastPedalUsed;
        private float timeFromLastPedal;

        private void Update()
        {
            if(AppManager.Instance.state != AppManager.AppState.Gameplay) return;
            if (gameManager.gameState != Globo_GameplayManager.GameState.Started) return;

            // Left keys are tested first, so if both sides go down in the same frame only the left
            // press is handled.
            if (Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                if (lastPedalUsed == Pedal.RIGHT)
                {
                    lastPedalUsed = Pedal.LEFT;

                    PedalAction();
                }
                else
                {
                    StartCoroutine(keys.WrongKeyPressed(keys.leftKey, true));
                }
                
            }
            else if (Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                if (lastPedalUsed == Pedal.LEFT)
                {
                    lastPedalUsed = Pedal.RIGHT;

                    PedalAction();
                }
                else
                {
                    StartCoroutine(keys.WrongKeyPressed(keys.rightKey, false));
                }
                
            }

            timeFromLastPedal += Time.deltaTime;
        }

        private void PedalAction()
        {
            bikeSpeed.SpeedGainByPedal();
            fatigue.FatigueIncreaseByPedal();
            StartCoroutine(ShowEffortSprite());
            animations.AddAnimationImpulse();
            // Resets the time since the last accepted pedal, which Update then grows by each
            // frame's deltaTime.
            timeFromLastPedal = 0f;
        }

        /// <summary>
        /// Shows the effort sprite for 0.2 seconds for each accepted pedal.
        /// </summary>
        private IEnumerator ShowEffortSprite()
        {
            effortDropsSprite.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            effortDropsSprite.SetActive(false);
        }
    }
}
