/*
 * Drives one speech balloon in the dialog UI. SetupBalloon writes the text, grows the height to
 * fit the line count, mirrors the tail for right-side speakers and takes its sprites from a
 * BalloonTypes asset. StartAppearanceAnimation fades the balloon in with a small pop.
 * SendBalloonUpward slides the balloon up by the height of the next balloon plus a fixed gap, and
 * FastForwardTransition jumps every running animation to its end state. The code expects a fixed
 * child layout: child 0 holds the text, and child 1 holds the tail image (index 0) and the
 * connection mask (index 1).
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;

namespace Dialog
{
    public class Balloon : MonoBehaviour
    {
        /// <summary>
        /// Height added per rendered text line; the balloon never shrinks below the height set in
        /// its RectTransform.
        /// </summary>
        [SerializeField]
        private float extraSizePerLine;
        /// <summary>
        /// Target y of the latest upward slide, set by UpwardAnimation and read by
        /// FastForwardTransition to snap the balloon into place.
        /// </summary>
        private float yGoalPosition;

        [HideInInspector]
        public bool isLeftSide;
        private Balloon previousBalloon;
        private Balloon followingBalloon;

        private Sprite balloonTail;
        private Sprite balloonConnection;

        // Balloon image
        [SerializeField]
        private BalloonTypes bTypes;

        private RectTransform trans;

        private Image balloonImage;
        private TMP_Text tmpComponent;

        // Animation variables
        public float upwardLinearAnimSpeed;
        public float upwardAccAnimSpeed;
        /// <summary>
        /// Picks the slide mode: true moves at upwardLinearAnimSpeed units per second, false eases
        /// in using upwardAccAnimSpeed.
        /// </summary>
        public bool upwardLinearAnimation;

        void Awake()
        {
            trans = GetComponent<RectTransform>();
            if (trans == null)
            {
                Debug.LogWarning("The Balloon object doesn't have a RectTransform component");
            }
            balloonImage = GetComponent<Image>();
            tmpComponent = trans.GetChild(0).GetComponent<TMP_Text>();
        }

        public void SetupBalloon(string _text, bool _isLeftSide, string balloonType)
        {
            RectTransform tailTrans = trans.GetChild(1).GetComponent<RectTransform>();
            RectTransform tailImageTrans = trans.GetChild(1).GetChild(0).GetComponent<RectTransform>();
            RectTransform maskTrans = trans.GetChild(1).GetChild(1).GetComponent<RectTransform>();

            tmpComponent.text = _text;
            // Forces the text mesh to rebuild now, so textInfo.lineCount counts the new text
            // before the height is set. For example, 3 lines at 40 per line give max(current
            // height, 120).
            tmpComponent.ForceMeshUpdate();

            // Cambiar el tamaño y posición de los sprites del globo en función del tamaño del texto

            trans.sizeDelta = new Vector2(trans.sizeDelta.x, Mathf.Max(trans.sizeDelta.y, extraSizePerLine * tmpComponent.textInfo.lineCount));

            isLeftSide = _isLeftSide;

            // Pivot (0,0) makes the balloon grow from its bottom-left corner. The right side uses
            // pivot (1,0), anchors the tail bottom-right, and negates the x position and x scale
            // of the tail image and the mask to mirror them.
            if (_isLeftSide)
            {
                trans.pivot = new Vector2(0, 0);
            }
            else
            {
                trans.pivot = new Vector2(1, 0);

                tailTrans.pivot = new Vector2(1, 0);
                tailTrans.anchorMin = new Vector2(1, 0);
                tailTrans.anchorMax = new Vector2(1, 0);

                tailImageTrans.anchorMin = new Vector2(1, 0);
                tailImageTrans.anchorMax = new Vector2(1, 0);
                tailImageTrans.localPosition = Vector3.Scale(tailImageTrans.localPosition, new Vector3(-1, 1, 1));
                tailImageTrans.localScale = Vector3.Scale(tailImageTrans.localScale, new Vector3(-1, 1, 1));

                maskTrans.anchorMin = new Vector2(1, 0);
                maskTrans.anchorMax = new Vector2(1, 0);
                maskTrans.localPosition = Vector3.Scale(maskTrans.localPosition, new Vector3(-1, 1, 1));
                maskTrans.localScale = Vector3.Scale(maskTrans.localScale, new Vector3(-1, 1, 1));
            }


            // The array follows BalloonTypes' order: 0 is the body, 1 the tail, 2 the connection
            // sprite.
            Sprite[] spritesToUse = bTypes.GetSpritesToUse(balloonType);
            balloonImage.sprite = spritesToUse[0];
            tailImageTrans.GetComponent<Image>().sprite = spritesToUse[1];
            maskTrans.GetComponent<Image>().sprite = spritesToUse[2];
        }

        public void StartAppearanceAnimation()
        {
            StartCoroutine(AppearanceAnimation());
        }

        IEnumerator AppearanceAnimation()
        {
            // Over 0.2 s the alpha of the body and tail rises from 0 to 1. The scale is remapped
            // from 0.9 to 1.1 during the first half, then from 1.1 back to 1.
            float appearanceTime = 0.2f;
            float t = 0;
            Image balloonImage = GetComponent<Image>();
            Image tailImage = trans.GetChild(1).GetChild(0).GetComponent<Image>();

            while (t < appearanceTime)
            {
                t += Time.deltaTime;
                // The clamp makes the last frame land exactly on full alpha and scale 1, which
                // also ends the loop.
                t = Mathf.Min(t, appearanceTime);

                balloonImage.color = new Color(balloonImage.color.r, balloonImage.color.g, balloonImage.color.b, t / appearanceTime);
                tailImage.color = new Color(tailImage.color.r, tailImage.color.g, tailImage.color.b, t / appearanceTime);

                if (t < appearanceTime / 2f)
                {
                    float factor = Utilities.Remap(t, 0, appearanceTime / 2f, 0.9f, 1.1f);
                    trans.localScale = new Vector3(factor, factor, factor);
                }
                else
                {
                    float factor = Utilities.Remap(t, appearanceTime / 2f, appearanceTime, 1.1f, 1f);
                    trans.localScale = new Vector3(factor, factor, factor);
                }

                yield return null;

            }
        }

        public void SendBalloonUpward(float nextBalloonHeight)
        {
            StartCoroutine(UpwardAnimation(nextBalloonHeight));
        }

        IEnumerator UpwardAnimation(float nextBalloonHeight)
        {
            float yCurrent = trans.localPosition.y;
            // The gap of 16.4 separates stacked balloons. For example, y = 0 and a next height of
            // 120 give a goal of 136.4.
            yGoalPosition = yCurrent + nextBalloonHeight + 16.4f;

            Vector3 localPos;

            // Lineal
            if (upwardLinearAnimation)
            {
                while (yCurrent < yGoalPosition)
                {
                    yCurrent += upwardLinearAnimSpeed * Time.deltaTime;
                    yCurrent = Mathf.Min(yCurrent, yGoalPosition);

                    localPos = trans.localPosition;
                    localPos.y = yCurrent;
                    trans.localPosition = localPos;
                    yield return null;
                }
            }
            // Acelerado
            else
            {
                while (yCurrent < yGoalPosition)
                {
                    // The extra 20 keeps the step from shrinking to zero near the goal, so the
                    // loop finishes. With goal 100, y 90, speed 5 and dt 0.02 the step is 30 * 0.1
                    // = 3, and Mathf.Min stops any overshoot.
                    yCurrent += (yGoalPosition + 20 - yCurrent) * upwardAccAnimSpeed * Time.deltaTime;
                    yCurrent = Mathf.Min(yCurrent, yGoalPosition);

                    localPos = trans.localPosition;
                    localPos.y = yCurrent;
                    trans.localPosition = localPos;
                    yield return null;
                }
            }

            // The connection piece appears only once the balloon has arrived and a following
            // balloon is linked.
            if (followingBalloon != null)
            {
                trans.GetChild(1).GetChild(1).gameObject.SetActive(true);
            }
        }

        public void HideTail()
        {
            trans.GetChild(1).GetChild(0).gameObject.SetActive(false);
        }

        public void ConnectWithFollowing(Balloon balloon)
        {
            followingBalloon = balloon;
        }

        /// <summary>
        /// Stops the appearance and upward coroutines, then applies what they would have finished
        /// with: the connection (if the balloon was still below its goal), the goal y, full alpha
        /// and scale 1.
        /// </summary>
        public void FastForwardTransition()
        {
            StopAllCoroutines();
            if (followingBalloon != null && trans.localPosition.y < yGoalPosition)
            {
                trans.GetChild(1).GetChild(1).gameObject.SetActive(true);
            }
            trans.localPosition = new Vector3(trans.localPosition.x, yGoalPosition, trans.localPosition.z);
            Image img = GetComponent<Image>();
            img.color = new Color(img.color.r, img.color.g, img.color.b, 1f);
            Image tailImage = trans.GetChild(1).GetChild(0).GetComponent<Image>();
            tailImage.color = new Color(tailImage.color.r, tailImage.color.g, tailImage.color.b, 1f);
            trans.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// Returns the height SetupBalloon computed. The upward slide of the balloons above uses
        /// it.
        /// </summary>
        public float GetHeight()
        {
            return trans.sizeDelta.y;
        }
    }
}
