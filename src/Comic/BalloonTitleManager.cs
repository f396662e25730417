/*
 * Hides the Balloon on the same object at start. After a serialized delay in seconds, it makes the
 * balloon visible again and plays its appearance animation.
 */
using UnityEngine;
using System.Collections;

namespace Comic
{
    [RequireComponent(typeof(Dialog.Balloon))]
    public class BalloonTitleManager : MonoBehaviour
    {
        Dialog.Balloon balloon;

        [SerializeField]
        float delay;

        // Use this for initialization
        void Start()
        {
            balloon = GetComponent<Dialog.Balloon>();
            // Alpha 0 keeps the balloon invisible during the delay, so the object also needs a
            // CanvasGroup.
            balloon.GetComponent<CanvasGroup>().alpha = 0;

            StartCoroutine(ShowBalloon());
        }

        IEnumerator ShowBalloon()
        {
            yield return new WaitForSeconds(delay);
            balloon.GetComponent<CanvasGroup>().alpha = 1;
            balloon.StartAppearanceAnimation();
        }
    }
}
