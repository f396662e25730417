/*
 * An editor-made asset that lists the balloon styles. OnEnable turns the serialized list into a
 * lookup from name to {body, tail, connection} and fills in a default name when none is set.
 * GetSpritesToUse reads that lookup and falls back to the default style when it is given an
 * unknown name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dialog
{
    [CreateAssetMenu(fileName = "BalloonTypes", menuName = "Dialog/Balloon Types")]
    public class BalloonTypes : ScriptableObject
    {
        public string defaultType;
        [System.Serializable]
        public class BalloonType
        {
            public string name;
            public Sprite bodySprite;
            public Sprite tailSprite;
            public Sprite connectionSprite;
        }

        [SerializeField]
        private List<BalloonType> typesList = new List<BalloonType>();

        // Balloon types
        public Dictionary<string, Sprite[]> balloonTypesByName = new Dictionary<string, Sprite[]>();

        private void OnEnable()
        {
            foreach (BalloonType type in typesList)
            {
                // Assigning by index means a later entry with the same name replaces an earlier
                // one instead of throwing.
                balloonTypesByName[type.name] = new Sprite[]
                {
                    type.bodySprite,
                    type.tailSprite,
                    type.connectionSprite
                };
            }

            // An empty default name falls back to the first listed style.
            if (defaultType == "" && typesList.Count > 0)
            {
                defaultType = typesList[0].name;
            }
        }

        public Sprite[] GetSpritesToUse(string typeName)
        {
            // Returns null and logs an error when no styles were loaded.
            if (balloonTypesByName.Count <= 0)
            {
                Debug.LogError("balloonTypes dictionary is empty!");
                return null;
            }

            Sprite[] spritesToUse = new Sprite[3];


            // A missing key throws KeyNotFoundException, which is caught here to use the default
            // style.
            try
            {
                spritesToUse = balloonTypesByName[typeName];
            }
            catch (KeyNotFoundException)
            {
                spritesToUse = balloonTypesByName[defaultType];
            }

            return spritesToUse;
        }

    }
}
