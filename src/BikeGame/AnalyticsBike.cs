/*
 * Collects one playthrough's results for the bike minigame and reports them as a single "bike1"
 * analytics event. Gameplay scripts write the public fields through the static Instance, then call
 * SendBikeData, which copies them into a dictionary built in Start and passes it to the analytics
 * reporter. The playthrough id made in Awake is also read by the mask analytics, which ties its
 * "bike2" event to this one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

namespace BikeGame
{
    public class AnalyticsBike : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so other scripts can reach it only while this
        /// object exists.
        /// </summary>
        public static AnalyticsBike Instance;

        #region VARIABLES
        [HideInInspector] public int minigamePlaythroughId;
        private Dictionary<string, object> bike1Param;

        //INGAME EVENTS
        [HideInInspector] public string distanceReached;
        [HideInInspector] public string goalDistance;
        [HideInInspector] public string startDateTime;
        [HideInInspector] public string endDateTime;
        [HideInInspector] public bool lostGame;
        [HideInInspector] public int finalScore;
        [HideInInspector] public string timerLeft;
        [HideInInspector] public string timerStart;
        [HideInInspector] public int timesOpenedTutorial;
        #endregion
        void Awake()
        {
            Instance = this;
            // Random.Range with ints excludes the upper bound, so the id falls between 0 and
            // int.MaxValue minus one. It is created in Awake so that other scripts' Start methods
            // can already read it.
            minigamePlaythroughId = Random.Range(0, int.MaxValue);
        }

        private void Start()
        {
            // Every key gets a placeholder here, so SendBikeData only overwrites existing entries.
            // SendBikeData needs this Start to have run first, or the dictionary is still null.
            bike1Param = new Dictionary<string, object>
            {
                { "bike1Distan", "" },
                { "bike1DistTotal", "" },
                { "bike1End", "" },
                { "bike1GO", false },
                { "bike1id", minigamePlaythroughId.ToString() },
                { "bike1Stars", -1 },
                { "bike1Start", "" },
                { "bike1Time", "" },
                { "bike1TimeTotal", "" },
                { "bike1Tuto", -1 },
                { "bikeversion",SceneManager.GetActiveScene().name },
                { "PlayerID",  AppManager.Instance.deviceID },
                { "version_juego", Application.version },
            };

            MinigameTutorialButton.minigameTutorialOpened.AddListener(CountTutorialOpening);
        }

        private void CountTutorialOpening()
        {
            timesOpenedTutorial++;
        }

        //SEND EVENT
        public void SendBikeData()
        {
            bike1Param["bike1Distan"] = distanceReached;
            bike1Param["bike1DistTotal"] = goalDistance;
            bike1Param["bike1End"] = endDateTime;
            bike1Param["bike1GO"] = lostGame;
            bike1Param["bike1Stars"] = finalScore;
            bike1Param["bike1Start"] = startDateTime;
            bike1Param["bike1Time"] = timerLeft;
            bike1Param["bike1TimeTotal"] = timerStart;
            bike1Param["bike1Tuto"] = timesOpenedTutorial;

            MyAnalytics.InitializeAnalyticsBeta.ReportCustomEvent("bike1", bike1Param);
        }
        
        void OnDestroy()
        {
            Instance = null;
            MinigameTutorialButton.minigameTutorialOpened.RemoveListener(CountTutorialOpening);
        }

    }
}
