using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Form
{
    public class FormManager : MonoBehaviour
    {
        private List<FormQuestion> questions =new List<FormQuestion>();

        [SerializeField] private Button continueButton;
        [SerializeField] private Animator warningTextAnimator;

        void Awake()
        {
            // Almacenar las preguntas del formulario
            foreach (FormQuestion question in transform.GetComponentsInChildren(typeof(FormQuestion), true))
            {
                questions.Add(question);
            }
        }

        public void ContinueButtonClicked()
        {
            // Comprobar si todas las preguntas se han respondido
            foreach (FormQuestion question in questions)
            {
                if (!question.HasBeenAnswered())
                {
                    warningTextAnimator.SetTrigger("showWarning");
                    return;
                }
            }

            // Enviar los datos del formulario a la plataforma de analytics

            AnalyticsForm.Instance.SendFormData();
            // Ocultar el formulario completamente
            SaveState.SaveFormAnswered();
            SceneLoader.Instance.FadeWhiteToScene((int)SceneIndexes.MAIN_MENU, -1f);
        }
    }
}
