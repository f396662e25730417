/*
 * A question built from several dropdowns; it counts as answered only when none of them has the
 * value -1.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

namespace Form
{
    public class FormMultipleDropdown : FormQuestion
    {
        [SerializeField] private List<TMP_Dropdown> dropdowns;

        public override bool HasBeenAnswered()
        {
            foreach (TMP_Dropdown dropdown in dropdowns)
            {
                if (dropdown.value == -1)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
