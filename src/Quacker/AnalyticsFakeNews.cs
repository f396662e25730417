/*
 * Keeps the current post's id and start time and, on each action, sends them with the current time
 * and the action name as the custom event "quacker1". The parameter dictionary is built once in
 * Start and then overwritten entry by entry, so SendActionData relies on Start having run.
 * Instance points at the last object to run Awake.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Quacker
{
    public class AnalyticsFakeNews : MonoBehaviour
    {
        public static AnalyticsFakeNews Instance;

        #region VARIABLES
        private Dictionary<string, object> quacker1Param;

        //INGAME EVENTS
        [HideInInspector] public string postId;
        [HideInInspector] public string postStartDateTime;
        #endregion

        void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            quacker1Param = new Dictionary<string, object>
            {
                { "PlayerID", AppManager.Instance.deviceID },
                { "version_juego", Application.version },
                { "quacker1Post", "" },
                { "quacker1Start", "" },
                { "quacker1Time", "" },
                { "quacker1Action", "" },
            };
        }

        //SEND EVENT
        public void SendActionData(PostButton.ActionButtonType actionType)
        {
            quacker1Param["quacker1Post"] = postId;
            quacker1Param["quacker1Start"] = postStartDateTime;
            quacker1Param["quacker1Time"] = Utilities.GetCurrentDateAndTime();
            quacker1Param["quacker1Action"] = actionType.ToString();

            MyAnalytics.InitializeAnalyticsBeta.ReportCustomEvent("quacker1", quacker1Param);
        }

        void OnDestroy()
        {
            Instance = null;
        }
    }
}
