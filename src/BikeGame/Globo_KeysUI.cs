/*
 * Drives the on-screen key prompts for pedaling and the mask. Awake wraps the first two children
 * as the left key (Z/A/Left arrow) and the right key (X/D/Right arrow), plus an optional spacebar,
 * and each remembers its starting local position. While the round is Started, any held key is
 * drawn shifted down by keyVerticalChange. Globo_Pedals starts WrongKeyPressed to tint a key red,
 * and the phone's photo event blocks the spacebar. The prompts are hidden in Start, shown by the
 * manager's started event, and hidden again when the goal is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BikeGame
{
    public class Globo_KeysUI : MonoBehaviour
    {
        public float keyVerticalChange = 10;

        private Transform leftKeyTransform;
        private Transform rightKeyTransform;
        [SerializeField]
        private Transform spacebarTransform;

        [SerializeField]
        private Sprite xGrey;
        [SerializeField]
        private Sprite zGrey;

        [SerializeField]
        private Sprite xRed;
        [SerializeField]
        private Sprite zRed;

        [SerializeField]
        private Sprite defaultSpacebar;
        [SerializeField]
        private Sprite redSpacebar;

        [SerializeField]
        private Globo_GameplayManager gameManager;

        [SerializeField] [Range(0f, 1f)]
        private float minAlphaValue;
        [SerializeField] [Range(0f, 1f)]
        private float maxAlphaValue;

        public Globo_Key leftKey;
        public Globo_Key rightKey;
        public Globo_Key spacebarKey;

        /// <summary>
        /// Set by BlockSpacebarKey and never cleared here; from then on Update stops animating the
        /// spacebar.
        /// </summary>
        private bool spacebarBlocked = false;

        /// <summary>
        /// Per-key record built in Awake. defaultPosition is the rest position that the pressed
        /// offset is measured from, and WrongKeyPressed swaps between the two sprites.
        /// </summary>
        public class Globo_Key
        {
            public Transform transform;
            public Vector2 defaultPosition;
            public bool isActive;
            public State keyState;
            public float activationTimeCalculated;
            public float currentActivationTime;
            public Sprite normalSprite;
            public Sprite redSprite;

            public Globo_Key(Transform _transform, bool _startsActive, State _keyState, Sprite _normalSprite, Sprite _redSprite, Vector2 _defaultPosition)
            {
                transform = _transform;
                isActive = _startsActive;
                keyState = _keyState;
                normalSprite = _normalSprite;
                redSprite = _redSprite;
                defaultPosition = _defaultPosition;
            }

            public enum State
            {
                Active,
                Fading,
                Inactive
            }
        }

        private void Awake()
        {
            // Relies on child order: child 0 must be the left key and child 1 the right key, or
            // presses animate the wrong prompt.
            leftKeyTransform = transform.GetChild(0);
            rightKeyTransform = transform.GetChild(1);

            leftKey = new Globo_Key(leftKeyTransform, false, Globo_Key.State.Inactive, zGrey, zRed, leftKeyTransform.localPosition);
            rightKey = new Globo_Key(rightKeyTransform, true, Globo_Key.State.Active, xGrey, xRed, rightKeyTransform.localPosition);

            // The spacebar is optional, and spacebarKey stays null without it. Update and
            // BlockSpacebarKey check spacebarTransform before touching it.
            if(spacebarTransform != null)
                spacebarKey = new Globo_Key(spacebarTransform, true, Globo_Key.State.Active, defaultSpacebar, redSpacebar, spacebarTransform.localPosition);
        }

        private void Start()
        {
            // Subscribed in Start and removed in OnDestroy. The events are static, so without the
            // removal they would keep calling into this object after it is destroyed.
            Globo_GameplayManager.OnGameStateStarted += ShowKeysUI;
            Globo_GameplayManager.OnGoalReached += HideKeysUI;
            Phone.OnPhotoTaken += BlockSpacebarKey;

            // Hides every direct child at launch, so the prompts stay invisible until
            // OnGameStateStarted fires.
            HideKeysUI();
        }

        private void Update()
        {
            if(AppManager.Instance.state != AppManager.AppState.Gameplay) return;
            if (gameManager.gameState != Globo_GameplayManager.GameState.Started) return;

            // Uses GetKey, not GetKeyDown, so a key stays lowered for as long as it is held. With
            // keyVerticalChange 10, a key resting at y 50 sits at y 40 while pressed.
            PressedKeyAnimation(Input.GetKey(KeyCode.Z) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow), leftKey);
            PressedKeyAnimation(Input.GetKey(KeyCode.X) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow), rightKey);
            if(spacebarTransform != null && !spacebarBlocked)
                PressedKeyAnimation(Input.GetKey(KeyCode.Space), spacebarKey);
        }

        /// <summary>
        /// Checks neither spacebarTransform nor spacebarKey, so it must only be called when a
        /// spacebar was assigned.
        /// </summary>
        public void SetSpacebarSprite(bool spacebarPressed)
        {
            if (spacebarPressed == true)
            {
                spacebarTransform.GetComponent<Image>().sprite = redSpacebar;
                spacebarTransform.localPosition = spacebarKey.defaultPosition - new Vector2(0, keyVerticalChange);
            }
            else
            {
                spacebarTransform.GetComponent<Image>().sprite = defaultSpacebar;
                spacebarTransform.localPosition = spacebarKey.defaultPosition;
            }
        }

        private void PressedKeyAnimation(bool keyDown, Globo_Key key)
        {
            if(keyDown == true)
                key.transform.localPosition = key.defaultPosition - new Vector2(0, keyVerticalChange);
            else
                key.transform.localPosition = key.defaultPosition;
        }

        public void BlockSpacebarKey()
        {
            if(spacebarTransform == null) return;
            spacebarBlocked = true;
            // Activates the spacebar's first child and sets its image alpha to 0.3, keeping the
            // colour's RGB.
            spacebarKey.transform.GetChild(0).gameObject.SetActive(true);
            Color newColor = spacebarKey.transform.GetComponent<Image>().color;
            newColor.a = 0.3f;
            spacebarKey.transform.GetComponent<Image>().color = newColor;
        }

        /// <summary>
        /// The red sprite stays until every key for that side is released, polling once per frame.
        /// Because Globo_Pedals starts it on the GetKeyDown frame, the loop normally waits at least
        /// one frame.
        /// </summary>
        public IEnumerator WrongKeyPressed(Globo_Key key, bool isLeftKey)
        {
            key.transform.GetComponent<Image>().sprite = key.redSprite;

            if(isLeftKey == true)
            {
                while(Input.GetKey(KeyCode.Z) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
                {
                    yield return null;
                }
            }
            else
            {
                while(Input.GetKey(KeyCode.X) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
                {
                    yield return null;
                }
            }

            key.transform.GetComponent<Image>().sprite = key.normalSprite;
        }

        private void ShowKeysUI()
        {
            foreach(Transform child in transform)
            {
                child.gameObject.SetActive(true);
            }
        }
        private void HideKeysUI()
        {
            foreach(Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            Globo_GameplayManager.OnGameStateStarted -= ShowKeysUI;
            Globo_GameplayManager.OnGoalReached -= HideKeysUI;
            Phone.OnPhotoTaken -= BlockSpacebarKey;
        }
    }
}
