/*
 * Stores three genre choices as localization keys. Each handler reads a fixed list slot (0, 1 or
 * 2), so the LocalizeDropdown list must be ordered to match the three dropdowns.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace Form
{
    public class AnswerGenres : MonoBehaviour
    {
        [SerializeField]
        private List<TMP_Dropdown> dropdowns= new List<TMP_Dropdown>();
        [SerializeField]
        private List<LocalizeDropdown> localizeDropdownScripts = new List<LocalizeDropdown>();

        public void UpdateGenre1Parameter(int dropdownValue)
        {
            AnalyticsForm.Instance.genre1 = localizeDropdownScripts[0].dropdownKeys[dropdownValue];
        }
        public void UpdateGenre2Parameter(int dropdownValue)
        {
            AnalyticsForm.Instance.genre2 = localizeDropdownScripts[1].dropdownKeys[dropdownValue];
        }
        public void UpdateGenre3Parameter(int dropdownValue)
        {
            AnalyticsForm.Instance.genre3 = localizeDropdownScripts[2].dropdownKeys[dropdownValue];
        }
    }
}
