/*
 * Runs the presentation minigame slide by slide from the parsed data. Each slide sets its title
 * and spawns one bullet per question. Bullets are then revealed one at a time, with answer buttons
 * built for the current question. slideIndex and bulletIndex form a shared cursor: NextSlide
 * advances the slide and resets the bullet to -1, and NextBulletPoint advances the bullet. Once
 * every bullet is shown, the answer buttons are hidden and the maze is generated. The maze later
 * calls NextSlide, RepeatSlide or TriggerFinishedLastSlideEvent. Static delegate events let other
 * components react to a slide becoming ready, a maze starting and the end of the last slide.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine.UI;

namespace Presentation
{
    public class Slide : MonoBehaviour
    {
        [HideInInspector] public List<BulletPoint> bulletpoints = new List<BulletPoint>();

        /// <summary>
        /// -1 means no slide is shown yet; the first NextSlide makes it 0.
        /// </summary>
        public int slideIndex = -1;                                 // current slide
        /// <summary>
        /// -1 before a slide's first bullet; NextBulletPoint increments it to 0.
        /// </summary>
        private int bulletIndex = -1;                               // current bullet

        /// <summary>
        /// Looked up in Awake but first read in Start, after every Awake of objects active at load
        /// has run, so the parser's slides are filled.
        /// </summary>
        private PresentationDataParser data;

        [Header("References")]
        [SerializeField] private TMP_Text title;
        [SerializeField] private Transform bulletsParent;           // bullets are spawned here
        [SerializeField] private BulletPoint bulletPrefab;          // prefab that determines the look of the bullets
        [SerializeField] private float bulletQuestionSpacing = 60f;
        [SerializeField] private float bulletAnswerSpacing = 50f;
        [SerializeField] private Image thoughtsBackground;
        public PresentationAnswersManager answersManager;
        [SerializeField] private ObstaclesCreator mazeCreator;
        [SerializeField] private GameObject talkMinigame;
        public EndGamePanel endGamePanel;
        [SerializeField] private Animator juliaAnimator;
        public BackgroundMusicManager musicManager;
        [SerializeField] private SlideResultsManager resultsManager;
        [SerializeField] private List<Sprite> thoughtsBackgroundSprites = new List<Sprite>();
        [SerializeField] public MinigameTutorialButton tutorialScript;

        public delegate void Event();
        /// <summary>
        /// Plain static delegate fields that stay null with no subscribers, which is why every call
        /// site checks for null first.
        /// </summary>
        public static Event OnStartNewMaze;
        public static Event OnSlideReady;
        public static Event OnFinishedLastSlide;
        public static Event OnFinish;

        private void Awake()
        {
            data = GameObject.FindWithTag("GameController").GetComponent<PresentationDataParser>();
        }

        void Start()
        {
            AppManager.Instance.state = AppManager.AppState.Gameplay;

            // Analytics
            AnalyticsPresentation.Instance.startDateTime = Utilities.GetCurrentDateAndTime();

            // Tutorial
            if (!SaveState.HasTutorialBeenOpened(SceneIndexes.PRESENTATION_PROTO, 1))
            {
                // The saved flag makes tutorial 1 open only the first time this scene runs.
                tutorialScript.OpenTutorial(1);
                SaveState.StoreTutorialOpened(SceneIndexes.PRESENTATION_PROTO, 1);
            }

            // With slideIndex at -1, this shows slide 0.
            NextSlide();
        }

        private void CreateBulletPointsInside(Transform parent, int howManyBullets)
        {
            // destroy previous generated bullets
            foreach (Transform child in parent)
            {
                // Destroy is deferred, so old children linger until the frame ends; bulletpoints
                // is cleared at once so it lists only the new bullets.
                Destroy(child.gameObject);
            }

            bulletpoints.Clear();

            // Starts one spacing above and subtracts before placing, so the first bullet lands at
            // Y 0. The loop's bulletIndex is a local that hides the field.
            float localYPos = bulletQuestionSpacing;
            for (int bulletIndex = 0; bulletIndex < howManyBullets; bulletIndex++)
            {
                // create a bullet point
                BulletPoint newBullet = Instantiate(bulletPrefab);
                newBullet.transform.SetParent(parent, false);

                // set it's position
                localYPos -= bulletQuestionSpacing;
                // With spacing 60 the first bullet is at 0. SetAnswersBlankSpace receives
                // localYPos by reference and can lower it further for the answer lines, so the
                // next bullet sits 60 below wherever that left it.
                newBullet.transform.localPosition = new Vector3(0, localYPos, 0);

                // get a reference to this script
                newBullet.fromSlide = this;

                // add it to the list
                bulletpoints.Add(newBullet);

                // set the text
                newBullet.SetBulletText(data.slides[slideIndex].bulletPoints[bulletIndex].question);

                // make the white space for the answers to fit in
                newBullet.SetAnswersBlankSpace(data.GetCorrectAnswers(slideIndex, bulletIndex).Count, bulletAnswerSpacing, ref localYPos);
            }
        }

        private void SetSlideTitle(string titleForThisSlide)
        {
            // The shown text is localized, while analytics keeps the untranslated key.
            title.text = LangResolver.Instance.RetrieveTextValue(titleForThisSlide, title);
            AnalyticsPresentation.Instance.slideTitle = titleForThisSlide;
        }

        private void ShowNumberOfBullets(int bulletsToShow)
        {
            // The guard leaves visibility unchanged when asked for more bullets than exist.
            if (bulletsToShow > bulletpoints.Count)
            {
                Debug.LogWarning("Can't show more bullets than the maximum");
                return;
            }

            foreach (BulletPoint bullet in bulletpoints)
            {
                bullet.gameObject.SetActive(false);
            }

            for (int i = 0; i < bulletsToShow; i++)
            {
                // Shows the first n bullets, so earlier questions stay visible: with bulletIndex
                // 2, bullets 0 to 2 are shown.
                bulletpoints[i].gameObject.SetActive(true);
            }
        }

        private string GetCurrentBulletQuestion()
        {
            // Needs both indices to be valid; the text is localized with no target component.
            return LangResolver.Instance.RetrieveTextValue(data.slides[slideIndex].bulletPoints[bulletIndex].question, null);
        }

        public void NextBulletPoint()
        {
            bulletIndex++;

            // After the last bullet the maze starts; a slide with no bullets goes straight to the
            // maze on the first call.
            if (bulletIndex >= bulletpoints.Count)
            {
                StartCoroutine(ShowAndGenerateMaze());
                juliaAnimator.SetTrigger("setJuliaToTalkPos");
            }
            else
            {
                ShowNumberOfBullets(bulletIndex + 1);

                // The first bullet of a slide creates the answer buttons and later bullets replace
                // them.
                if (bulletIndex == 0)
                {
                    StartCoroutine(answersManager.CreateAnswerButtonsForTheFirstTimeInThisSlide(data.slides[slideIndex].bulletPoints[bulletIndex].answers, bulletpoints[bulletIndex]));
                }
                else
                {
                    StartCoroutine(answersManager.ReplaceAnswerButtons(data.slides[slideIndex].bulletPoints[bulletIndex].answers, bulletpoints[bulletIndex]));
                }
            }
        }

        public void NextSlide()
        {
            // Guards against advancing once slideIndex equals the slide count.
            if (slideIndex == data.slides.Count)
            {
                Debug.LogWarning("Code shuld not reach here. Make sure this method is not called if there are no more slides available");
                return;
            }

            slideIndex++;
            bulletIndex = -1;

            // set this slide's title
            SetSlideTitle(data.slides[slideIndex].title);

            // create the bullet points
            CreateBulletPointsInside(bulletsParent, data.slides[slideIndex].bulletPoints.Count);

            // Called after the index moves, so the new slide's result is highlighted.
            resultsManager.HighlightCurrentResult();

            // change background sprite
            if (thoughtsBackgroundSprites.Count > slideIndex)
            {
                thoughtsBackground.sprite = thoughtsBackgroundSprites[slideIndex];
            }
            else
            {
                Debug.Log("There is no background sprite for this slide. Probably needs to be set up in the Slide GO");
            }

            // invoke event OnSlideReady
            if (OnSlideReady != null)
                OnSlideReady();

            // show first bullet point
            NextBulletPoint();

            // Analytics
            AnalyticsPresentation.Instance.slideStartDateTime = Utilities.GetCurrentDateAndTime();
            // Analytics answers are reset for each slide.
            AnalyticsPresentation.Instance.playerAnswers = "";
        }

        /// <summary>
        /// Repeats current slide
        /// DOES NOT animate the sliding effect
        /// </summary>
        public void RepeatSlide()
        {
            // Same flow as NextSlide, but slideIndex is kept and the result highlight is not
            // called.
            if (slideIndex == data.slides.Count)
            {
                Debug.LogWarning("Code shuld not reach here. Make sure this method is not called if there are no more slides available");
                return;
            }

            // recycle slide index and bullet index
            bulletIndex = -1;

            // set this slide's title
            SetSlideTitle(data.slides[slideIndex].title);

            // create the bullet points
            CreateBulletPointsInside(bulletsParent, data.slides[slideIndex].bulletPoints.Count);

            // change background sprite
            if (thoughtsBackgroundSprites.Count > slideIndex)
            {
                thoughtsBackground.sprite = thoughtsBackgroundSprites[slideIndex];
            }
            else
            {
                Debug.Log("There is no background sprite for this slide. Probably needs to be set up in the Slide GO");
            }

            // invoke event OnSlideReady
            if (OnSlideReady != null)
                OnSlideReady();

            // show first bullet point
            NextBulletPoint();

            // Analytics
            AnalyticsPresentation.Instance.slideStartDateTime = Utilities.GetCurrentDateAndTime();
            AnalyticsPresentation.Instance.playerAnswers = "";
        }

        /// <summary>
        /// Waits for the buttons to finish disappearing before showing the minigame; obstacle
        /// generation is not awaited, so OnStartNewMaze fires while it is still running.
        /// </summary>
        private IEnumerator ShowAndGenerateMaze()
        {
            // animate disapearance of answer buttons
            yield return StartCoroutine(answersManager.DeactivateAllButtonsAnimated());

            // make talk minigame GO visible
            talkMinigame.SetActive(true);

            // start creating obstacles for maze
            StartCoroutine(mazeCreator.GenerateObstaclesBySlideAnswers());

            // invoke event OnStartNewMaze
            if (OnStartNewMaze != null)
                OnStartNewMaze();
        }

        public bool IsLastSlide()
        {
            // True when the cursor is on the last parsed slide.
            return slideIndex == data.slides.Count - 1;
        }

        public void TriggerFinishedLastSlideEvent()
        {
            // Subscribers run before the analytics end time is recorded.
            if (OnFinishedLastSlide != null)
                OnFinishedLastSlide();

            // Analytics
            AnalyticsPresentation.Instance.endDateTime = Utilities.GetCurrentDateAndTime();
        }

        public void TriggerFinishEvent()
        {
            // Separate from OnFinishedLastSlide and raised only when this method is called.
            if (OnFinish != null)
                OnFinish();
        }
    }

}
