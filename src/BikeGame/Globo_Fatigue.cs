using UnityEngine;

namespace BikeGame
{
    //Script para controlar el estado de fatiga del ciclista
    // Referencias: https://unity3d.com/es/learn/tutorials/topics/scripting/events?playlist=17117
    public class Globo_Fatigue : MonoBehaviour
    {
        #region CHANGE FATIGUE STATE EVENT
        //Evento para animar el fatigueMeter en la progress bar
        public event System.Action ChangeFatigueStageEvent;
        #endregion

        #region REFERENCES
        //Valor que irá subiendo la Fatiga del ciclista según el esfuerzo realizado
        public float currentFatigue;
        //Valor al que arranca la barra de fatiga al pedalear
        [SerializeField, Range(0f, 1f)] private float fatigueToAddWithEachPedal;
        //Valor que irá bajando el indicador de fatiga con el paso del tiempo
        [SerializeField, Range(0f, 0.6f)] private float fatigueDescreaseMultiplierWithMask = 0.5f;
        //Valor que irá bajando el indicador de fatiga con el paso del tiempo cuando no esta puesta la mascarilla
        [SerializeField] private float fatigueDescreaseMultiplierWithoutMask = 0.7f;
        //Bandera en el nivel 1 de la mascarilla el cual es necesario para poder ascender
        [SerializeField] private bool decreaseOverTime;
        [SerializeField] private float minTimeBetweenFatigueChange = 1;

        //Numeros de etapas de fatiga que tiene esta mecánica en este juego
        [SerializeField] private int numberOfFatigueStagesInThisGame;

        //Maximo nivel de fatiga alcanzable
        private float maxFatigue;

        //Referencia a la última etapa de fatiga
        [HideInInspector] public Globo_RiderFatigueStage lastFatigueStage;

        //Referencia a Mask Script
        [SerializeField] private Globo_Mask mask;

        //Tiempo desde lultimo cambio de fatiga
        private float timeSinceLastFatigueChange;

        #endregion

        private void Start()
        {
            if (numberOfFatigueStagesInThisGame < 1)
            {
                Debug.Log("numberOfFatigueStagesInThisGame has to be higher than 0. Set to 1", this);
                numberOfFatigueStagesInThisGame = 1;
            }
            else if (numberOfFatigueStagesInThisGame > System.Enum.GetNames(typeof(Globo_RiderFatigueStage)).Length)
            {
                Debug.Log("numberOfFatigueStagesInThisGame cannot be higher than the max number of Fatigue Stages. Set to System.Enum.GetNames(typeof(Globo_RiderFatigueStage)).Length", this);
                numberOfFatigueStagesInThisGame = System.Enum.GetNames(typeof(Globo_RiderFatigueStage)).Length;
            }

            //Get max fatigue of the current stages used in this game
            float fatigueMult = 1f / System.Enum.GetNames(typeof(Globo_RiderFatigueStage)).Length;
            maxFatigue = fatigueMult * numberOfFatigueStagesInThisGame;
        }
        // Update is called once per frame
        private void Update()
        {
            if (AppManager.Instance.state == AppManager.AppState.Gameplay)
            {
                // Reducir la indicador de fatiga con el paso del tiempo (Siempre menos si se lleva puesta la mascarilla)
                if (decreaseOverTime)
                {
                    currentFatigue -= Time.deltaTime * fatigueDescreaseMultiplierWithMask;
                    currentFatigue = Mathf.Max(0f, currentFatigue);
                }

                if (!mask.enabled || mask.maskState == Globo_Mask.MaskState.Down)
                {
                    currentFatigue -= Time.deltaTime * fatigueDescreaseMultiplierWithoutMask;
                    currentFatigue = Mathf.Max(0f, currentFatigue);
                }
                

                Globo_RiderFatigueStage newFatigueStage = GetCurrentFatigueStage();

                //Update time since last change of fatigue stage
                timeSinceLastFatigueChange += Time.deltaTime;
                //Cambiar de etapa de fatiga
                if (lastFatigueStage != newFatigueStage && timeSinceLastFatigueChange > minTimeBetweenFatigueChange)
                {
                    ChangeFatigueStage(newFatigueStage);
                }
            }
        }

        /// <summary>
        /// Change the actual fatigue state and invoke fatigue event
        /// </summary>
        /// <param name="newFatigueStage"></param>
        public void ChangeFatigueStage(Globo_RiderFatigueStage newFatigueStage)
        {
            lastFatigueStage = newFatigueStage;

            ChangeFatigueStageEvent.Invoke();

            timeSinceLastFatigueChange = 0;
        }

        /// <summary>
        /// Call this method when the player pedaling to increase the fatigue indicator
        /// </summary>
        public void FatigueIncreaseByPedal()
        {
            //Pedaleo el cual permite junto con el nivel 1 de mascarilla poder llegar al nivel normal
            currentFatigue += fatigueToAddWithEachPedal;
            currentFatigue = Mathf.Min(maxFatigue, currentFatigue);
        }

        /// <summary>
        /// Get the current fatigue stage depending on the actual fatigue
        /// </summary>
        /// <returns></returns>
        public Globo_RiderFatigueStage GetCurrentFatigueStage()
        {
            float fatigueMult = 1f / System.Enum.GetNames(typeof(Globo_RiderFatigueStage)).Length;
            if (currentFatigue <= fatigueMult)
            {
                return Globo_RiderFatigueStage.Normal;
            }
            else if (currentFatigue <= fatigueMult * 2)
            {
                return Globo_RiderFatigueStage.Tired;
            }
            else if (currentFatigue <= fatigueMult * 3)
            {
                return Globo_RiderFatigueStage.VeryTired;
            }
            return Globo_RiderFatigueStage.Exhausted;
        }
    }
}
