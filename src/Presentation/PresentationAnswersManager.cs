using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Presentation
{
    public class PresentationAnswersManager : MonoBehaviour
    {
        private List<PresentationAnswer> answerButtons = new List<PresentationAnswer>();
        [SerializeField]
        private int maxNumberOfAnswers = 6;

        public bool usingKeysInput; // check if dev is using mouse or keyboard input

        private Vector3 mousePosLastFrame;

        private GameObject currentSelectedButton;


        private void Awake()
        {
            foreach (Transform buttonChild in transform)
            {
                answerButtons.Add(buttonChild.GetComponent<PresentationAnswer>());
            }
        }

        /// <summary>
        /// Manages the inputs for each answer UI; mouse and keyboard.
        /// Feature of only allowing one type to trigger the highlight.
        /// </summary>
        private void Update()
        {
            if ((AppManager.Instance.state == AppManager.AppState.Gameplay) && answerButtons[0].gameObject.activeSelf)
            {
                // If you are using key inputs, then, accommodate the selection.
                if (usingKeysInput)
                {
                    if(Input.mousePosition != mousePosLastFrame ||
                        Input.GetMouseButtonDown(0) ||
                        Input.GetMouseButtonDown(1) ||
                        Input.GetMouseButtonDown(2))
                    {
                        // Mouse input active. Deselect any selected buttons.
                        usingKeysInput = false;
                        EventSystem.current.SetSelectedGameObject(null);
                    }
                    else{
                        GameObject objectSelected = EventSystem.current.currentSelectedGameObject;
                        // Select a new button created
                        if (objectSelected != null && objectSelected != currentSelectedButton)
                        {
                            // Highlight!
                            objectSelected.transform.parent.GetComponent<PresentationAnswer>().buttonAnimator.SetTrigger("Highlighted");
                            currentSelectedButton = objectSelected;
                        }

                        // Pressing space or return leaves key input mode
                        if(Input.GetKeyDown(KeyCode.Space) ||
                            Input.GetKeyDown(KeyCode.Return))
                        {
                            usingKeysInput = false;
                            EventSystem.current.SetSelectedGameObject(null);
                        }
                    }
                }
                else
                {
                    // Check if using key inputs, parsed by the first interactable button
                    if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.LeftArrow) ||
                        Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow))
                    {
                        usingKeysInput = true;

                        // Discover the first interactable object and select it.
                        GameObject buttonObject = FirstInteractableButtonObject();

                        if (buttonObject != null)
                        {
                            Debug.Log("buttonObject found: " + buttonObject, buttonObject);
                            EventSystem.current.SetSelectedGameObject(buttonObject); // select
                            currentSelectedButton = buttonObject;

                            // Highlight!
                            buttonObject.GetComponent<Animator>().SetTrigger("Highlighted");
                        }
                    }
                }

                mousePosLastFrame = Input.mousePosition;
            }
        }

        private void SetAnswerButtons(List<PresentationDataParser.AnswerData> answers, BulletPoint fromBullet)
        {
            // Limit number of answers
            if (answers.Count > maxNumberOfAnswers)
            {
                answers.RemoveRange(maxNumberOfAnswers, answers.Count - maxNumberOfAnswers);
            }

            // Deactivate unused buttons
            ActivateOnlyThisNumberOfAnswerButtons(answers.Count);

            List<PresentationDataParser.AnswerData> shuffledAnswers = Utilities.Shuffle(answers);

            for (int i = 0; i < shuffledAnswers.Count; i++)
            {
                answerButtons[i].SetNewAnswerData(shuffledAnswers[i].answer, shuffledAnswers[i].isCorrect, fromBullet);
            }

            EventSystem.current.SetSelectedGameObject(null);
            usingKeysInput = false;
        }

        /// <summary>
        /// Replaces the set of buttons for a new one.
        /// </summary>
        public IEnumerator ReplaceAnswerButtons(List<PresentationDataParser.AnswerData> answers, BulletPoint fromBullet)
        {
            yield return new WaitForSeconds(0.37f);

            // Fade out
            yield return StartCoroutine(FadeButtons(true));

            // Set buttons data
            SetAnswerButtons(answers, fromBullet);

            // Fade in
            yield return StartCoroutine(FadeButtons(false));
        }

        /// <summary>
        /// Called only first time this slide is displayed, fades in new buttons.
        /// </summary>
        public IEnumerator CreateAnswerButtonsForTheFirstTimeInThisSlide(List<PresentationDataParser.AnswerData> answers, BulletPoint fromBullet)
        {
            // Set buttons data
            SetAnswerButtons(answers, fromBullet);

            // Fade in
            yield return StartCoroutine(FadeButtons(false));
        }

        private IEnumerator FadeButtons(bool isFadeOut)
        {
            float t = 0;
            float animationTime = 0.13f;
            CanvasGroup group = GetComponent<CanvasGroup>();
            // Defaults for fade in:
            float fromAlpha = 0;
            float toAlpha = 1;

            // If fade out, invert values
            if(isFadeOut)
            {
                fromAlpha = 1;
                toAlpha = 0;
            }

            while (t < animationTime)
            {
                float value = Utilities.Remap(t, 0, animationTime, fromAlpha, toAlpha);
                group.alpha = value;

                yield return null;
                t += Time.deltaTime;
            }
            group.alpha = toAlpha;
        }

        private void ActivateOnlyThisNumberOfAnswerButtons(int numberOfAnswers)
        {
            for (int i = 0; i < answerButtons.Count; i++)
            {
                if (i < numberOfAnswers)
                {
                    answerButtons[i].gameObject.SetActive(true);
                }
                else
                {
                    answerButtons[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Makes every answer button not interactable.
        /// </summary>
        public void MakeAllButtonsNotInteractable()
        {
            foreach (PresentationAnswer answer in answerButtons)
            {
                answer.button.interactable = false;
            }
        }

        private GameObject FirstInteractableButtonObject()
        {
            foreach (PresentationAnswer answer in answerButtons)
            {
                if(answer.button.interactable)
                {
                    return answer.button.gameObject;
                }
            }

            // Couldn't find any, return null
            return null;
        }

        public void DeactivateAllButtons()
        {
            ActivateOnlyThisNumberOfAnswerButtons(0);
        }

        public IEnumerator DeactivateAllButtonsAnimated()
        {
            yield return new WaitForSeconds(0.3f);

            yield return StartCoroutine(FadeButtons(true));

            ActivateOnlyThisNumberOfAnswerButtons(0);
        }
    }
}
