using UnityEngine;
using UnityEngine.UI;

namespace Presentation
{
    /// <summary>
    /// Controler for the button on the Talk Minigame
    /// </summary>
    public class TalkButtonController : MonoBehaviour
    {
        //Speed multiplier for how fast the wheels rotate after pressing
        [SerializeField] private float wheelsRotationSpeedMultiplier = 1f;

        //Transform for both wheels
        [SerializeField] private Transform rightWheel;
        [SerializeField] private Transform leftWheel;

        //Animator and transform to act on the presentation minigame
        [SerializeField] private Animator talkMinigameAnimator;
        [SerializeField] private Transform buttonTransform;
        private Button buttonComponent;
        private Vector3 lastWorldPosition;

        private void Awake()
        {
            buttonComponent = buttonTransform.GetComponent<Button>();
        }

        private void Start()
        {
            lastWorldPosition = buttonTransform.position;
        }

        private void Update()
        {
            if (AppManager.Instance.state == AppManager.AppState.Gameplay)
            {
                //Rotate wheels on turning button
                float deltaPos = buttonTransform.position.y - lastWorldPosition.y;
                rightWheel.Rotate(0, 0, deltaPos * wheelsRotationSpeedMultiplier);
                leftWheel.Rotate(0, 0, -deltaPos * wheelsRotationSpeedMultiplier);

                lastWorldPosition = buttonTransform.position;

                if (!buttonComponent.IsInteractable()) return;

                // Check if the space key was pressed
                if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
                {
                    // Play the animation
                    buttonComponent.image.sprite = buttonComponent.spriteState.pressedSprite;
                }
                // Check if the space key was released
                if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Return))
                {
                    // Release the button state
                    buttonComponent.image.sprite = buttonComponent.spriteState.disabledSprite;
                    buttonComponent.onClick.Invoke();
                }

            }
        }

        /// <summary>
        /// Animation of button entering in screen
        /// </summary>
        public void EnterButton()
        {
            talkMinigameAnimator.SetTrigger("TalkButtonEnter");
        }

        /// <summary>
        /// Animation of button exiting screen
        /// </summary>
        public void ExitButton()
        {
            talkMinigameAnimator.SetTrigger("TalkButtonExit");
        }

        public void PlayStartTalkSound()
        {
            AudioManager.Instance.PlaySoundAdditive("fxtos");
        }
    }
}
