/*
 * Shows one dialogue portrait. It holds the current CharacterObject, sets the image sprite from
 * that character's expressions, plays a random voice clip for an expression, and switches
 * characters with the Animator triggers "in" and "out". SequenceManager starts these animations
 * and polls animating until EndOfAnimation clears it. A null character marks the slot as empty,
 * with its image disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Dialog
{
    public class SpeakerCharacter : MonoBehaviour
    {
        Image img;
        [HideInInspector]
        public CharacterObject character;
        Animator animator;

        [HideInInspector]
        public bool animating;

        void Awake()
        {
            // The portrait Image is the first child. Awake must run before any other method uses
            // img or animator.
            img = transform.GetChild(0).GetComponent<Image>();
            animator = GetComponent<Animator>();
        }

        public void SetExpression(string expressionName)
        {
            if (character == null)
            {
                Debug.LogWarning("Cannot set an expression for the null character");
                return;
            }

            try
            {
                img.sprite = character.expressionSpritesByName[expressionName];
            }
            catch (KeyNotFoundException)
            {
                Debug.LogWarning("Expression name [" + expressionName + "] in dialog table not found in [" +
                    character.characterName + "]'s expression set.");
                img.sprite = character.expressionSpritesByName[character.defaultExpression];
            }
        }

        public void PlayExpressionSound(string expressionName)
        {
            if(character == null)
            {
                Debug.LogWarning("Cannot play an expression sound for the null character");
                return;
            }

            CharacterObject.Expression expression = character.expressions.Find(i => i.name == expressionName);
            if(expression == null)
            {
                Debug.LogWarning("[" + character.name + "] character does not have a [" + expressionName + "] expression.");
                return;
            }
            else if(expression.voiceSounds.Count > 0)
            {
                // Random.Range with int arguments excludes the maximum, so with 3 clips the index
                // is 0, 1 or 2.
                int randomnessIndex = UnityEngine.Random.Range(0, expression.voiceSounds.Count);
                AudioManager.Instance.PlaySoundAdditive(expression.voiceSounds[randomnessIndex]);
            }
            else
            {
                Debug.LogWarning("Cannot play a sound because any sound has been set for expression [" + expressionName + "].");
            }
        }

        public void SetupNextCharacter(string name)
        {
            // An empty name clears the slot without animating, so animating is not set here.
            if (name == "")
            {
                character = null;
                img.enabled = false;
                return;
            }

            try
            {
                character = CharacterObject.possibleCharacters[name];
                SetExpression(character.defaultExpression);
                img.enabled = true;
                img.SetNativeSize();
                StartInAnimation();
            }
            catch (KeyNotFoundException)
            {
                Debug.LogWarning("Character name [" + name + "] in dialog table doesn't match any CharacterObject");
                character = CharacterObject.possibleCharacters["empty"];
                SetExpression(character.defaultExpression);
                img.enabled = true;
                img.SetNativeSize();
                StartInAnimation();
            }
        }

        public bool IsThisCharacter(string name)
        {
            // A null character matches only the empty name, so an empty slot counts as unchanged
            // for a blank column in a change row.
            return character != null ? character.characterName == name : name == "";
        }

        public void StartInAnimation()
        {
            animator.SetTrigger("in");
            // Stays true until EndOfAnimation runs, which SequenceManager waits for.
            animating = true;
        }

        public void StartOutAnimation()
        {
            animator.SetTrigger("out");
            animating = true;
        }

        public void EndOfAnimation()
        {
            animating = false;
        }
    }
}
