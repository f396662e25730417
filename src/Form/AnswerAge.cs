/*
 * Stores the typed age as an integer. Empty text is skipped, keeping the previous value.
 */
using UnityEngine;

namespace Form
{
    public class AnswerAge : MonoBehaviour
    {
        public void UpdateAgeParameter(string textValue)
        {
            if (textValue != "")
            {
                AnalyticsForm.Instance.age = int.Parse(textValue);
            }
        }
    }
}
