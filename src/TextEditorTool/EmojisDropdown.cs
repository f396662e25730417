using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TextEditorTool
{
    public class EmojisDropdown : MonoBehaviour
    {
        private TMP_Dropdown dropdownObject;

        public TMP_SpriteAsset emojisSpriteAsset;

        [HideInInspector]
        public string spriteAssetNameToUse;

        private float itemHeight;
        private int fixedColumns;
        
        private void Awake()
        {
            dropdownObject = GetComponent<TMP_Dropdown>();
            
            var n_emojis = emojisSpriteAsset.spriteCharacterTable.Count;
            spriteAssetNameToUse = emojisSpriteAsset.name;

            var content = transform.GetChild(2).GetChild(0).GetChild(0);

            //The height of each item of the dropdown
            itemHeight = content.GetComponent<GridLayoutGroup>().cellSize.y;

            //The number of columns with which the dropdown has been configured to be
            fixedColumns = content.GetComponent<GridLayoutGroup>().constraintCount;


            //Fill the dropdown 
            var options = new List<string>();

            for (int i = 0; i < n_emojis; i++)
            {
                options.Add("<sprite=\"" + spriteAssetNameToUse + "\" index=" + i + ">");
            }

            dropdownObject.ClearOptions();
            dropdownObject.AddOptions(options);


            //Resize the field where the dropdown list appears to adapt to the new content
            var height = Mathf.CeilToInt(n_emojis / (float)fixedColumns) * itemHeight;
            content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height - itemHeight * (n_emojis - 1));
        }

        private void Update()
        {

        }
    }
}
