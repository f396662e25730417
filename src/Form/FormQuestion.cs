using UnityEngine;

namespace Form
{
    /// <summary>
    /// Clase para las preguntas del formulario
    /// </summary>
    public abstract class FormQuestion : MonoBehaviour
    {
        public abstract bool HasBeenAnswered();
    }
}
