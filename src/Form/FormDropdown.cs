/*
 * A dropdown question that counts as answered whenever its value is not -1.
 */
using UnityEngine;
using TMPro;

namespace Form
{
    public class FormDropdown : FormQuestion
    {
        [SerializeField]
        private TMP_Dropdown dropdown;

        public override bool HasBeenAnswered()
        {
            return (dropdown.value != -1);
        }
    }
}
