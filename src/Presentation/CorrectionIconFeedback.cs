/*
 * Shows a correct or incorrect answer icon. Both child images get the matching sprite, the
 * animator plays a pulse or a shake with a matching sound, and 0.8 s later the Icon Out trigger
 * fires; DestroyObject removes the whole object when called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Presentation
{
    public class CorrectionIconFeedback : MonoBehaviour
    {
        private Animator anim;
        [SerializeField] private Sprite correctIconSource;
        [SerializeField] private Sprite incorrectIconSource;
        private bool correctFeedback;

        private void Awake()
        {
            // Cached here so StartIconFeedback can run right after the object becomes active.
            anim = GetComponent<Animator>();
        }

        public void StartIconFeedback(bool isCorrectAnswer)
        {
            if (isCorrectAnswer)
            {
                transform.GetChild(0).GetComponent<Image>().sprite = correctIconSource;
                transform.GetChild(1).GetComponent<Image>().sprite = correctIconSource;
                anim.SetTrigger("Pulse Feedback");
                AudioManager.Instance.PlaySoundAdditive("fxcorrecte");
            }
            else
            {
                transform.GetChild(0).GetComponent<Image>().sprite = incorrectIconSource;
                transform.GetChild(1).GetComponent<Image>().sprite = incorrectIconSource;
                anim.SetTrigger("Shake Feedback");
                AudioManager.Instance.PlaySoundAdditive("fxerror");
            }
            // The wait runs on this object, so destroying it within 0.8 s cancels the Icon Out
            // trigger.
            StartCoroutine(WaitForOutAnimation(0.8f));
        }

        private IEnumerator WaitForOutAnimation(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            anim.SetTrigger("Icon Out");
        }

        public void DestroyObject()
        {
            Destroy(this.gameObject);
        }
    }
}
