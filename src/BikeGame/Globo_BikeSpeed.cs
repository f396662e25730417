using UnityEngine;

namespace BikeGame
{
    public class Globo_BikeSpeed : MonoBehaviour
    {
        //Referencia a la velocidad con la que se moverán los fondos y las monedas dependiendo de la velocidad
        [HideInInspector] public float currentSpeed;
        //Tiempo que tarda en -suavizar el incremento de velocidad cuando se pedalea
        [SerializeField, Range(0.1f, 1f)] private float smoothingTime = 1f;
        //Velocidad con las que se irá frenando por montarse en la moto
        [SerializeField, Range(0f, 0.6f)] private float speedDescreaseMultiplier = 0.5f;
        //La velocidad con la que se aumenará al pedalear
        [Range(0f, 1f)]
        [SerializeField] private float baseSpeedToAddWithEachPedal;

        //Velocidad original con la que se creará el SmoothDamp
        private float xDampingVelocity;

        //Reference to Fatigue Script
        [SerializeField] private Globo_Fatigue fatigue;
        //Reference to Gameplay Manager
        [SerializeField] private Globo_GameplayManager gameplayManager;

        private void Update()
        {
            if (AppManager.Instance.state == AppManager.AppState.Gameplay)
            {
                if (gameplayManager.gameState == Globo_GameplayManager.GameState.Started)
                {
                    //Reducir la velocidad con el paso del tiempo
                    currentSpeed = Mathf.Clamp01(currentSpeed - Time.deltaTime * speedDescreaseMultiplier);

                    //Mover la posición del ciclista 
                    Vector3 cachedPosition = transform.position;
                    cachedPosition.x = Mathf.SmoothDamp(cachedPosition.x, 1 - (currentSpeed * 4.5f), ref xDampingVelocity, smoothingTime);
                    transform.position = cachedPosition;

                    //Update progress bar and can trigger the end condition
                    gameplayManager.currentDistance += currentSpeed * Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// Increases current speed depending on the current stage of fatigue
        /// </summary>
        public void SpeedGainByPedal()
        {
            int stageIndex = (int) fatigue.GetCurrentFatigueStage();
            //Reduce the effect of sprint with more fatigue stage (change the start index)
            stageIndex = System.Enum.GetNames(typeof(Globo_RiderFatigueStage)).Length - 1 - stageIndex;

            float fatigueChangeFactor = (float)stageIndex / System.Enum.GetNames(typeof(Globo_RiderFatigueStage)).Length;

            //Speed increases with pedaling
            currentSpeed += (baseSpeedToAddWithEachPedal * 0.1f) * fatigueChangeFactor;
            currentSpeed = Mathf.Min(1f, currentSpeed);
        }
    }
}
