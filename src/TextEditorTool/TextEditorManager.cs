using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TextEditorTool
{
    public class TextEditorManager : MonoBehaviour
    {
        /// <summary>
        /// How much to add or substract to the font size when pressing the '+' and '-' keys.
        /// </summary>
        public float pointSizeToAdd = 5f;

        /// <summary>
        /// The input field where the text of the question is written.
        /// </summary>
        public TMP_InputField input;

        /// <summary>
        /// The input field that displays the same text as the input field but transformed with special characters so that it may be copied and pasted to the excel directly.
        /// </summary>
        public TMP_InputField output;

        // Used for defining the style of the <style></style> tags
        private string styleSelected = "hashtag";

        [SerializeField]
        private EmojisDropdown emojisDropdown;

        private int emojiSelected;

        private bool exportAsMaskableEmojis;

        public void SetMaskableEmojis(bool isOn) => exportAsMaskableEmojis = isOn;

        /// <summary>
        /// Copies the output text so that it may be pasted to the excel directly.
        /// </summary>
        public void CopyToClipboard()
        {
            output.text = output.text.Replace("\n", "\\n"); //Ensures that the new lines of the html text are treated as text and not as new rows to write on the clipboard

            TextEditor editor = new TextEditor();
            editor.text = output.text;

            //Check if the sprite asset should be one that uses the prefix Maskable or not
            if (exportAsMaskableEmojis) editor.text = editor.text.Replace("Emojis Quacker Maskable", "Emojis Quacker").Replace("Emojis Quacker", "Emojis Quacker Maskable");
            else editor.text = editor.text.Replace("Emojis Quacker Maskable", "Emojis Quacker");

            editor.style.richText = false; //Make it so that the text getting copied doesn't have the rich text style.
            editor.SelectAll();
            editor.Copy();
        }

        /// <summary>
        /// Pastes the clipboard content to the input field.
        /// </summary>
        public void PasteFromClipBoard()
        {
            TextEditor editor = new TextEditor();
            editor.multiline = true;
            editor.Paste();
            input.text = editor.text;
        }

        /// <summary>
        /// If the user has modified the input field, transforms the input to an excel-copiable format that gets applied to the output field. Used to make the text appear converted in real time.
        /// </summary>
        public void InputFieldOnValueChanged()
        {
            //If the input is focused by the user, he's the one who has changed the input field's content and therefore we should update the output.
            if (input.isFocused)
            {
                TransformInputToOutput();
            }
        }

        /// <summary>
        /// If the user has modified the output field, transforms the output to an unity-readable format that gets applied to the input field. Used to make the text appear converted in real time.
        /// </summary>
        public void OutputFieldOnValueChanged()
        {
            if (output.isFocused)
            {
                //If in the output field the user wants to create a new line, it will do it. However, that change will not be immediately transformed to the input field's format.
                //For the InputFieldOnValueChanged event to consume the "\n", we'll just remove whatever new line that could make another line.
                //This if statement checks that the output has a length of at least 1, that there is a character before the cursor and that it is a "\n".
                if (output.text.Length >= 1 && output.caretPosition >= 1 && output.text.Substring(output.caretPosition - 1, 1) == "\n")
                {
                    var text = output.text.Remove(output.caretPosition - 1, 1);
                    output.text = text;
                    return;
                }

                var transformedOutput = output.text.Replace("\\n", "\n");
                input.text = transformedOutput;
            }  

            
        }

        /// <summary>
        /// Replaceses all instances of '\n' with the string "\n".
        /// </summary>
        private void TransformInputToOutput()
        {
            var transformedInput = input.text.Replace("\n", "\\n");
            output.text = transformedInput;
        }

        /// <summary>
        /// Adds closed tags around the selected text in the input field.
        /// </summary>
        /// <param name="tagName"></param>
        public void AddTag(string tagName)
        {
            input.Select();

            string openTag = "<" + tagName + ">";
            string closeTag = "</" + tagName + ">";

            if (input.selectionStringAnchorPosition == input.selectionStringFocusPosition) return; //If there are no selected characters, don't add tags.

            //The position of the first selected character and the position of the last selected character have to be stored in these variables
            int firstCharPosition, lastCharPosition;

            //Computing whether the cursor has selected the text from left to right (true) or from right to left (false).
            //Branches are expanded because otherwise they couln't be evaluated in a simple compairing operation and it would be harder to understand for the reader.
            if (input.selectionStringAnchorPosition < input.selectionStringFocusPosition)
            {
                firstCharPosition = input.selectionStringAnchorPosition;
                lastCharPosition = input.selectionStringFocusPosition;
            }
            else
            {
                firstCharPosition = input.selectionStringFocusPosition;
                lastCharPosition = input.selectionStringAnchorPosition;
            }



            input.text = input.text.Insert(firstCharPosition, openTag).Insert(lastCharPosition + 3, closeTag); //I know there are 3 chars before lastCharPosition because we've just inserted an opening 3 char tag
            input.selectionStringFocusPosition += 3; //move the cursor 3. We need to do this so that the new tags are correctly computed if the tool is used again
            input.selectionStringAnchorPosition += 3;

            TransformInputToOutput();
        }

        public void RemoveTag(string tagName)
        {
            input.Select();


            var openTag = "<" + tagName + ">";
            var closeTag = "</" + tagName + ">";

            if (input.selectionStringAnchorPosition == input.selectionStringFocusPosition) return; //If there are no selected characters, don't remove tags.

            //The position of the first selected character and the position of the last selected character have to be stored in these variables
            int firstCharPosition, lastCharPosition;

            //Computing whether the cursor has selected the text from left to right (true) or from right to left (false).
            //Branches are expanded because otherwise they couln't be evaluated in a simple compairing operation and it would be harder to understand for the reader.
            if (input.selectionStringAnchorPosition < input.selectionStringFocusPosition)
            {
                firstCharPosition = input.selectionStringAnchorPosition;
                lastCharPosition = input.selectionStringFocusPosition;
            }
            else
            {
                firstCharPosition = input.selectionStringFocusPosition;
                lastCharPosition = input.selectionStringAnchorPosition;
            }


            //Check if the tag to be deleted is behind
            if (firstCharPosition - 3 >= 0 && input.text.Substring(firstCharPosition - 3, 3) == openTag)
            {
                input.text = input.text.Remove(firstCharPosition - 3, 3);
                firstCharPosition -= 3;
                lastCharPosition -= 3;
            }

            //Check if the tag is ahead of the closing tag
            if (lastCharPosition + 4 <= input.text.Length && input.text.Substring(lastCharPosition, 4) == closeTag)
            {
                input.text = input.text.Remove(lastCharPosition, 4);
            }

            //Remove the tags in the selected text
            var newText = input.text.Substring(firstCharPosition, lastCharPosition - firstCharPosition);
            newText = newText.Replace(openTag, "").Replace(closeTag, "");

            var lengthDifference = input.text.Substring(firstCharPosition, lastCharPosition - firstCharPosition).Length - newText.Length;
            input.text = input.text.Remove(firstCharPosition, lastCharPosition - firstCharPosition).Insert(firstCharPosition, newText); //We first remove the selected characters (now composed mostly of tags) and then add in the same place the new text that has no tags in it.

            //Move the cursor so that the shorter tags generated by the removal don't affect the computing of the tag removal if used again
            lastCharPosition -= lengthDifference;
            input.selectionStringAnchorPosition = firstCharPosition;
            input.selectionStringFocusPosition = lastCharPosition;

            TransformInputToOutput();
        }

        /// <summary>
        /// Adds style tags with the style parameter currently stored in this class around the selected text in the input field.
        /// </summary>
        public void AddStyleTag()
        {
            input.Select();

            string openTag = "<style=" + styleSelected + ">";
            string closeTag = "</style>";

            var openTagLength = "<style=>".Length + styleSelected.Length;

            if (input.selectionStringAnchorPosition == input.selectionStringFocusPosition) return; //If there are no selected characters, don't add tags.


            //The position of the first selected character and the position of the last selected character have to be stored in these variables
            int firstCharPosition, lastCharPosition;

            //Computing whether the cursor has selected the text from left to right (true) or from right to left (false).
            //Branches are expanded because otherwise they couln't be evaluated in a simple compairing operation and it would be harder to understand for the reader.
            if (input.selectionStringAnchorPosition < input.selectionStringFocusPosition)
            {
                firstCharPosition = input.selectionStringAnchorPosition;
                lastCharPosition = input.selectionStringFocusPosition;
            }
            else
            {
                firstCharPosition = input.selectionStringFocusPosition;
                lastCharPosition = input.selectionStringAnchorPosition;
            }


            input.text = input.text.Insert(firstCharPosition, openTag).Insert(lastCharPosition + openTagLength, closeTag); //I know there are openTagLength before lastCharPosition because we've just inserted an opening tag
            input.selectionStringFocusPosition += openTagLength; //move the cursor the length of one tag. We need to do this so that the new tags are correctly computed if the tool is used again
            input.selectionStringAnchorPosition += openTagLength;

            TransformInputToOutput();
        }

        /// <summary>
        /// Removes style tags with the style parameter currently stored in this class in the selected text in the input field.
        /// </summary>
        public void RemoveStyleTag()
        {
            input.Select();


            var openTag = "<style=" + styleSelected + ">";
            var closeTag = "</style>";

            if (input.selectionStringAnchorPosition == input.selectionStringFocusPosition) return; //If there are no selected characters, don't remove tags.

            //The position of the first selected character and the position of the last selected character have to be stored in these variables
            int firstCharPosition, lastCharPosition;

            //Computing whether the cursor has selected the text from left to right (true) or from right to left (false).
            //Branches are expanded because otherwise they couln't be evaluated in a simple compairing operation and it would be harder to understand for the reader.
            if (input.selectionStringAnchorPosition < input.selectionStringFocusPosition)
            {
                firstCharPosition = input.selectionStringAnchorPosition;
                lastCharPosition = input.selectionStringFocusPosition;
            }
            else
            {
                firstCharPosition = input.selectionStringFocusPosition;
                lastCharPosition = input.selectionStringAnchorPosition;
            }


            //Check if the tag to be deleted is behind
            if (firstCharPosition - openTag.Length >= 0 && input.text.Substring(firstCharPosition - openTag.Length, openTag.Length) == openTag)
            {
                input.text = input.text.Remove(firstCharPosition - openTag.Length, openTag.Length);
                firstCharPosition -= openTag.Length;
                lastCharPosition -= openTag.Length;
            }

            //Check if the tag is ahead of the closing tag
            if (lastCharPosition + closeTag.Length <= input.text.Length && input.text.Substring(lastCharPosition, closeTag.Length) == closeTag)
            {
                input.text = input.text.Remove(lastCharPosition, closeTag.Length);
            }

            //Remove the tags in the selected text
            var newText = input.text.Substring(firstCharPosition, lastCharPosition - firstCharPosition);
            newText = newText.Replace(openTag, "").Replace(closeTag, "");

            var lengthDifference = input.text.Substring(firstCharPosition, lastCharPosition - firstCharPosition).Length - newText.Length;
            input.text = input.text.Remove(firstCharPosition, lastCharPosition - firstCharPosition).Insert(firstCharPosition, newText); //We first remove the selected characters (now composed mostly of tags) and then add in the same place the new text that has no tags in it.

            //Move the cursor so that the shorter tags generated by the removal don't affect the computing of the tag removal if used again
            lastCharPosition -= lengthDifference;
            input.selectionStringAnchorPosition = firstCharPosition;
            input.selectionStringFocusPosition = lastCharPosition;

            TransformInputToOutput();
        }

        /// <summary>
        /// Selects the new style wanted to be added on AddStyleTag() or RemoveStyleTag() and sets it as the one to be used.
        /// </summary>
        /// <param name="dropdownValue"></param>
        public void SelectStyle(int dropdownValue)
        {
            if (dropdownValue == 0) styleSelected = "hashtag"; //Currently only one style is supported
        }

        /// <summary>
        /// Adds the selected sprite from the dropdown and replaces all the selected text in the input field with the new sprite.
        /// </summary>
        public void AddSpriteTag()
        {
            input.Select();

            string spriteTag = "<sprite=\"" + emojisDropdown.spriteAssetNameToUse + "\" index=" + emojiSelected + ">";

            int firstCharPosition, lastCharPosition;

            if (input.selectionStringAnchorPosition < input.selectionStringFocusPosition)
            {
                firstCharPosition = input.selectionStringAnchorPosition;
                lastCharPosition = input.selectionStringFocusPosition;
            }
            else
            {
                firstCharPosition = input.selectionStringFocusPosition;
                lastCharPosition = input.selectionStringAnchorPosition;
            }

            int n_charactersRelpaced = lastCharPosition - firstCharPosition;
            input.text = input.text.Remove(firstCharPosition, n_charactersRelpaced);
            input.stringPosition = firstCharPosition;
            lastCharPosition = firstCharPosition;

            input.text = input.text.Insert(firstCharPosition, spriteTag);
            input.stringPosition += spriteTag.Length;

            TransformInputToOutput();
        }

        /// <summary>
        /// Selects the new sprite wanted to be added on AddSpriteTag() and sets it as the one to be used.
        /// </summary>
        /// <param name="dropdownValue"></param>
        public void SelectEmoji(int dropdownValue)
        {
            emojiSelected = dropdownValue;
        }

        /// <summary>
        /// Increaes both fonts sizes by the pointSizeToAdd value. Normally triggered from a shortcut.
        /// </summary>
        public void IncreaseTextSize()
        {
            input.pointSize += pointSizeToAdd;
            output.pointSize += pointSizeToAdd;
        }

        /// <summary>
        /// Decreases both fonts sizes by the pointSizeToAdd value. Normally triggered from a shortcut.
        /// </summary>
        public void DecreaseTextSize()
        {
            input.pointSize -= pointSizeToAdd;
            output.pointSize -= pointSizeToAdd;
        }
    }
}
