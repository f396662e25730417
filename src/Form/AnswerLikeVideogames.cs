/*
 * Stores the chosen option's displayed text parsed as an integer, so every option label must be
 * numeric.
 */
using UnityEngine;
using TMPro;

namespace Form
{
    public class AnswerLikeVideogames : MonoBehaviour
    {
        [SerializeField] TMP_Dropdown dropdown;

        public void UpdateLikeVideogamesParameter(int dropdownValue)
        {
            AnalyticsForm.Instance.likeVideogames = int.Parse(dropdown.options[dropdownValue].text);
        }
    }
}
