using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Presentation
{
    /// <summary>
    /// One bullet line on a slide, with one blank per expected answer. Answers fill the blanks in
    /// the order they arrive.
    /// </summary>
    public class BulletPoint : MonoBehaviour
    {
        [SerializeField] private TMP_Text text;

        private int numberOfBlankSpaces = 0;
        private struct PlayerAnswer
        {
            public string answer;
            public bool isCorrect;
        }
        private System.Collections.Generic.List<PlayerAnswer> playerAnswers = new System.Collections.Generic.List<PlayerAnswer>();
        private System.Collections.Generic.List<Transform> answerObjects = new System.Collections.Generic.List<Transform>();

        [SerializeField] private Transform answerBlankSpacePrefab;

        [HideInInspector] public Slide fromSlide;

        [SerializeField] private Sprite correctIcon;
        [SerializeField] private Sprite incorrectIcon;
        [SerializeField] private Sprite correctIconHighlight;
        [SerializeField] private Sprite incorrectIconHighlight;


        // Set text for this bullet point
        public void SetBulletText(string newBulletText)
        {
            text.text = LangResolver.Instance.RetrieveTextValue(newBulletText, text);
        }
        public void SetAnswersBlankSpace(int numberOfCorrectAnswers, float spacing, ref float lastElementYPos)
        {
            // Remove any excess children
            for (int i = 1; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }

            // Set number of blank spaces that are needed
            numberOfBlankSpaces = numberOfCorrectAnswers;

            // After bullet text, for each correct answer add another blank space
            for (int i = 0; i < numberOfBlankSpaces; i++)
            {
                // Instantiate blank space and enable the blank textfield
                Transform obj = Instantiate(answerBlankSpacePrefab, this.transform, false);
                // Blank i sits spacing × (i + 1) below the bullet's origin. With spacing 40 the
                // blanks land at y -40, -80, -120.
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, -spacing * (i + 1), obj.transform.localPosition.z);
                // In the prefab, child 0 is the empty field, child 1 the answer text and child 2
                // the result icon.
                obj.GetChild(0).gameObject.SetActive(true);
                obj.GetChild(1).gameObject.SetActive(false);
                answerObjects.Add(obj);
            }

            // Set lastElementyPos based on answer spaces placed
            lastElementYPos = this.transform.localPosition.y - spacing * numberOfBlankSpaces;
        }

        /// <summary>
        /// Each call fills the next unfilled blank. A call after every blank is filled indexes past
        /// answerObjects.
        /// </summary>
        public void AddPlayerAnswerToBlackboard(string answer, bool isCorrect)
        {
            // Create playeranswer and add it to list
            PlayerAnswer a;
            a.answer = answer;
            a.isCorrect = isCorrect;
            playerAnswers.Add(a);

            // Disable blank textfield and enable answer textfield in blank space
            answerObjects[playerAnswers.Count - 1].GetChild(0).gameObject.SetActive(false);
            answerObjects[playerAnswers.Count - 1].GetChild(1).gameObject.SetActive(true);
            answerObjects[playerAnswers.Count - 1].GetChild(1).GetComponent<TMP_Text>().text = answer;

            // Go to next bullet point when all correct answers to bullet have been answered
            if (playerAnswers.Count == answerObjects.Count)
            {
                // Buttons are disabled before moving on, so no further answer reaches this bullet.
                fromSlide.answersManager.MakeAllButtonsNotInteractable();
                fromSlide.NextBulletPoint();
            }
        }
        
        public int GetNumberOfAnswerObjects()
        {
            return answerObjects.Count;
        }
        public Vector3 GetWorldPositionOfAnswerObject(int index)
        {
            return answerObjects[index].position;
        }
        /// <summary>
        /// index must be below the number of answers given so far, not just below the number of
        /// blanks.
        /// </summary>
        public bool GetIfAnswerObjectIsCorrect(int index)
        {
            return playerAnswers[index].isCorrect;
        }
        public void ShowAnswerIcon(int index)
        {
            // Get img component
            Image img = answerObjects[index].GetChild(2).GetComponent<Image>();
            
            // Set img based on answer type
            if (playerAnswers[index].isCorrect)
            {
                img.sprite = correctIcon;
            }
            else
            {
                img.sprite = incorrectIcon;
            }
            
            // Enable img
            img.enabled = true;
        }
        public void HighlightAnswerIcon(int index)
        {
            // Get img component
            Image img = answerObjects[index].GetChild(2).GetComponent<Image>();

            // Set img based on answer type
            if (playerAnswers[index].isCorrect)
            {
                img.sprite = correctIconHighlight;
            }
            else
            {
                img.sprite = incorrectIconHighlight;
            }
        }
    }
}
