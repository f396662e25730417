/*
 * Plays the rider's Spine animations. Track 0 loops the pedaling animation; its speed follows a
 * goal value that each accepted pedal raises, that decays every frame, and that fatigue scales
 * down. Track 1 layers the mask-down, breathing and mask-up animations, run by coroutines that
 * also write the Globo_Mask state other components read. Skins follow fatigue stage changes except
 * while the mask is down, and opening the end-game panel freezes all tracks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

namespace BikeGame
{
    public class Globo_RiderAnimation : MonoBehaviour
    {
        public AnimationReferenceAsset normalAnimation;
        public AnimationReferenceAsset maskDownAnimation;
        public AnimationReferenceAsset maskUpAnimation;
        public AnimationReferenceAsset breathAnimation;
        SkeletonAnimation skeletonAnimation;

        public Spine.AnimationState spineAnimationState;

        /// <summary>
        /// Handles to the running mask coroutines, kept so a new request can stop whichever one is
        /// still polling.
        /// </summary>
        System.Collections.IEnumerator maskUpCoroutine;
        System.Collections.IEnumerator maskDownCoroutine;

        public Globo_Fatigue riderFatigue;
        public Globo_Mask mask;
        public Globo_BikeSpeed speed;

        [SerializeField]
        private Globo_Fatigue fatigue;
        [SerializeField]
        private float maskAnimationTimeScale = 3f;
        TrackEntry pedalingAnimationTrack;

        [Header("Pedaling Animation properties")]
        public float impulse;
        public float animationSpeedDecreaseRate;
        public float maxAnimationSpeedGoal;
        public float animationSpeedThreshold;
        private float animationSpeedGoal;

        private void Start()
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
            spineAnimationState = skeletonAnimation.AnimationState;
            riderFatigue.ChangeFatigueStageEvent += ChangeAnimationByFatigue;
            Phone.OnPhotoTaken += StartMaskUpAnimation;
            EndGamePanel.OnOpenEndGamePanel += PauseRiderSpineAnimation;

            // Kept so PedalingAnimationSpeed can change this track's TimeScale without affecting
            // the mask track.
            pedalingAnimationTrack = spineAnimationState.SetAnimation(0, normalAnimation, true);
        }

        private void Update()
        {
            if(AppManager.Instance.state != AppManager.AppState.Gameplay) return;
            PedalingAnimationSpeed();
            // Decay is per second and floored at 0. At rate 2 and 60 fps it removes about 0.033
            // per frame, so a goal of 1 reaches 0 after half a second without pedaling.
            animationSpeedGoal = Mathf.Max(animationSpeedGoal - animationSpeedDecreaseRate * Time.deltaTime, 0);
        }

        private void PedalingAnimationSpeed()
        {
            // With threshold 1, a goal of 1.5 gives speed 1. The fatigue stage is inverted against
            // the number of enum names and divided by that number. If the stages cast to 0..3,
            // stage 0 gives 3/4 = 0.75 and stage 3 gives 0. That value goes to Utilities.Remap
            // with source 1..0 and target 1..0.1, then is multiplied by speed and 0.55. A goal of
            // 0 gives TimeScale 0, freezing the loop.
            float animationSpeed = Mathf.Min(animationSpeedGoal, animationSpeedThreshold);
            int fatigueStage = (int)fatigue.GetCurrentFatigueStage();
            fatigueStage = System.Enum.GetNames(typeof(Globo_RiderFatigueStage)).Length - 1 - fatigueStage;
            float fatigueMultiplier = (float)fatigueStage / System.Enum.GetNames(typeof(Globo_RiderFatigueStage)).Length;
            fatigueMultiplier = Utilities.Remap(fatigueMultiplier, 1, 0, 1f, 0.1f);
            pedalingAnimationTrack.TimeScale = animationSpeed * 0.55f * fatigueMultiplier;
        }

        public void AddAnimationImpulse()
        {
            // Each accepted pedal adds impulse up to the cap; with impulse 0.5 and max 2, the goal
            // stops rising after four quick presses.
            animationSpeedGoal = Mathf.Min(animationSpeedGoal + impulse, maxAnimationSpeedGoal);
        }

        public void StartMaskDownAnimation()
        {
            // Both coroutines are stopped first, so only one mask animation at a time polls track
            // 1 and writes maskState.
            if (maskDownCoroutine != null) StopCoroutine(maskDownCoroutine);
            if (maskUpCoroutine != null) StopCoroutine(maskUpCoroutine);
            StartCoroutine(maskDownCoroutine = MaskDownAnimation());
        }
        public void StartMaskUpAnimation()
        {
            if (maskDownCoroutine != null) StopCoroutine(maskDownCoroutine);
            if (maskUpCoroutine != null) StopCoroutine(maskUpCoroutine);
            StartCoroutine(maskUpCoroutine = MaskUpAnimation());
        }

        private IEnumerator MaskDownAnimation()
        {
            TrackEntry maskTrack = spineAnimationState.SetAnimation(1, maskDownAnimation, false);
            maskTrack.TimeScale = maskAnimationTimeScale;
            mask.maskState = Globo_Mask.MaskState.GoingDown;
            while (true)
            {
                // Completion is polled once per frame. The skin is then reset to "normal" and
                // slots are returned to setup pose so that skin's attachments show during the
                // breathing loop.
                if (maskTrack.IsComplete)
                {
                    spineAnimationState.SetAnimation(1, breathAnimation, true);
                    mask.maskState = Globo_Mask.MaskState.Down;
                    skeletonAnimation.Skeleton.SetSkin("normal");
                    skeletonAnimation.Skeleton.SetSlotsToSetupPose();
                    break;
                }
                yield return null;
            }
        }
        private IEnumerator MaskUpAnimation()
        {
            TrackEntry maskTrack = spineAnimationState.SetAnimation(1, maskUpAnimation, false);
            maskTrack.TimeScale = maskAnimationTimeScale;
            mask.maskState = Globo_Mask.MaskState.GoingUp;
            // Runs after maskState becomes GoingUp, because ChangeAnimationByFatigue ignores calls
            // only while the state is Down.
            riderFatigue.ChangeFatigueStage(riderFatigue.GetCurrentFatigueStage());
            while (true)
            {
                if (maskTrack.IsComplete)
                {
                    // Clearing track 1 leaves only the pedaling loop on track 0.
                    spineAnimationState.ClearTrack(1);
                    mask.maskState = Globo_Mask.MaskState.Up;
                    break;
                }
                yield return null;
            }
        }

        public void ChangeAnimationByFatigue()
        {
            // While the mask is down, the skin stays "normal" as MaskDownAnimation set it.
            if(mask.maskState == Globo_Mask.MaskState.Down) return;
            switch(riderFatigue.GetCurrentFatigueStage())
            {
                case Globo_RiderFatigueStage.Normal:
                    skeletonAnimation.Skeleton.SetSkin("normal");
                    break;

                case Globo_RiderFatigueStage.Tired:
                    skeletonAnimation.Skeleton.SetSkin("cansada");
                    break;
                
                case Globo_RiderFatigueStage.VeryTired:
                    skeletonAnimation.Skeleton.SetSkin("muy cansada");
                    break;

                case Globo_RiderFatigueStage.Exhausted:
                    skeletonAnimation.Skeleton.SetSkin("agotada");
                    break;

                // An unlisted stage returns before SetSlotsToSetupPose, leaving skin and slots
                // unchanged.
                default:
                    return;
            }

            skeletonAnimation.Skeleton.SetSlotsToSetupPose();
        }

        private void PauseRiderSpineAnimation()
        {
            // Sets the TimeScale of the whole AnimationState, so the pedaling and mask tracks both
            // stop.
            spineAnimationState.TimeScale = 0;
        }

        private void OnDestroy()
        {
            Phone.OnPhotoTaken -= StartMaskUpAnimation;
            EndGamePanel.OnOpenEndGamePanel -= PauseRiderSpineAnimation;
        }

    }
}
