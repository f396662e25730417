/*
 * Drives one answer button. SetNewAnswerData fills it with localised text, a correctness flag, a
 * random background sprite and its owning BulletPoint, and resets it to unselected. A click marks
 * it selected, disables it so it cannot be clicked again, reports the answer to the bullet point,
 * plays a sound and appends the text key to the analytics string.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

namespace Presentation
{
    public class PresentationAnswer : MonoBehaviour
    {
        private bool isCorrectAnswer;
        public Button button;
        private TMP_Text buttonText;
        /// <summary>
        /// The untranslated key is kept because buttonText holds the localised text.
        /// </summary>
        private string textKey;

        [HideInInspector]
        public Animator buttonAnimator;
        [SerializeField]
        private List<Sprite> sourceImages = new List<Sprite>();
        [SerializeField]
        private Image circleSelected;

        [HideInInspector] // This variable serves as a pointer to the respective bulletpoint object
        public BulletPoint fromBulletPoint;



        private void Awake()
        {
            // The label must be the button's first child.
            buttonText = button.transform.GetChild(0).GetComponent<TMP_Text>();
            buttonAnimator = button.transform.GetComponent<Animator>();
        }

        public void SetSelectedState()
        {
            circleSelected.enabled = true;
            // Drives the animator's "Pressed state" bool; SetDefaultState clears it and makes the
            // button interactable again.
            buttonAnimator.SetBool("Pressed state", true);
        }

        public void SetDefaultState()
        {
            circleSelected.enabled = false;
            buttonAnimator.SetBool("Pressed state", false);
            button.interactable = true;
        }

        public void SetNewAnswerData(string answerText, bool isCorrect, BulletPoint fromBullet)
        {
            textKey = answerText;
            buttonText.text = LangResolver.Instance.RetrieveTextValue(answerText, buttonText);
            isCorrectAnswer = isCorrect;

            SetDefaultState();

            // Randomizes background
            button.GetComponent<Image>().sprite = sourceImages[Random.Range(0, sourceImages.Count)];

            fromBulletPoint = fromBullet;
        }

        // Function ONLY called by OnClick() event
        public void AnswerClicked()
        {
            SetSelectedState();

            // Turns interactable off, making it not fire onClick more than once
            button.interactable = false;

            // The bullet point receives the displayed localised text, while analytics gets the key
            // followed by a comma, building a string such as "a,b,".
            fromBulletPoint.AddPlayerAnswerToBlackboard(buttonText.text, isCorrectAnswer);

            AudioManager.Instance.PlaySoundAdditive("fxresposta");

            // Analytics:
            AnalyticsPresentation.Instance.playerAnswers += textKey + ",";
        }
    }
}
