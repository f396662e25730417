using UnityEngine;
namespace BikeGame
{
    public class EndGameConditions1 : MonoBehaviour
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
                if (manager.timer > 25f)
                {
                    endGamePanel.OpenWinPanel(LangResolver.Instance.RetrieveTextValue("mj_bici_pedalea_ganar_3estrellas"), 3);
                    AnalyticsBike.Instance.finalScore = 3;
                }    
                else if (manager.timer > 10f)
                {
                    endGamePanel.OpenWinPanel(LangResolver.Instance.RetrieveTextValue("mj_bici_pedalea_ganar_2estrellas"), 2);
                    AnalyticsBike.Instance.finalScore = 2;
                } 
                else
                {
                    endGamePanel.OpenWinPanel(LangResolver.Instance.RetrieveTextValue("mj_bici_pedalea_ganar_1estrella"), 1);
                    AnalyticsBike.Instance.finalScore = 1;
                }
            }
            else //Si se ha perdido abrir la pantalla de derrota
            {
                endGamePanel.OpenGameOverPanel(LangResolver.Instance.RetrieveTextValue("mj_bici_pedalea_perder"));
                AnalyticsBike.Instance.finalScore = 0;
            }
            AnalyticsBike.Instance.SendBikeData();
        }

        private void OnDestroy()
        {
            Globo_GameplayManager.OnFinish -= CreateEndGamePanel;
        }
    }
}
