/*
 * Stores the localization key of the chosen source option, indexed by its dropdown position.
 */
using UnityEngine;
using TMPro;

namespace Form
{
    public class AnswerSource : MonoBehaviour
    {
        [SerializeField] TMP_Dropdown dropdown;
        [SerializeField] LocalizeDropdown localizeDropdownScript;

        public void UpdateSourceParameter(int dropdownValue)
        {
            AnalyticsForm.Instance.source = localizeDropdownScript.dropdownKeys[dropdownValue];
        }
    }
}
