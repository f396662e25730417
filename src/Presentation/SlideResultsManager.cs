using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Presentation
{
    /// <summary>
    /// Script handling the data of all the cells group that form the final result
    /// by fusion of the last slide.
    /// </summary>
    public class SlideResultsManager : MonoBehaviour
    {
        [SerializeField] private Slide slideScript;
        [HideInInspector] public List<Result> slideResults = new List<Result>();

        //INSTANCIATION
        [SerializeField] private Transform resultPrefab;

        [SerializeField] private RectTransform connectionBar;
        [SerializeField] private Transform resultsGroup;

        //DATA
        [SerializeField] private List<Color> resultColorSources;
        [SerializeField] private AnimationCurve resultMovementCurve;
        [SerializeField] private AnimationCurve fusionSizeCurve;

        [HideInInspector] public int finalEngagedLevelResultValue;
        #region UNITY

        private void Start()
        {
            //Destroy child results on slides list
            foreach (Transform child in resultsGroup)
                Destroy(child.gameObject);

            //Get number of slides
            int numSlides = GameObject.FindWithTag("GameController").GetComponent<PresentationDataParser>().slides.Count;

            //Create results
            for (int i = 0; i < numSlides; i++)
            {
                Result newResult = new Result(Instantiate(resultPrefab, resultsGroup), resultMovementCurve);
                slideResults.Add(newResult);
            }

            //Connection bar adjust
            float spacing = resultsGroup.GetComponent<HorizontalLayoutGroup>().spacing;
            float newWidth = spacing * (numSlides-1);
            connectionBar.sizeDelta = new Vector2(newWidth, connectionBar.sizeDelta.y);

            //Listen to last slide event to Fuse results
            Slide.OnFinishedLastSlide += TriggerEndGameAnimation;
        }

        public void SetNextResult(AttentionMeter3.EngagedLevel engagedLevel)
        {
            Color color = resultColorSources[(int)engagedLevel];
            //Colocar resultado actual
            slideResults[slideScript.slideIndex].SetResultColor(color, engagedLevel);

            //Generate sound depending on engage level of the result
            switch (engagedLevel)
            {
                case AttentionMeter3.EngagedLevel.Green:
                    AudioManager.Instance.PlaySound("fxverd");
                    break;
                case AttentionMeter3.EngagedLevel.Yellow:
                    AudioManager.Instance.PlaySound("fxblanc");
                    break;
                case AttentionMeter3.EngagedLevel.Orange:
                    AudioManager.Instance.PlaySound("fxtaronja");
                    break;
                case AttentionMeter3.EngagedLevel.Red:
                    AudioManager.Instance.PlaySound("fxvermell");
                    break;
            }

            //Generate analytics event
            AnalyticsPresentation.Instance.resultColor = engagedLevel.ToString();
        }

        /// <summary>
        /// Zoom in on the result of the current slide.
        /// </summary>
        public void HighlightCurrentResult()
        {
            slideResults[slideScript.slideIndex].SetHightlightState(true);
        }

        /// <summary>
        /// Reset zoom on the result of the current slide
        /// </summary>
        public void UnhighlightCurrentResult()
        {
            slideResults[slideScript.slideIndex].SetHightlightState(false);
        }

        #region FUSION ANIMATION
        //DEBUG --------------------------------------------------------------------
        private IEnumerator DebugFusion()
        {
            yield return new WaitForSeconds(3);

            StartCoroutine(FusionResultsAnimation(transform.position));
        }
        //DEBUG --------------------------------------------------------------------

        /// <summary>
        /// Animation for all results to move to @fusionPosition and merge in one
        /// </summary>
        /// <param name="fusionPosition"></param>
        /// <returns></returns>
        private IEnumerator FusionResultsAnimation(Vector3 fusionPosition)
        {
            float waitTimeBetweenResults = 0.1f;

            //Wait to move each result to progessbar
            for (int i=0; i<slideResults.Count; i++)
            {
                StartCoroutine(slideResults[i].MoveToPositionAnimation(fusionPosition));
                yield return new WaitForSeconds(waitTimeBetweenResults);
            }

            //Calculate result on the whole presentation
            float sum = 0;
            for (int i = 0; i < slideResults.Count; i++)
            {
                sum += (int) slideResults[i].engagedColor;
            }
            int engagedLevelIdx = Mathf.RoundToInt(sum / slideResults.Count);
            Color engagedColor = resultColorSources[engagedLevelIdx];
            AttentionMeter3.EngagedLevel engagedLevel = (AttentionMeter3.EngagedLevel) engagedLevelIdx;

            //Iniciar resultado fusionado
            Transform mergedResult = Instantiate(resultPrefab, transform);
            Result mergedResultClass = new Result(mergedResult, resultMovementCurve);
            mergedResultClass.SetResultColor(engagedColor, engagedLevel);

            //Animation for merged result to appear
            float animationDuration = .5f;
            float animationTime = 0;
            float goalSize = 2f;

            while (animationTime < animationDuration)
            {
                animationTime += Time.deltaTime;
                float remapAnimationTime = Utilities.Remap(animationTime, 0, animationDuration, 0f, 1f);

                float scaleMult = fusionSizeCurve.Evaluate(remapAnimationTime);
                mergedResult.localScale = Vector3.LerpUnclamped(new Vector3(0, 0, 0), new Vector3(goalSize, goalSize, goalSize), scaleMult);

                yield return null;
            }
            mergedResult.localScale = new Vector3(goalSize, goalSize, goalSize);

            //Trigger end of game
            yield return new WaitForSeconds(2f);
            finalEngagedLevelResultValue = engagedLevelIdx;
            slideScript.TriggerFinishEvent();
        }

        /// <summary>
        /// Je cuantos resultados en total green se han acabado de mostrar
        /// </summary>
        /// <returns></returns>
        public int HowManyGreenResults()
        {
            int count = 0;
            foreach (Result result in slideResults)
            {
                if (result.engagedColor == AttentionMeter3.EngagedLevel.Green)
                    count++;
            }
            return count;
        }
        private void TriggerEndGameAnimation()
        {
            StartCoroutine(FusionResultsAnimation(transform.position));
        }

        #endregion
        private void OnDestroy()
        {
            Slide.OnFinishedLastSlide -= TriggerEndGameAnimation;	
        }

        #endregion

        /// <summary>
        /// Class to handle each group of cells of single result
        /// </summary>
        public class Result
        {
            //Transform
            private Transform transform;
            //Filled image
            private Image fillImage;
            //Fusion curve
            private AnimationCurve fusionCurve;

            //Color
            public AttentionMeter3.EngagedLevel engagedColor;

            //CONSTRUCTOR
            public Result(Transform trans, AnimationCurve _fusionCurve)
            {
                transform = trans;
                fillImage = trans.GetChild(0).GetComponent<Image>();
                fillImage.enabled = true;
                fillImage.color = new Color(0, 0, 0, 0);
                fusionCurve = _fusionCurve;
            }

            /// <summary>
            /// Set the color of fill image
            /// </summary>
            /// <param name="color"></param>
            /// <param name="engagedLevel"></param>
            public void SetResultColor(Color color, AttentionMeter3.EngagedLevel engagedLevel)
            {
                engagedColor = engagedLevel;

                fillImage.color = color;
            }

            /// <summary>
            /// Zoom in or out the result grid
            /// </summary>
            /// <param name="hightlight"></param>
            public void SetHightlightState(bool hightlight)
            {
                float scaleFactor = 1.38f;

                if (hightlight)
                {
                    transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
                }
                else
                {
                    transform.localScale = new Vector3(1, 1, 1);
                }
            }

            /// <summary>
            /// Fusion merge animation
            /// </summary>
            /// <param name="goalPosition"></param>
            /// <param name="animationDuration"></param>
            /// <returns></returns>
            public IEnumerator MoveToPositionAnimation(Vector3 goalPosition, float animationDuration = 0.4f)
            {
                float animationTime = 0;
                Vector3 posInit = fillImage.transform.position;

                while (animationTime < animationDuration)
                {
                    animationTime += Time.deltaTime;
                    float remapAnimationTime = Utilities.Remap(animationTime, 0, animationDuration, 0f, 1f);

                    //Animation
                    float posMultiplier = fusionCurve.Evaluate(remapAnimationTime);

                    fillImage.transform.position = Vector3.LerpUnclamped(posInit, goalPosition, posMultiplier);

                    yield return null;
                }

                fillImage.transform.position = goalPosition;
            }
        }
    }
}
