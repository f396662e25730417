/*
 * Stores the localization key of the chosen gender option, indexed by its dropdown position,
 * rather than its displayed text.
 */
using UnityEngine;
using TMPro;

namespace Form
{
    public class AnswerGender : MonoBehaviour
    {
        [SerializeField] TMP_Dropdown dropdown;
        [SerializeField] LocalizeDropdown localizeDropdownScript;

        public void UpdateGenderParameter(int dropdownValue)
        {
            AnalyticsForm.Instance.gender = localizeDropdownScript.dropdownKeys[dropdownValue];
        }
    }
}
