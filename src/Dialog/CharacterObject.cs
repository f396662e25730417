/*
 * An editor-made asset for one dialog character with named expression sprites. When the asset is
 * enabled it fills a name-to-sprite lookup, fills in a default expression name and registers
 * itself in a static table keyed by characterName.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dialog
{
    [CreateAssetMenu(fileName = "CharacterObject", menuName = "Dialog/Character Object")]
    public class CharacterObject : ScriptableObject
    {
        [System.Serializable]
        public class Expression
        {
            public string name;
            public Sprite sprite;
            public List<string> voiceSounds = new List<string>();
        }

        public string characterName;
        public List<Expression> expressions;
        public string defaultExpression;

        // Expressions
        public Dictionary<string, Sprite> expressionSpritesByName = new Dictionary<string, Sprite>();

        /// <summary>
        /// A registry shared by all characters. It holds only assets that have been enabled, and a
        /// later asset with the same characterName replaces the earlier one.
        /// </summary>
        public static Dictionary<string, CharacterObject> possibleCharacters = new Dictionary<string, CharacterObject>();

        private void OnEnable()
        {
            foreach (Expression expression in expressions)
            {
                expressionSpritesByName[expression.name] = expression.sprite;
            }

            // An empty default falls back to the first expression in the list.
            if (defaultExpression == "" && expressions.Count > 0)
            {
                defaultExpression = expressions[0].name;
            }

            possibleCharacters[characterName] = this;
        }
    }
}
