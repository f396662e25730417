/*
 * Drives a comic page built from a Spine SkeletonGraphic. After a delay it plays the animation
 * named "animation" once. When that completes, it enables the continue button and sets a flag.
 * Continue then runs once per completion: it stops any ComicBackgroundMusic on the same object and
 * fades to either the main menu or the configured scene. Start also sets the app state to
 * Gameplay, which Continue checks.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Comic
{
    public class ComicManager : MonoBehaviour
    {
        SkeletonGraphic skeletonGraphic;
        AnimationState animationState;
        TrackEntry track;

        [SerializeField] bool returnToMenuOnFinish;
        [SerializeField] public SceneIndexes sceneOnFinish;

        /// <summary>
        /// Set only by the completion handler and cleared by the first accepted Continue, so
        /// repeated clicks load a scene only once.
        /// </summary>
        bool waitingForPlayerInputToContinue;

        [SerializeField] Button continueBtn;

        ComicBackgroundMusic music;

        [SerializeField]
        float spineAnimationDelay;

        // Use this for initialization
        void Start()
        {
            AppManager.Instance.state = AppManager.AppState.Gameplay;

            skeletonGraphic = GetComponent<SkeletonGraphic>();
            animationState = skeletonGraphic.AnimationState;
            animationState.Complete += OnCompleteComicAnimation;

            continueBtn.interactable = false;

            // May be null if the object has no music component; Continue checks before using it.
            music = GetComponent<ComicBackgroundMusic>();

            StartCoroutine(StartSpineAnimation());
        }

        private void Update()
        {
            // Any left click reaches Continue, but clicks before the animation completes are
            // dropped by its flag check.
            if (Input.GetMouseButtonDown(0))
            {
                Continue();
            }
        }

        IEnumerator StartSpineAnimation()
        {
            yield return new WaitForSeconds(spineAnimationDelay);
            track = animationState.SetAnimation(0, "animation", false);
        }

        void OnCompleteComicAnimation(TrackEntry trackEntry)
        {
            continueBtn.interactable = true;
            this.waitingForPlayerInputToContinue = true;
        }


        public void Continue()
        {
            if (AppManager.Instance.state == AppManager.AppState.Gameplay && waitingForPlayerInputToContinue)
            {
                waitingForPlayerInputToContinue = false;

                if(music != null)
                {
                    music.StopBackgroundMusic();
                }

                // returnToMenuOnFinish takes priority over sceneOnFinish.
                if (returnToMenuOnFinish)
                {
                    SceneLoader.Instance.FadeWhiteToScene((int)SceneIndexes.MAIN_MENU);
                }
                else
                {
                    SceneLoader.Instance.FadeWhiteToScene((int)sceneOnFinish);
                }
            }
        }
    }
}
