/*
 * Turns the end of a mask-variant bike round into a result screen and a star score. When the
 * gameplay manager raises OnFinish, the handler picks a panel and localized text based on whether
 * the player won and whether a photo was taken. It then writes the score to AnalyticsBike and
 * sends that event.
 */
using UnityEngine;

namespace BikeGame
{
    public class EndGameConditions2 : MonoBehaviour
    {
        //Referencia al GameplayManager
        [SerializeField] private Globo_GameplayManager manager;
        //Referencia a la pantalla de final
        [SerializeField] private EndGamePanel endGamePanel;

        // Start is called before the first frame update
        void Start()
        {
            Globo_GameplayManager.OnFinish += CreateEndGamePanel;
        }

        private void CreateEndGamePanel(bool win)
        {
            //Si se ha ganado abrir la pantalla de victoria
            if (win)
            {
                //Segun las estrellas ganadas se abre un tipo de pantalla u otra
                if (!Phone.photoHasBeenTaken)
                {
                    // Stars depend on the time left. For example, a timer of 12 is not above 15
                    // but is above 5, so it gives 2 stars; exactly 15 also gives 2, and 5 or less
                    // gives 1.
                    if (manager.timer > 15f)
                    {
                        endGamePanel.OpenWinPanel(LangResolver.Instance.RetrieveTextValue("mj_bici_mascarilla_ganar_3estrellas"), 3);
                        AnalyticsBike.Instance.finalScore = 3;
                    }
                    else if (manager.timer > 5f)
                    {
                        endGamePanel.OpenWinPanel(LangResolver.Instance.RetrieveTextValue("mj_bici_mascarilla_ganar_2estrellas"), 2);
                        AnalyticsBike.Instance.finalScore = 2;
                    }
                    else
                    {
                        endGamePanel.OpenWinPanel(LangResolver.Instance.RetrieveTextValue("mj_bici_mascarilla_ganar_1estrella"), 1);
                        AnalyticsBike.Instance.finalScore = 1;

                    }

                }    
                else
                {
                    // Once a photo has been taken, a win is capped at one star whatever the timer
                    // shows.
                    endGamePanel.OpenWinPanel(LangResolver.Instance.RetrieveTextValue("mj_bici_mascarilla_ganar_1estrella_post"), 1);
                    AnalyticsBike.Instance.finalScore = 1;
                }
            }
            else //Si se ha perdido abrir la pantalla de derrota
            {
                if (!Phone.photoHasBeenTaken)
                {
                    endGamePanel.OpenGameOverPanel(LangResolver.Instance.RetrieveTextValue("mj_bici_mascarilla_perder_sin_post"));
                    AnalyticsBike.Instance.finalScore = 0;
                }    
                else
                {
                    // A loss always scores 0; the photo only changes the text shown.
                    endGamePanel.OpenGameOverPanel(LangResolver.Instance.RetrieveTextValue("mj_bici_mascarilla_perder_post"));
                    AnalyticsBike.Instance.finalScore = 0;
                }
            }
            // Runs after every branch has set finalScore, so the event carries the score chosen
            // here.
            AnalyticsBike.Instance.SendBikeData();

        }

        private void OnDestroy()
        {
            Globo_GameplayManager.OnFinish -= CreateEndGamePanel;
        }
    }
}
