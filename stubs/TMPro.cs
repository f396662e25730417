// Stand-in for TextMeshPro (TMPro): text, dropdown, input field and sprite asset components
// that keep the values the game sets and reads. Nothing is drawn: line count and rendered
// height come from the text's lines.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public int lineCount;
    }

    public class TMP_Text : MaskableGraphic
    {
        string textValue = "";
        public float fontSize = 36f;
        /// <summary>Host: the height in units of one rendered line.</summary>
        public float lineHeight = 40f;
        public TMP_SpriteAsset spriteAsset;
        public Material fontSharedMaterial;
        public TMP_TextInfo textInfo = new TMP_TextInfo();

        public virtual string text { get { return textValue; } set { textValue = value ?? ""; } }
        public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
        /// <summary>
        /// Counts only newline-separated lines; TextMeshPro also counts lines made by word
        /// wrapping, so wrapped text reports fewer lines here.
        /// </summary>
        public int lineCount { get { return text.Length == 0 ? 0 : text.Split('\n').Length; } }
        public float renderedHeight { get { return lineCount * lineHeight; } }
        /// <summary>
        /// Only fills lineCount here; TextMeshPro regenerates the mesh and all of textInfo.
        /// </summary>
        public void ForceMeshUpdate()
        {
            textInfo.lineCount = lineCount;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_SpriteCharacter
    {
        public string name = "";
    }

    public class TMP_SpriteAsset : ScriptableObject
    {
        public List<TMP_SpriteCharacter> spriteCharacterTable = new List<TMP_SpriteCharacter>();
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int valueField;

        public int value
        {
            get { return valueField; }
            // No clamp here; TextMeshPro clamps the value to the option range and refreshes the
            // shown caption before notifying.
            set { if (valueField != value) { valueField = value; onValueChanged.Invoke(value); } }
        }
        public void SetValueWithoutNotify(int input) { valueField = input; }
        public void ClearOptions() { options.Clear(); }
        public void AddOptions(List<string> texts) { options.AddRange(texts.Select(t => new OptionData(t))); }
    }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        string textValue = "";
        public float pointSize = 36f;
        public int selectionStringAnchorPosition;
        public int selectionStringFocusPosition;
        /// <summary>The selection's focus end; setting it collapses the selection to a caret there.</summary>
        public int stringPosition
        {
            get { return selectionStringFocusPosition; }
            set { selectionStringAnchorPosition = selectionStringFocusPosition = value; }
        }
        public int caretPosition;
        /// <summary>Host: whether the user is typing in this field.</summary>
        public bool isFocused;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get { return textValue; }
            set
            {
                string v = value ?? "";
                if (v == textValue) return;
                textValue = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
