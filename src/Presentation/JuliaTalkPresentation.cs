/*
 * Switches between a still thinking image and a looping Spine talking animation. The ball reaching
 * the starting line shows the skeleton, and either the goal line or the end-game panel hides it
 * again and restores the image. The two public triggers replace the looping clip on track 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

namespace Presentation
{
    public class JuliaTalkPresentation : MonoBehaviour
    {
        [SerializeField] private Image juliaThinkingImg;
        [SerializeField] private SkeletonGraphic skeletonGraphic;
        [SerializeField] private Transform meter2;
        Animator anim;


        private void Awake()
        {
            anim = GetComponent<Animator>();
            // All three events are static, so the handlers are attached here and removed in
            // OnDestroy.
            PresentationBallController.OnBallReachedStartingLine += StartJuliaTalkAnimation;
            GoalLine.OnBallReachedGoalLine += StopJuliaTalkAnimation;
            EndGamePanel.OnOpenEndGamePanel += StopJuliaTalkAnimation;
        }


        private void StartJuliaTalkAnimation()
        {
            this.juliaThinkingImg.enabled = false;
            skeletonGraphic.gameObject.SetActive(true);
            // Plays on track 0 with looping on, replacing whatever played there.
            skeletonGraphic.AnimationState.SetAnimation(0, "animada", true);
        }

        private void StopJuliaTalkAnimation()
        {
            skeletonGraphic.gameObject.SetActive(false);
            this.juliaThinkingImg.enabled = true;
        }

        public void TriggerConfidentTalking()
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "animada", true);
        }

        public void TriggerWorriedTalking()
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "preocupada", true);
        }

        private void TriggerJuliaDownAnimation()
        {
            this.anim.SetTrigger("JuliaDown");
        }

        private void OnDestroy()
        {
            PresentationBallController.OnBallReachedStartingLine -= StartJuliaTalkAnimation;
            GoalLine.OnBallReachedGoalLine -= StopJuliaTalkAnimation;
            EndGamePanel.OnOpenEndGamePanel -= StopJuliaTalkAnimation;
        }
    }
}
