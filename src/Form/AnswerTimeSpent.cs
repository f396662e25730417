/*
 * Stores typed weekly hours as an integer; empty text is skipped, keeping the previous value.
 */
using UnityEngine;

namespace Form
{
    public class AnswerTimeSpent : MonoBehaviour
    {
        public void UpdateTimeSpentParameter(string textValue)
        {
            if (textValue != "")
            {
                AnalyticsForm.Instance.timeSpentPlaying = int.Parse(textValue);
            }
        }
    }
}
