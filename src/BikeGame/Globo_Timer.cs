/*
 * On each Gameplay frame, writes the manager's remaining time to the text as minutes and seconds.
 */
using UnityEngine;
using TMPro;

namespace BikeGame
{
    public class Globo_Timer : MonoBehaviour
    {
        [SerializeField]
        private Globo_GameplayManager manager;
        [SerializeField]
        private TMP_Text timerText;

        private void Start()
        {

        }

        private void Update()
        {
            if(AppManager.Instance.state != AppManager.AppState.Gameplay) return;
            timerText.text = TimeToMinutesFormat(manager.timer);
        }

        /// <summary>
        /// Truncates to whole seconds, so 125.7 shows "02:05", and any negative value shows
        /// "00:00". Minutes above 60 are logged and capped, so 3700 seconds shows "60:40".
        /// </summary>
        private string TimeToMinutesFormat(float time)
        {
            if (time < 0) return "00:00";

            int timeInt = (int)time;

            int minutes = timeInt / 60;
            if (minutes > 60)
            {
                Debug.Log("Timer too high. Set the time limit to a shorter value");
                minutes = Mathf.Min(minutes, 60);
            }
            int seconds = timeInt % 60;

            return minutes.ToString("00") + ":" + seconds.ToString("00");
        }

    }
}
