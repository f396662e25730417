/*
 * A text-field question that counts as answered once the field holds at least one character.
 */
using UnityEngine;
using TMPro;

namespace Form
{
    public class FormOpenField : FormQuestion
    {
        [SerializeField]
        private TMP_InputField inputField;

        public override bool HasBeenAnswered()
        {
            return inputField.text.Length > 0;
        }
    }
}
