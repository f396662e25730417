/*
 * Provides one wall piece beside a floor's hole. Awake caches its image, starting colour, rect
 * transform, collider and the parent ObstacleFloor. Every collision is forwarded to that floor,
 * which decides whether the ball was involved. HitFeedback turns the wall red for 0.7 s, and its
 * width is applied as x scale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Presentation
{
    public class ObstacleWall : MonoBehaviour
    {
        private Image image;
        private Color startingColor;
        private ObstacleFloor fromFloor;
        private RectTransform rectTrans;
        private BoxCollider2D boxCollider;

        private void Awake()
        {
            image = GetComponent<Image>();
            startingColor = image.color;
            // Requires the direct parent to hold the ObstacleFloor; otherwise fromFloor is null
            // and collisions cannot be forwarded.
            fromFloor = transform.parent.GetComponent<ObstacleFloor>();
            rectTrans = GetComponent<RectTransform>();
            boxCollider = GetComponent<BoxCollider2D>();
        }

        // Calls ball test
        // Only test on the left and right obstacles
        private void OnCollisionEnter2D(Collision2D collision)
        {
            fromFloor.FloorHit(collision);
        }

        public void HitFeedback()
        {
            StartCoroutine(MarkRed());
        }

        /// <summary>
        /// Overlapping hits each start their own coroutine; every one restores the colour captured
        /// in Awake, not the colour at call time.
        /// </summary>
        private IEnumerator MarkRed()
        {
            image.color = Color.red;
            yield return new WaitForSeconds(0.7f);
            image.color = startingColor;
        }

        public void SetWidthAsLeft(float width)
        {
            // Fetched lazily because the resize can run before Awake, for example from OnValidate
            // in the editor.
            if(rectTrans == null)
            {
                rectTrans = GetComponent<RectTransform>();
            }
            // The width is applied as x scale, not as rect size; both side methods do the same
            // thing.
            rectTrans.localScale = new Vector3(
                width,
                rectTrans.localScale.y,
                rectTrans.localScale.z
            );
        }

        public void SetWidthAsRight(float width)
        {
            if (rectTrans == null)
            {
                rectTrans = GetComponent<RectTransform>();
            }
            rectTrans.localScale = new Vector3(
                width,
                rectTrans.localScale.y,
                rectTrans.localScale.z
            );
        }
    }
}
