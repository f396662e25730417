/*
 * Holds a legacy UI InputField reference; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TextEditorTool
{
    public class TextParser : MonoBehaviour
    {
        public InputField mainInputField;

        private void Start()
        {

        }

        private void Update()
        {

        }
    }
}
