// Stand-in for Unity Gaming Services (Unity.Services.Core, Unity.Services.Analytics): the
// initialization and consent check complete at once, and each custom event is kept with its
// name and parameters (Events.Recorded) and logged instead of being sent.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        /// <summary>Host: how many times InitializeAsync ran.</summary>
        public static int Initializations;
        public static Task InitializeAsync() { Initializations++; return Task.CompletedTask; }
    }
}

namespace Unity.Services.Analytics
{
    public class ConsentCheckException : Exception
    {
        public ConsentCheckException(string message) : base(message) { }
    }

    public static class Events
    {
        /// <summary>Host: every event reported, with a copy of its parameters.</summary>
        public static readonly List<(string name, Dictionary<string, object> parameters)> Recorded = new List<(string, Dictionary<string, object>)>();
        /// <summary>Host: how many times the consent check ran.</summary>
        public static int ConsentChecks;

        public static Task<List<string>> CheckForRequiredConsents() { ConsentChecks++; return Task.FromResult(new List<string>()); }
        public static void CustomData(string eventName, IDictionary<string, object> eventParams)
        {
            Recorded.Add((eventName, new Dictionary<string, object>(eventParams)));
            Debug.Log($"Analytics event '{eventName}': {string.Join(", ", eventParams)}");
        }
        public static void Flush() { }
    }
}
