using System;
using System.Collections.Generic;
using Unity.Services.Analytics;
using Unity.Services.Core;
using UnityEngine;

namespace MyAnalytics
{
    // Use this example to initialize Analytics asynchronously.

    public class InitializeAnalyticsBeta : MonoBehaviour
    {
        static bool initialized = false;

        async void Start()
        {
            if (! initialized) {
                try {
                    await UnityServices.InitializeAsync();
                    // This example assumes game has already obtained
                    // end user consent in application UI before checking consent.
                    await Unity.Services.Analytics.Events.CheckForRequiredConsents();
                    initialized = true;
                } catch (ConsentCheckException e) {
                    // Something went wrong and we are unable to collect consent.
                    // Try again or carry on without analytics.
                    Debug.Log("Exception with Analytics Initialization. -->" + e);
                }
            }
        }

        /// <summary>
        /// Reports a custom event with a customInfo parameter that represents a single string (currently used in mutli-group testing).
        /// </summary>
        public static void ReportCustomTestEvent()
        {
            Debug.Log("Sending custom events");

            var customTestParameters = new Dictionary<string, object>()
            {
                { "customInfo", "Test9. Control" }
            };
            Unity.Services.Analytics.Events.CustomData("TestEvent", customTestParameters);
            Unity.Services.Analytics.Events.Flush();

            Debug.Log("End of report");

            }

        /// <summary>
        /// Reports a custom event with a given name and a dictionary parameter.
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="parameters"></param>
        public static void ReportCustomEvent(string eventName, Dictionary<string, object> parameters)
        {
            Unity.Services.Analytics.Events.CustomData(eventName, parameters);
        }
    }


}
