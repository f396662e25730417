/*
 * Stores three platform toggles. Handler 1 sets console, handler 2 sets PC and handler 3 sets
 * mobile.
 */
using UnityEngine;

namespace Form
{
    public class AnswerPlatform : MonoBehaviour
    {
        public void UpdatePlatform1Parameter(bool value)
        {
            AnalyticsForm.Instance.consolePlatform = value;
        }
        public void UpdatePlatform2Parameter(bool value)
        {
            AnalyticsForm.Instance.pcPlatform = value;
        }
        public void UpdatePlatform3Parameter(bool value)
        {
            AnalyticsForm.Instance.mobilePlatform = value;
        }

    }
}
