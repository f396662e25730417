using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BikeGame
{
    /// <summary>
    /// Script to controle the parallax background, creating new backgrounds, moving and eliminating others.
    /// </summary>
    public class Globo_BackgroundParallax : MonoBehaviour
    {
        //Referencia a la cola de fondos
        private List<Transform> backgroundsInQueue = new List<Transform>();
        //Distancia en la que un fondo es instanciado o eliminado
        [SerializeField] private float queueBorderDistance;
        //Velocidad base a la que se mueve el fondo
        [SerializeField] private float baseMoveSpeed = 1f;
        //Velocidad máxima a la que te puedes mover
        [SerializeField] private float maxMoveSpeed = 1f;
        //Velocidad actual de movimiento del fondo
        private float backgroundMoveSpeed;
        //Todos los prefabs disponibles del fondo
        [SerializeField] private List<Transform> backgroundPrefabs = new List<Transform>();


        //Reference to BikeSpeed Script 
        [SerializeField] private Globo_BikeSpeed bikeSpeed;
        //Reference to Gmaeplay Manager
        [SerializeField] private Globo_GameplayManager manager;

        // Start is called before the first frame update
        void Start()
        {
            UpdateQueue();

            Globo_GameplayManager.OnGoalReached += StartSlowingDownBackground;
        }

        // Update is called once per frame
        void Update()
        {
            if (AppManager.Instance.state == AppManager.AppState.Gameplay)
            {
                ManageBackgroundQueueLength();

                if (manager.gameState == Globo_GameplayManager.GameState.None || manager.gameState == Globo_GameplayManager.GameState.Started)
                {
                    MoveBackgroundBySpeed();
                }
            }
               
        }

        /// <summary>
        /// Manage the instantiating and destroying of the backgrounds
        /// </summary>
        private void ManageBackgroundQueueLength()
        {
            if (backgroundPrefabs.Count == 0)
            {
                Debug.LogWarning("List of background sprites should not be empty");
                return;
            }

            //Si el último element de la cola esta por debajo de la mitad de la pantalla instanciar un nuevo fondo 
            if (backgroundsInQueue[backgroundsInQueue.Count - 1].position.x > -queueBorderDistance)
            {
                InstantiateRandomBackgroundSpriteToCurrentBackground();
            }
            //Si el primer elemento de la cola esta por encima de la mitad de la pantalla destruirlo
            if (backgroundsInQueue[0].position.x > queueBorderDistance)
            {
                Destroy(backgroundsInQueue[0].gameObject);
                backgroundsInQueue.RemoveAt(0);
            }
        }

        /// <summary>
        /// Instanitae a random background from the list of backgrounds
        /// </summary>
        private void InstantiateRandomBackgroundSpriteToCurrentBackground()
        {
            if (backgroundPrefabs.Count == 0)
            {
                Debug.LogWarning("List of background sprites should not be empty");
                return;
            }
            int randomIndex = Random.Range(0, backgroundPrefabs.Count);
            Transform backgroundInQueue = backgroundsInQueue[backgroundsInQueue.Count - 1];
            Transform newBackground = Instantiate(backgroundPrefabs[randomIndex], transform);
            Vector3 targetPosition = backgroundInQueue.position - new Vector3(backgroundInQueue.GetComponent<SpriteRenderer>().bounds.size.x / 2 + newBackground.GetComponent<SpriteRenderer>().bounds.size.x / 2, 0, 0);
            newBackground.position = targetPosition;

            backgroundsInQueue.Add(newBackground);
        }

        /// <summary>
        /// Move the whole background queue with the background speed
        /// </summary>
        private void MoveBackgroundBySpeed()
        {
            //Actualizar velocidad
            backgroundMoveSpeed = baseMoveSpeed + bikeSpeed.currentSpeed * maxMoveSpeed;

            //Desplazar en base a la velocidad
            Vector3 moveVector = new Vector3(backgroundMoveSpeed,0,0);

            //Mover todos los fondos existentes
            for (int i = 0; i < backgroundsInQueue.Count; i++)
            {
                backgroundsInQueue[i].Translate(moveVector * Time.deltaTime);
            }

        }

        /// <summary>
        /// Update the current queue list with the children in this transform
        /// </summary>
        void UpdateQueue()
        {
            backgroundsInQueue.Clear();

            foreach (Transform child in transform)
            {
                backgroundsInQueue.Add(child);
            }
        }

        private void StartSlowingDownBackground()
        {
            StartCoroutine(MoveBackgroundSlowerUntilStop());
        }

        /// <summary>
        /// Decreases the background movement with the time until it reaches a full stop
        /// </summary>
        /// <returns></returns>
        private IEnumerator MoveBackgroundSlowerUntilStop()
        {
            float animationDuration = 1;
            float animationTime = 0;

            float initSpeed = backgroundMoveSpeed;
            float finalSpeed = 0f;
            AnimationCurve curve = AnimationCurve.Linear(animationTime, initSpeed, animationDuration, finalSpeed);

            while (animationTime < animationDuration)
            {
                backgroundMoveSpeed = curve.Evaluate(animationTime);
                //Desplazar en base a la velocidad
                Vector3 moveVector = new Vector3(backgroundMoveSpeed, 0, 0);

                //Mover todos los fondos existentes
                for (int i = 0; i < backgroundsInQueue.Count; i++)
                {
                    backgroundsInQueue[i].Translate(moveVector * Time.deltaTime);
                }

                animationTime += Time.deltaTime;
                yield return null;
            }
        }

        private void OnDestroy()
        {
            Globo_GameplayManager.OnGoalReached -= StartSlowingDownBackground;
        }
    }
}
