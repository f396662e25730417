/*
 * Walks a waiter back and forth between two points in a loop. Each trip waits a random time, snaps
 * the waiter to the starting point, flips its facing and walks until it is within a threshold of
 * the other point. The loop stops, and the Spine animation freezes, when FakeNewsGameplayManager
 * raises OnFinish.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

namespace Quacker {
    public class WaiterMovement : MonoBehaviour
    {
        private bool movingRight = false;
        public float speed;
        public Vector2 waitTimeMinMax;

        /// <summary>
        /// A trip ends once the waiter is within 0.3 units of the target x, because per-frame steps
        /// rarely land on it exactly.
        /// </summary>
        private float minDistanceThreshold = 0.3f;
        public Transform leftPoint;
        public Transform rightPoint;

        private IEnumerator coroutine;

        [SerializeField] private SkeletonAnimation skeletonAnimation;

        /// <summary>
        /// Places the waiter at leftPoint. Since movingRight starts false, the first trip after the
        /// wait snaps it to rightPoint and walks left.
        /// </summary>
        void Start()
        {
            Vector3 position = transform.position;
            position.x = leftPoint.position.x;
            transform.position = position;

            coroutine = WaiterAnimation();
            StartCoroutine(coroutine);

            // Removed again in OnDestroy so the static event does not keep calling a destroyed
            // object.
            FakeNewsGameplayManager.OnFinish += StopWaiterAnimation;
        }

        IEnumerator WaiterAnimation() {
            while(true) {
                // Pause before each trip, a random float between the x and y of waitTimeMinMax.
                // For example, (2, 5) can give 3.4 seconds.
                float wait = Random.Range(waitTimeMinMax.x, waitTimeMinMax.y);
                yield return new WaitForSeconds(wait);
                if(movingRight) {             
                    Vector3 position = transform.position;
                    position.x = leftPoint.position.x;
                    transform.position = position;

                    // An x scale of -1 mirrors the sprite to face the walking direction; +1 is
                    // used when walking left.
                    transform.localScale = new Vector3(-1f, 1f, 1f);
                    while(Mathf.Abs(transform.position.x - rightPoint.position.x) > minDistanceThreshold) {
                        Vector3 movement = Vector3.zero;
                        movement.x = 1f * speed * Time.deltaTime;
                        this.transform.Translate(movement);
                        yield return null;
                    }

                    movingRight = !movingRight;
                }
                else {
                    Vector3 position = transform.position;
                    position.x = rightPoint.position.x;
                    transform.position = position;    
                    transform.localScale = new Vector3(1f, 1f, 1f);    
                    while(Mathf.Abs(transform.position.x - leftPoint.position.x) > minDistanceThreshold) {
                        Vector3 movement = Vector3.zero;
                        movement.x = -1f * speed * Time.deltaTime;
                        this.transform.Translate(movement);
                        yield return null;
                    }

                    movingRight = !movingRight;
                }
            }
        }

        /// <summary>
        /// The bool from the event is not used. Setting TimeScale to 0 freezes the skeleton in its
        /// current pose.
        /// </summary>
        void StopWaiterAnimation(bool val) {
            StopCoroutine(coroutine);
            skeletonAnimation.AnimationState.TimeScale = 0;
        }

        void OnDestroy()
        {
            FakeNewsGameplayManager.OnFinish -= StopWaiterAnimation;
        }
    }
}
