/*
 * Pulses the object's uniform scale by adding sizeToAdd times an AnimationCurve to the x scale
 * captured in Start. Either start method ignores calls while a pulse is running; the first uses
 * the serialized animationTime and V2 uses a duration given by the caller. The scale is left at
 * whatever the curve gives on the last frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quacker
{
    public class StatAbsorbingAnimation : MonoBehaviour
    {
        [SerializeField]
        private AnimationCurve curve;

        private bool animating = false;

        [SerializeField]
        private float sizeToAdd;
        private float startSize;
        [SerializeField]
        private float animationTime;
        // Start is called before the first frame update
        void Start()
        {
            startSize = transform.localScale.x;
        }

        public void StartAbsorbAnimation()
        {
            if (animating)
            {
                return;
            }
            StopAllCoroutines();
            StartCoroutine(StartAnimate(animationTime));
        }

        public void StartAbsorbAnimationV2(float emiterDuration)
        {
            if (animating)
            {
                return;
            }
            StopAllCoroutines();
            StartCoroutine(StartAnimate(emiterDuration));
        }

        private IEnumerator StartAnimate(float _animationTime)
        {
            animating = true;
            float t = 0f;
            while (t < _animationTime)
            {
                t += Time.deltaTime;
                // t is advanced before the curve is sampled, so the last frame samples at or
                // slightly past 1.
                float size = startSize + (sizeToAdd * curve.Evaluate(t / _animationTime));
                transform.localScale = new Vector3(size, size, size);
                yield return null;
            }
            animating = false;
        }
    }
}
