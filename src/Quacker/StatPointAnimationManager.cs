/*
 * Shows a burst of + or - signs for a stat change. TriggerAnimation writes one sign per unit of
 * the value into both child texts, gives both texts the positive or negative material and fires
 * the statPointUp or statPointDown animator trigger. A value of 0 changes nothing.
 */
using TMPro;
using UnityEngine;

namespace Quacker
{
    public class StatPointAnimationManager : MonoBehaviour
    {
        private TMP_Text textComponent1;
        private TMP_Text textComponent2;
        [SerializeField] private Material positiveMat;
        [SerializeField] private Material negativeMat;
        private Animator animator;

        private void Awake()
        {
            // Expects text components on children 0 and 1, and an Animator on this object.
            textComponent1 = transform.GetChild(0).GetComponent<TMP_Text>();
            textComponent2 = transform.GetChild(1).GetComponent<TMP_Text>();
            animator = GetComponent<Animator>();
        }

        public void TriggerAnimation(int value , bool up)
        {
            if (value != 0)
            {
                // For example, 3 gives "+++" with positiveMat and -2 gives "--" with negativeMat;
                // the sign of a nonzero int is 1 or -1, so exactly one branch runs.
                if (Mathf.Sign(value) > 0)
                {
                    textComponent1.text = "";
                    for (int i = 0; i < Mathf.Abs(value); i++)
                    {
                        textComponent1.text += "+";
                    }
                    textComponent2.text = textComponent1.text;
                    textComponent1.fontSharedMaterial = positiveMat;
                    textComponent2.text = textComponent1.text;
                    textComponent2.fontSharedMaterial = textComponent1.fontSharedMaterial;
                    if (up)
                        animator.SetTrigger("statPointUp");
                    else
                        animator.SetTrigger("statPointDown");
                }

                if (Mathf.Sign(value) < 0)
                {
                    textComponent1.text = "";
                    for (int i = 0; i < Mathf.Abs(value); i++)
                    {
                        textComponent1.text += "-";
                    }
                    textComponent2.text = textComponent1.text;
                    textComponent1.fontSharedMaterial = negativeMat;
                    textComponent2.text = textComponent1.text;
                    textComponent2.fontSharedMaterial = textComponent1.fontSharedMaterial;
                    if (up)
                        animator.SetTrigger("statPointUp");
                    else
                        animator.SetTrigger("statPointDown");

                }

            }
        }

    }
}
