/*
 * Reports a "bike2" analytics event for the mask variant: how often and how long the mask was off,
 * and whether a photo caught the rider. It sends automatically when the end game panel opens and
 * reuses AnalyticsBike's playthrough id so the two events can be matched.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BikeGame
{
    public class AnalyticsBikeMask : MonoBehaviour
    {
        public static AnalyticsBikeMask Instance;

        private Dictionary<string, object> bike2Param;

        [HideInInspector]public int timesMaskOff;
        [HideInInspector] public bool caught;
        [HideInInspector] public float timeWithMaskOff;

        void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            bike2Param = new Dictionary<string, object>
            {
                { "version_juego", Application.version },
                { "bike1id", AnalyticsBike.Instance.minigamePlaythroughId.ToString() },
                { "bike2NumMask", -1 },
                { "bike2Police", false },
                { "bike2TimeMask", "" },
                { "PlayerID",  AppManager.Instance.deviceID },
            };

            Phone.OnPhotoTaken += SetCaught;

            EndGamePanel.OnOpenEndGamePanel += SendBike2Event;
        }

        private void SetCaught()
        {
            caught = true;
        }

        public void SendBike2Event()
        {
            bike2Param["bike2NumMask"] = timesMaskOff;
            bike2Param["bike2Police"] = caught;
            // Stored as text, like the time fields of the bike1 event.
            bike2Param["bike2TimeMask"] = timeWithMaskOff.ToString();

            MyAnalytics.InitializeAnalyticsBeta.ReportCustomEvent("bike2", bike2Param);
        }

        void OnDestroy()
        {
            Instance = null;
            Phone.OnPhotoTaken -= SetCaught;
            EndGamePanel.OnOpenEndGamePanel -= SendBike2Event;
        }
    }
}
