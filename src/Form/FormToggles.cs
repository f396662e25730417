/*
 * A toggle-group question whose answered check always returns true, so it never blocks the
 * Continue button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Form
{
    public class FormToggles : FormQuestion
    {
        [SerializeField] private List<Toggle> toggles;

        public override bool HasBeenAnswered()
        {
            return true;
        }
    }
}
