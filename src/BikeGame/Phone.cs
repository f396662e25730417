/*
 * Runs the phone that tries to photograph the rider during a Started round. It alternates between
 * off-screen waits and on-screen visits, timed by adding up Time.deltaTime and firing the
 * animator's "handIn" and "handOut" triggers. During a visit, once StartCapturing has switched
 * capturing on and the mask has been Down for longer than timeLimitWithoutMaskOn, it takes the
 * photo and raises OnPhotoTaken. Globo_RiderAnimation uses that event to force the mask up and
 * Globo_KeysUI to block the spacebar. After the photo, Update stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BikeGame
{
    public class Phone : MonoBehaviour
    {
        [SerializeField]
        private Vector2 appearanceTimeRange = new Vector2(3, 10);
        [SerializeField]
        private Vector2 onScreenTimeRange = new Vector2(4, 5);

        private Animator animator;

        [SerializeField]
        private Globo_GameplayManager gameplayManager;
        [SerializeField]
        private Globo_Mask maskScript;

        private float nextAppearanceTime;

        private float timerOffScreen;
        public bool isOnScreen = false;

        private float timeToBeOnScreen;
        private float timerOnScreen;

        /// <summary>
        /// Static, so it survives scene reloads. Start resets it for each round, and other classes
        /// read it directly.
        /// </summary>
        public static bool photoHasBeenTaken = false;
        private bool isCapturing = false;

        private float timeLimitWithoutMaskOn = 0.35f;
        private float timeWithoutMaskOn;

        public delegate void PhoneEvent();
        public static event PhoneEvent OnPhotoTaken;


        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void Start()
        {
            // The first wait is the middle of the range, 6.5 seconds with the default 3..10; later
            // waits are random.
            nextAppearanceTime = (appearanceTimeRange.x + appearanceTimeRange.y) / 2f;
            timerOffScreen = 0;

            photoHasBeenTaken = false;
        }

        private void Update()
        {
            if(AppManager.Instance.state != AppManager.AppState.Gameplay) return;
            if (gameplayManager.gameState != Globo_GameplayManager.GameState.Started) return;
            if (photoHasBeenTaken == true) return;

            if(isOnScreen == false)
            {
                timerOffScreen += Time.deltaTime;

                if(timerOffScreen > nextAppearanceTime)
                {
                    isOnScreen = true;
                    animator.SetTrigger("handIn");

                    // Float Random.Range, so with the default range a visit lasts between 4 and 5
                    // seconds.
                    timeToBeOnScreen = Random.Range(onScreenTimeRange.x, onScreenTimeRange.y);
                    timerOnScreen = 0;

                    // Reset only when the phone appears, so separate Down spells within one visit
                    // add up toward the 0.35-second limit.
                    timeWithoutMaskOn = 0;
                }
            }
            else
            {
                timerOnScreen += Time.deltaTime;

                if(timerOnScreen > timeToBeOnScreen)
                {
                    isOnScreen = false;
                    animator.SetTrigger("handOut");

                    nextAppearanceTime = Random.Range(appearanceTimeRange.x, appearanceTimeRange.y);
                    timerOffScreen = 0;
                }

                if(isCapturing && maskScript.maskState == Globo_Mask.MaskState.Down)
                {
                    timeWithoutMaskOn += Time.deltaTime;
                    if(timeWithoutMaskOn > timeLimitWithoutMaskOn)
                    {
                        TakePhoto();

                        // After this, photoHasBeenTaken is true and the next Update returns early,
                        // so the photo and the event happen once per round.
                        if(OnPhotoTaken != null) OnPhotoTaken();
                    }
                }
            }
        }

        public void StartCapturing()
        {
            isCapturing = true;
        }

        public void StopCapturing()
        {
            isCapturing = false;
        }

        public void TakePhoto()
        {
            animator.SetTrigger("photoClick");
            photoHasBeenTaken = true;
            AudioManager.Instance.PlaySound("fxfoto", 0);
            // The coroutine sends the hand out four seconds after the click, since Update no
            // longer runs the on-screen timing.
            StartCoroutine(DelayedPhoneOutAnimation());
        }

        public void ChangeScreenImageToPost()
        {
            // Depends on the hierarchy: the screen is the first child of the first child, and its
            // children 0 and 1 are switched on and off.
            Transform screen = transform.GetChild(0).GetChild(0);
            screen.GetChild(0).gameObject.SetActive(true);
            screen.GetChild(1).gameObject.SetActive(false);
        }

        private IEnumerator DelayedPhoneOutAnimation()
        {
            yield return new WaitForSeconds(4f);
            isOnScreen = false;
            animator.SetTrigger("handOut");
        }
    }
}
