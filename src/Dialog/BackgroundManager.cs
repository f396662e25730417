using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;


namespace Dialog
{
    /// <summary>
    /// Clase que gestiona el cambio y el efecto blur de fondos en las escenas de diálogo.
    /// </summary>
    public class BackgroundManager : MonoBehaviour
    {
        [SerializeField]
        private List<Sprite> backgrounds = new List<Sprite>();

        // Post-Processing que añade un blur
        private PostProcessVolume blur;

        private IEnumerator blurCoroutine = null;

        [SerializeField]
        private SequenceManager sequencer;

        private void Awake()
        {
            blur = GetComponent<PostProcessVolume>();

            if (backgrounds.Count != 0) GetComponent<SpriteRenderer>().sprite = backgrounds[0];

            sequencer.OnDialogTableEnded.AddListener(ChangeBackground);
        }

        IEnumerator BackgroundBlurEffect(bool toBlur)
        {
            // El efecto de aplicar o quitar blur es el mismo
            // La única diferencia es el orden de los valores final e inicial

            float minBlurWeight = 0.7f;

            if (toBlur)
            {
                blur.weight = minBlurWeight;

                // Mientras el valor del blur no llegue al valor final de blurWeight
                while (blur.weight < 0.999f)
                {
                    blur.weight += (1 - blur.weight) * 15 * Time.deltaTime;
                    yield return null;
                }

                blur.weight = 1f; // Corregir valor final
            }
            else
            {
                blur.weight = 0.999f;

                // Mientras el valor del blur sea mayor que el mínimo
                while (blur.weight > minBlurWeight)
                {
                    blur.weight -= (1 - blur.weight) * 15 * Time.deltaTime;
                    yield return null;
                }

                blur.weight = 0f; // Corregir valor final
            }
        }

        /// <summary>
        /// Método que inicia la animación de transición del efecto blur
        /// </summary>
        /// <param name="toBlur">Valor booleano que determina si pasar de blur a no blur o al revés.</param>
        public void StartBlurAnimation(bool toBlur)
        {
            if (blurCoroutine != null)
            {
                StopCoroutine(blurCoroutine);
            }
            StartCoroutine(blurCoroutine = BackgroundBlurEffect(toBlur));
        }

        /// <summary>
        /// Método que, cuando no hay lineas restantes de diálogo con el mismo fondo, recoge el siguiente sprite de fondo de la lista y lo muestra.
        /// </summary>
        public void ChangeBackground()
        {
            if (sequencer.currentFileIndex < backgrounds.Count)
            {
                this.GetComponent<SpriteRenderer>().sprite = backgrounds[sequencer.currentFileIndex];
            }
        }
    }
}
