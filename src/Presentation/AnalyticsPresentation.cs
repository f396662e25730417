/*
 * Collects presentation and per-slide gameplay data in public fields that other code fills in,
 * then sends them as two custom analytics events, "pres" and "slide", through
 * InitializeAnalyticsBeta.ReportCustomEvent. Awake builds one dictionary per event with
 * placeholder values and a random playthrough id shared by both, so slide events can be matched to
 * their presentation. Each Send method overwrites the dictionary entries from the current field
 * values right before reporting, so the fields must be set before the call. Tutorial openings are
 * counted through a listener added in Awake and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MyAnalytics;


namespace Presentation
{
    /// <summary>
    /// This WhateverPresentation class is designed for using the old analytics system (no classes) with the new analytics system (InitializeAnalytics and using Unity.Services directly).
    /// </summary>
    public class AnalyticsPresentation : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; code that fills the fields reaches this component
        /// through it.
        /// </summary>
        public static AnalyticsPresentation Instance;

        [HideInInspector]
        public int minigamePlaythroughId;

        private Dictionary<string, object> presParam;

        
        [HideInInspector]
        public string startDateTime;
        
        [HideInInspector]
        public string endDateTime;
        
        [HideInInspector]
        public bool lostGame;
        
        [HideInInspector]
        public int finalScore;
        
        [HideInInspector]
        public int timesOpenedTutorial;

        private Dictionary<string, object> slideParam;

        // --------------- EVENT PARAM -----------------
        [HideInInspector]
        public string playerAnswers;

        [HideInInspector]
        public string slideTitle;

        [HideInInspector]
        public string resultColor;

        [HideInInspector]
        public string slideStartDateTime;

        [HideInInspector]
        public string slideEndDateTime;

        [HideInInspector]
        public string talkStartDateTime;

        [HideInInspector]
        public string attentionStartDateTime;

        private void Awake()
        {
            Instance = this;

            // UnityEngine.Random's int overload excludes the upper bound, so the id falls between
            // 0 and int.MaxValue minus 1; it is not checked for uniqueness.
            minigamePlaythroughId = Random.Range(0, int.MaxValue);

            // AppManager.Instance must already be set when this runs. The empty strings, false and
            // -1 stay in place only until SendPresentationData overwrites them.
            presParam = new Dictionary<string, object>
            {
                { "version_juego", Application.version },
                { "minigameVersion", SceneManager.GetActiveScene().name },
                { "PlayerID", AppManager.Instance.deviceID },
                { "presEnd", "" },
                { "presGO", false },
                { "presId", minigamePlaythroughId.ToString() },
                { "presStars", -1 },
                { "presStart", "" },
                { "presTuto", -1 }
            };

            slideParam = new Dictionary<string, object>()
            {
                { "version_juego", Application.version },
                { "minigameVersion", SceneManager.GetActiveScene().name },
                { "PlayerID", AppManager.Instance.deviceID },
                { "presId", minigamePlaythroughId.ToString() },
                { "slide_id", "" },
                { "slideAnswer", "" },
                { "slideEnd", "" },
                { "slideScore", "" },
                { "slideStart", "" },
                { "slideTalk", "" },
                { "slideBulb" , "" }
            };

            MinigameTutorialButton.minigameTutorialOpened.AddListener(CountTutorialOpening);
        }

        private void CountTutorialOpening()
        {
            // Never reset here, so the count covers every opening for the lifetime of this
            // component and each "pres" event reports the running total.
            timesOpenedTutorial++;
        }

        /// <summary>
        /// Sends the presentation data stored in this class to Unity Analytics.
        /// </summary>
        public void SendPresentationData()
        {
            // The same dictionary is reused on every send, keeping the version, scene and id
            // entries set in Awake.
            presParam["presEnd"] = endDateTime;
            presParam["presGO"] = lostGame;
            presParam["presStars"] = finalScore;
            presParam["presStart"] = startDateTime;
            presParam["presTuto"] = timesOpenedTutorial;

            InitializeAnalyticsBeta.ReportCustomEvent("pres", presParam);
        }

        /// <summary>
        /// Sends the slide data stored in this class to Unity Analytics.
        /// </summary>
        public void SendSlideData()
        {
            slideParam["slide_id"] = slideTitle;
            slideParam["slideAnswer"] = playerAnswers;
            slideParam["slideEnd"] = slideEndDateTime;
            slideParam["slideScore"] = resultColor;
            slideParam["slideStart"] = slideStartDateTime;
            slideParam["slideTalk"] = talkStartDateTime;
            slideParam["slideBulb"] = attentionStartDateTime;

            InitializeAnalyticsBeta.ReportCustomEvent("slide", slideParam);
        }

        private void OnDestroy()
        {
            Instance = null;
            MinigameTutorialButton.minigameTutorialOpened.RemoveListener(CountTutorialOpening);
        }
    }
}
