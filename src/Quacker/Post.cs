/*
 * Builds and animates one feed post on screen. SetPostData fills the author, body, photo and debug
 * texts from a PostData. It then calls RepositionElements to stack the photo, actions and
 * background under the body text, and derives defaultPosition from the resized background. In the
 * editor, Update reruns that layout every frame so it can be previewed. The PostIn and PostOut
 * coroutines slide the post into place or off the top, and hold isDuringInOutAnimation so that
 * IsInteractable and the drag code block input meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace Quacker
{
    [ExecuteInEditMode]
    public class Post : MonoBehaviour
    {
        [HideInInspector] public PostData postData;

        /// <summary>
        /// Target world size for the photo; only the x component drives the uniform scale, so the
        /// height follows the sprite's aspect ratio.
        /// </summary>
        public Vector2 photoDesiredSize = new Vector2(4.4f, 3f);

        // In-Out animation
        [Header("In-Out animation properties")]
        public float animationDuration = 3f;
        /// <summary>
        /// Shared by both animations: PostIn starts this far below defaultPosition and PostOut ends
        /// this far above it.
        /// </summary>
        public float animationDistance = 3f;

        /// <summary>
        /// Tints picked at random for the default or missing avatar; SetPostData indexes this list
        /// with Random.Range, so it must hold at least one color.
        /// </summary>
        [Space(10f)]
        [SerializeField] private List<Color> tintsForDefaultAvatar = new List<Color>();

        // References
        [Header("References")]
        [SerializeField] private Transform background;
        [SerializeField] private Transform authorElement;
        private TMP_Text nicknameText;
        private SpriteRenderer avatarImg;
        [SerializeField] private Transform photo;
        [SerializeField] private TMP_Text bodyText;
        [SerializeField] private TMP_Text popularityDebugText;
        [SerializeField] private TMP_Text integrityDebugText;
        [SerializeField] private TMP_Text toxicityDebugText;
        public Transform actions;

        [HideInInspector] public PostScrollInput scrollInputScript;
        [HideInInspector] public FakeNewsGameplayManager manager;

        // Behaviour variables
        [HideInInspector] public bool isReadyToLeave;
        /// <summary>
        /// Set by both PostIn and PostOut but cleared only by PostIn, so a leaving post stays
        /// blocked until it is destroyed.
        /// </summary>
        [HideInInspector] public bool isDuringInOutAnimation;
        [HideInInspector] public bool alreadyInteracted;

        // Layout properties
        [Header("Layout properties")]
        public float photoVerticalSpacing = 0;
        public float actionsVerticalSpacing;
        public float bottomVerticalSpacing;
        /// <summary>
        /// Resting world position computed by SetPostData; drags are measured from it and both
        /// animations move relative to it.
        /// </summary>
        public Vector3 defaultPosition;
        /// <summary>
        /// Private and not assigned in this class, so it keeps its default of 0.
        /// </summary>
        private float postAppearanceWaitTime;

        private void Awake()
        {
            // Relies on a fixed hierarchy: the avatar SpriteRenderer sits on the first child of
            // authorElement's child 0, and the nickname text on the first child of child 1.
            nicknameText = authorElement.GetChild(1).GetChild(0).GetComponent<TMP_Text>();
            avatarImg = authorElement.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
            // Needs an active object tagged GameController that carries FakeNewsGameplayManager;
            // because of ExecuteInEditMode this lookup also runs in the editor.
            manager = GameObject.FindWithTag("GameController").GetComponent<FakeNewsGameplayManager>();
            scrollInputScript = GetComponent<PostScrollInput>();
        }

        /// <summary>
        /// True only when the conditions panel is closed, no in/out animation runs and
        /// alreadyInteracted is false; PostButton checks this each frame before it handles clicks.
        /// </summary>
        public bool IsInteractable()
        {
            if (manager.conditionsButtonScript.isConditionsPanelOpen)
            {
                return false;
            }

            if (isDuringInOutAnimation)
            {
                return false;
            }

            if (alreadyInteracted)
            {
                return false;
            }
            return true;
        }

        private void Start()
        {
            // The event is static, so every live Post subscribes and a single action flags all of
            // them; OnDestroy removes the handler so the event stops reaching destroyed posts.
            ActionsController.OnActionPerformed += SetPostAsReadyToLeave;
        }

        private void Update()
        {
            // Editor-only relayout, so edits to text or spacing show without entering play mode;
            // in play mode the layout runs from SetPostData.
            if (!Application.isPlaying)
            {
                RepositionElements();
            }
        }

        public void RepositionElements()
        {
            SpriteRenderer photoCmp = photo.GetComponent<SpriteRenderer>();
            bool hasPhoto = photoCmp.sprite != null;

            //Move the photo 
            bodyText.ForceMeshUpdate();
            // ForceMeshUpdate just above refreshes renderedHeight for text set this frame. The
            // photo is placed below the body text's parent by the rendered height plus
            // photoVerticalSpacing, both scaled to world units by the text's lossy y scale.
            Vector2 photoPos = photo.position;
            Transform bodyTextParent = bodyText.transform.parent;
            float totalHeightOffset = Mathf.Max(bodyText.renderedHeight, 0);
            photoPos.y = bodyTextParent.position.y - (totalHeightOffset * bodyText.transform.lossyScale.y + photoVerticalSpacing * bodyText.transform.lossyScale.y);
            photo.position = photoPos;

            //Resize the photo
            if (hasPhoto)
            {
                // The scale comes from the width ratio and is applied to both axes, which keeps
                // the aspect ratio: a 2.2 x 1.5 sprite gets scale 2 and shows 4.4 wide by 3 tall.
                Vector2 scale = photoDesiredSize / (Vector2)photoCmp.sprite.bounds.size;
                scale.y = scale.x;
                photo.transform.localScale = scale;
            }
            else
            {
                // Zero scale hides the photo, and photoHeight below becomes 0, so the actions land
                // right at the photo's position.
                photo.transform.localScale = new Vector2(0, 0);
            }

            //Move the actions and the background
            float photoHeight = hasPhoto ? photoCmp.bounds.size.y : 0;
            Vector2 actionsPos = actions.position;
            // The actions go below the photo by its world bounds height plus
            // actionsVerticalSpacing, converted to world units by the post's lossy scale.
            actionsPos.y = photo.position.y - (photoHeight + actionsVerticalSpacing * transform.lossyScale.y);
            actions.position = actionsPos;

            // The distance from the background origin down to the actions, plus bottom padding, is
            // divided by the lossy scale to give the SpriteRenderer size in local units; both
            // background children get this same size.
            float postHeight = (Mathf.Abs(background.position.y - actionsPos.y) + bottomVerticalSpacing) / transform.lossyScale.y;
            Vector2 newSize = background.GetChild(0).GetComponent<SpriteRenderer>().size;
            newSize.y = postHeight;
            background.GetChild(0).GetComponent<SpriteRenderer>().size = newSize;
            background.GetChild(1).GetComponent<SpriteRenderer>().size = newSize;

            //Reposition the background
            Vector3 initPos = background.GetChild(0).localPosition;
            // Places each background child's origin half the new height below the background
            // origin; GetPostBounds reads child 0, so its bounds follow this layout.
            initPos.y = -postHeight / 2;
            background.GetChild(0).localPosition = initPos;
            background.GetChild(1).localPosition = initPos;
        }

        public void SetPostData(PostData postObject)
        {
            postData = postObject;
            nicknameText.text = LangResolver.Instance.RetrieveTextValue(postObject.userKey, nicknameText);
            // If the sprite equals the one already shown, it only gets a random tint; a different
            // sprite replaces it and keeps the current tint; a null avatar keeps the current
            // sprite and tints it.
            if (postObject.avatar != null)
            {
                if (postObject.avatar == avatarImg.sprite)
                {
                    avatarImg.color = tintsForDefaultAvatar[Random.Range(0, tintsForDefaultAvatar.Count)];
                }
                else
                {
                    avatarImg.sprite = postObject.avatar;
                }
            }
            else
            {
                avatarImg.color = tintsForDefaultAvatar[Random.Range(0, tintsForDefaultAvatar.Count)];
            }
            bodyText.text = LangResolver.Instance.RetrieveTextValue(postObject.bodyKey, bodyText);
            // A null image leaves the photo without a sprite, which RepositionElements then
            // collapses to zero scale.
            photo.GetComponent<SpriteRenderer>().sprite = postObject.image;
            popularityDebugText.text = "Popular: " + postObject.popularity;
            toxicityDebugText.text = "Toxic: " + postObject.toxicity;
            integrityDebugText.text = "Integral: " + postObject.isFakeNew;
            // The layout must run before defaultPosition is computed, because GetPostBounds reads
            // the background size that RepositionElements has just set.
            RepositionElements();
            // The parent's position raised by half the post's world height, capped at the top
            // screen limit. For example, a parent at y 0 and a post 6 tall give y 3, unless
            // topLimit is lower.
            defaultPosition = transform.parent.position;
            defaultPosition.y += GetPostBounds().extents.y;
            defaultPosition.y = Mathf.Min(defaultPosition.y, scrollInputScript.topLimit.position.y);

            // Records which post is on screen and when it appeared, for analytics.
            AnalyticsFakeNews.Instance.postId = postObject.bodyKey;
            AnalyticsFakeNews.Instance.postStartDateTime = Utilities.GetCurrentDateAndTime();
        }

        public Bounds GetPostBounds()
        {
            return background.GetChild(0).GetComponent<SpriteRenderer>().bounds;
        }

        public IEnumerator PostOut()
        {
            isDuringInOutAnimation = true;

            yield return new WaitForSeconds(postAppearanceWaitTime);

            float animationTime = 0f;
            // Eases from the current y at time 0 to animationDistance above defaultPosition at
            // animationDuration, keeping x and z from the position at start.
            AnimationCurve easeInOut = AnimationCurve.EaseInOut(0, transform.position.y, animationDuration, defaultPosition.y + animationDistance);
            Vector3 moveTo = transform.position;

            while (animationTime < animationDuration)
            {
                moveTo.y = easeInOut.Evaluate(animationTime);
                transform.position = moveTo;
                animationTime += Time.deltaTime;
                yield return null;
            }

            // The object is destroyed with isDuringInOutAnimation still set, so no input reaches a
            // leaving post.
            Destroy(gameObject);
        }

        public IEnumerator PostIn()
        {
            isDuringInOutAnimation = true;

            yield return new WaitForSeconds(postAppearanceWaitTime);

            float animationTime = 0f;
            // This offset curve runs from 0 to animationDistance and is added to a start point
            // animationDistance below defaultPosition, so the post rises to its resting height.
            AnimationCurve easeInOut = AnimationCurve.EaseInOut(0, 0, animationDuration, animationDistance);
            Vector3 startPos = defaultPosition;
            startPos.y -= animationDistance;
            transform.position = startPos;
            float newYPosition = 0f;

            // The quack plays once, when elapsed time passes 80% of the duration: after 2.4 s with
            // the default 3 s.
            float quackSoundPlayAtAnimationPercentage = 80f;
            bool quackSoundPlayed = false;

            while (animationTime < animationDuration)
            {
                if (!quackSoundPlayed && Utilities.Remap(animationTime, 0f, animationDuration, 0, 100) > quackSoundPlayAtAnimationPercentage)
                {
                    AudioManager.Instance.PlaySoundAdditive("fxquack");
                    quackSoundPlayed = true;
                }

                newYPosition = startPos.y + easeInOut.Evaluate(animationTime);
                transform.position = new Vector3(transform.position.x, newYPosition, transform.position.z);
                animationTime += Time.deltaTime;
                yield return null;
            }

            // Clearing the flag lets IsInteractable and the drag code accept input again.
            isDuringInOutAnimation = false;
        }

        /// <summary>
        /// The action type is ignored; any performed action marks the post as allowed to leave.
        /// </summary>
        private void SetPostAsReadyToLeave(PostButton.ActionButtonType type)
        {
            isReadyToLeave = true;
        }

        private void OnDestroy()
        {
            ActionsController.OnActionPerformed -= SetPostAsReadyToLeave;
        }
    }
}
