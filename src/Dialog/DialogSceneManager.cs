/*
 * Runs the dialog scene: it starts the dialog 2 seconds after load, then turns each tap into a
 * dialog step through SequenceManager. Once every sequence is complete, the next tap leaves the
 * scene. It uses a white fade by default, or raises the static custom-transition event when
 * useCustomTransitionToNextScene is set. Taps are ignored while the sequencer is swapping, the
 * screen is fading or duringEvent is set.
 */
using System.Collections;
using Dialog;
using UnityEngine;

namespace Dialog
{
    /// <summary>
    /// Clase que controla el sistema parecido a una visual novel que tenemos en las escenas de diálogo entre personajes.
    /// </summary>
    public class DialogSceneManager : MonoBehaviour
    {
        [HideInInspector]
        public FadeScreen fadeScreen = null;    // Controlador del fade del color blanco de las transiciones a minijuegos o entrenamientos
        private SequenceManager sequencer;

        [HideInInspector]
        public bool duringEvent;

        [SerializeField]
        SceneIndexes nextSceneName;
        [SerializeField]
        bool useCustomTransitionToNextScene;

        public delegate void CustomTransitionEvent(SceneIndexes nextScene);
        /// <summary>
        /// Static, so a listener in any scene can subscribe without holding this object. If nothing
        /// is subscribed, the null-conditional call does nothing.
        /// </summary>
        public static CustomTransitionEvent TriggerCustomTransitionEvent;

        void Awake()
        {
            fadeScreen = GameObject.FindWithTag("FadeScreen").GetComponent<FadeScreen>();
            sequencer = GetComponent<SequenceManager>();
        }

        void Start()
        {
            AppManager.Instance.state = AppManager.AppState.Gameplay;

            //Te inicia el diálogo automáticamente al empezar
            StartCoroutineForAutomaticDialog();
        }

        void Update()
        {
            // Controlar los taps del usuario
            if (AppManager.Instance.state == AppManager.AppState.Gameplay && IsInputAvailable())
            {
                // The first tap starts the dialog if the auto-start has not already done so; each
                // later tap moves to the next line.
                if (Input.GetMouseButtonDown(0))
                {
                    if (!sequencer.AllDialogSequencesCompleted())
                    {
                        if (!sequencer.isDialoguing)
                        {
                            sequencer.StartDialog();
                        }
                        else
                        {
                            sequencer.NextTableLine();
                        }
                    }
                    else // Diálogo acabado y hay que ir a otra escena
                    {
                        if (!useCustomTransitionToNextScene) SceneLoader.Instance.FadeWhiteToScene((int)nextSceneName, -1f);
                        else TriggerCustomTransitionEvent?.Invoke(nextSceneName);
                    }
                }
            }
        }

        public void StartCoroutineForAutomaticDialog()
        {
            // Started by its string name, so StopCoroutineForAutomaticDialog can stop it by the
            // same name.
            StartCoroutine("StartDialogAutomatically");
        }

        public void StopCoroutineForAutomaticDialog()
        {
            StopCoroutine("StartDialogAutomatically");
        }

        IEnumerator StartDialogAutomatically()
        {
            float waitingTime = 2f;
            yield return new WaitForSeconds(waitingTime);

            // Checked after the wait, so a tap during the 2 seconds that already started the
            // dialog prevents a second start.
            if (!sequencer.isDialoguing)
            {
                sequencer.StartDialog();
            }
        }

        private bool IsInputAvailable()
        {
            if (!sequencer.swapping && !FadeScreen.Instance.fading && !duringEvent)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
