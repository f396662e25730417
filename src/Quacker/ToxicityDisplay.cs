/*
 * Shows a toxicity avatar picked by remapping the stat's value from its min..max range onto the
 * avatar list's indices and flooring the result. InitializeDisplay sets the sprite directly. When
 * the index differs, ChangeAvatar restarts a coroutine that spins the parent one full turn around
 * z over 0.4 s, swaps the sprite halfway through and plays a sound that depends on the direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Quacker
{
    public class ToxicityDisplay : MonoBehaviour
    {
        [Tooltip("ordered from less toxic to more toxic")] [SerializeField] private List<Sprite> avatars;

        [SerializeField] private SpriteRenderer spriteRenderer;

        /// <summary>
        /// Starts far from any real index and is overwritten by InitializeDisplay or by the first
        /// change.
        /// </summary>
        private int currentAvatar = 9999;

        public void ChangeAvatar(Stat stat)
        {
            int outAvatar = Mathf.FloorToInt(Utilities.Remap(stat.value, stat.min, stat.max, 0, avatars.Count - 1));
            if (currentAvatar != outAvatar)
            {
                // Stopping first cancels a spin still in progress. currentAvatar is updated only
                // after StartCoroutine, whose body runs to its first yield at once, so the
                // direction test still sees the previous index.
                StopAllCoroutines();
                StartCoroutine(SwapAvatarAnimated(outAvatar));
                currentAvatar = outAvatar;
            }
        }

        public void InitializeDisplay(Stat stat)
        {
            int initAvatar = Mathf.FloorToInt(Utilities.Remap(stat.value, stat.min, stat.max, 0, avatars.Count - 1));
            spriteRenderer.sprite = avatars[initAvatar];
            currentAvatar = initAvatar;
        }

        IEnumerator SwapAvatarAnimated(int spriteIndex)
        {
            float t = 0f;
            float animDuration = 0.4f;
            float direction = 1f;

            // A move to a higher (more toxic) index spins with direction -1 and plays fxtoxup; a
            // move to a lower index spins with +1 and plays fxtoxdown.
            if (spriteIndex > currentAvatar)
                 direction = -1f;


            if (Mathf.Sign(direction) > 0)
            {
                AudioManager.Instance.PlaySoundAdditive("fxtoxdown");
            }
            else
            {
                AudioManager.Instance.PlaySoundAdditive("fxtoxup");
            }

            while (t < animDuration / 2f)
            {
                // The first loop covers the first half of the time range, so the sprite swaps
                // about halfway through the turn.
                float angle = Utilities.Remap(t, 0f, animDuration, 0, 360f * direction);

                transform.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
                yield return null;
                t += Time.deltaTime;
            }

            spriteRenderer.sprite = avatars[spriteIndex];

            while (t < animDuration)
            {
                float angle = Utilities.Remap(t, 0f, animDuration, 0, 360f * direction);

                transform.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
                yield return null;
                t += Time.deltaTime;
            }
            // Snaps to a full turn at the end, which looks the same as no rotation.
            transform.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, 360f * direction));
        }
    }
}
