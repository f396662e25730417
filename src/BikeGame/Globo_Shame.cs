/*
 * Shows a reminder balloon when Space is pressed during a Started round after the phone's photo
 * has been taken, since Space no longer moves the mask then. Each balloon stays visible for four
 * seconds, and a new one cannot start while one is on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BikeGame
{
    public class Globo_Shame : MonoBehaviour
    {
        [SerializeField]
        private GameObject TextBalloon_Reminder;
        [SerializeField]
        private Globo_GameplayManager manager;

        private int numberOfRemindersShown;
        private bool textBalloonGone = true;

        private void Update()
        {
            if(AppManager.Instance.state != AppManager.AppState.Gameplay) return;
            if (manager.gameState != Globo_GameplayManager.GameState.Started) return;

            // The count starts at 0, so only counts 0 and 1 pass: at most two reminders, and later
            // presses are ignored.
            if (Phone.photoHasBeenTaken == true && Input.GetKeyDown(KeyCode.Space) && textBalloonGone && numberOfRemindersShown < 2)
            {
                numberOfRemindersShown++;
                StartCoroutine(ShowTextBalloon_Reminder());
            }
        }

        private IEnumerator ShowTextBalloon_Reminder()
        {
            textBalloonGone = false;
            TextBalloon_Reminder.SetActive(true);
            yield return new WaitForSeconds(4f);
            TextBalloon_Reminder.SetActive(false);
            textBalloonGone = true;
        }
    }
}
