/*
 * When the last slide finishes, turns the final engagement value into the end screen and the
 * analytics result. A value of 0 opens the game-over panel and marks a loss, while 1 to 3 open the
 * win panel with that many stars and set the score to match.
 */
using UnityEngine;

namespace Presentation
{
    public class EndGameConditions1 : MonoBehaviour
    {
        [SerializeField] private SlideResultsManager resultsManager;
        [SerializeField] private EndGamePanel endGamePanel;

        private void Start()
        {
            Slide.OnFinish += CreateEndGamePanel;
        }

        private void CreateEndGamePanel()
        {
            // Any other value opens no panel and leaves the analytics fields as they were, but the
            // data is still sent.
            switch (resultsManager.finalEngagedLevelResultValue)
            {
                case 0: 
                    endGamePanel.OpenGameOverPanel(LangResolver.Instance.RetrieveTextValue("mj_presentacion_gripe_perder"));
                    AnalyticsPresentation.Instance.lostGame = true;
                    AnalyticsPresentation.Instance.finalScore = 0;
                    break;
                case 1: 
                    endGamePanel.OpenWinPanel(LangResolver.Instance.RetrieveTextValue("mj_presentacion_gripe_ganar_1estrella"), 1);
                    AnalyticsPresentation.Instance.lostGame = false;
                    AnalyticsPresentation.Instance.finalScore = 1;
                    break;
                case 2: 
                    endGamePanel.OpenWinPanel(LangResolver.Instance.RetrieveTextValue("mj_presentacion_gripe_ganar_2estrellas"), 2);
                    AnalyticsPresentation.Instance.lostGame = false;
                    AnalyticsPresentation.Instance.finalScore = 2;
                    break;
                case 3: 
                    endGamePanel.OpenWinPanel(LangResolver.Instance.RetrieveTextValue("mj_presentacion_gripe_ganar_3estrellas"), 3);
                    AnalyticsPresentation.Instance.lostGame = false;
                    AnalyticsPresentation.Instance.finalScore = 3;
                    break;
            }
            AnalyticsPresentation.Instance.SendPresentationData();
        }

        private void OnDestroy()
        {
            // Slide.OnFinish is static, so the handler must be removed here or the destroyed
            // object would still receive it.
            Slide.OnFinish -= CreateEndGamePanel;
        }
    }
}
