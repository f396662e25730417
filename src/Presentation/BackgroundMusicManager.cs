/*
 * Keeps two looping music tracks playing together and crossfades between them so that only one is
 * audible at a time. thinkingMode records which track is meant to be heard; the swap methods stop
 * any fade in progress and start a fade toward the other track. Each fade starts from the volumes
 * the tracks have at that moment, so reversing mid-fade continues from the partial levels instead
 * of jumping. Scene-level events stop or fade out both tracks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Presentation
{
    public class BackgroundMusicManager : MonoBehaviour
    {
        [SerializeField] private float crossfadeDuration = 1f;

        /// <summary>
        /// True matches Start, which leaves the first track at its maximum volume and the second
        /// silent.
        /// </summary>
        private bool thinkingMode = true;
        private AudioSource thinkingMusicSource;
        private AudioSource talkingMusicSource;
        private float thinkingMusicMaxVolume;
        private float talkingMusicMaxVolume;

        private void Start()
        {
            thinkingMusicSource = AudioManager.Instance.PlaySound("mpresentacio1", 0f);
            talkingMusicSource = AudioManager.Instance.PlaySound("mpresentacio2", 0f);

            // If either track fails to start, setup ends here: no volumes, loop flags or event
            // handlers are set, and both max volumes stay 0.
            if (thinkingMusicSource == null || talkingMusicSource == null) return;

            // Fades aim at these per-sound maximums rather than at 1.
            thinkingMusicMaxVolume = AudioManager.Instance.GetSound("mpresentacio1").maxVolume;
            talkingMusicMaxVolume = AudioManager.Instance.GetSound("mpresentacio2").maxVolume;


            thinkingMusicSource.volume = thinkingMusicMaxVolume;
            talkingMusicSource.volume = 0f;

            thinkingMusicSource.loop = true;
            talkingMusicSource.loop = true;
            
            EndGamePanel.OnOpenEndGamePanel += StopMusic;
            AppManager.Instance.OnRestartScene += StopMusic;
            // Returning to the menu passes 0.2 to StopSound instead of 0, unlike the other two
            // events.
            AppManager.Instance.OnBackToMenu += FadeOutMusic;
        }

        private void StopMusic()
        {
            AudioManager.Instance.StopSound("mpresentacio1", 0f);
            AudioManager.Instance.StopSound("mpresentacio2", 0f);
        }

        private void FadeOutMusic()
        {
            AudioManager.Instance.StopSound("mpresentacio1", 0.2f);
            AudioManager.Instance.StopSound("mpresentacio2", 0.2f);
        }

        private void OnDestroy()
        {
            EndGamePanel.OnOpenEndGamePanel -= StopMusic;
            AppManager.Instance.OnRestartScene -= StopMusic;
            AppManager.Instance.OnBackToMenu -= FadeOutMusic;
        }

        public void SwapBackgroundMusic()
        {
            thinkingMode = ! thinkingMode;

            if (thinkingMode)
            {
                // Stopping the running fade first keeps two fades from writing the volumes in the
                // same frame.
                StopAllCoroutines();
                StartCoroutine(FadeIntoThinkingMusic());
            }
            else
            {
                StopAllCoroutines();
                StartCoroutine(FadeIntoTalkingMusic());
            }
        }

        public void SwapToThink()
        {
            // Does nothing when already in thinking mode, so repeated calls do not restart the
            // fade.
            if (!thinkingMode)
            {
                StopAllCoroutines();
                StartCoroutine(FadeIntoThinkingMusic());
                thinkingMode = true;
            }
        }

        public void SwapToTalk()
        {
            if (thinkingMode)
            {
                StopAllCoroutines();
                StartCoroutine(FadeIntoTalkingMusic());
                thinkingMode = false;
            }
        }

        private IEnumerator FadeIntoThinkingMusic()
        {
            // Starting volumes are captured so an interrupted fade continues from where the
            // previous one stopped rather than from the extremes.
            float thinkingMusicVolumeAtAnimationStart = thinkingMusicSource != null ? thinkingMusicSource.volume : 0f;
            float talkingMusicVolueAtAnimationStart = talkingMusicSource != null ? talkingMusicSource.volume : 0f;

            // t advances by frame time, so the fade lasts about crossfadeDuration seconds; with a
            // duration of 0 or less the loop is skipped and the volumes snap to their targets.
            for (float t = 0f; t < crossfadeDuration; t += Time.deltaTime)
            {
                if (thinkingMusicSource != null)
                    thinkingMusicSource.volume = Utilities.Remap(t, 0f, crossfadeDuration, thinkingMusicVolumeAtAnimationStart, thinkingMusicMaxVolume);
                
                if (talkingMusicSource != null)
                    talkingMusicSource.volume = Utilities.Remap(t, 0f, crossfadeDuration, talkingMusicVolueAtAnimationStart, 0f);
                yield return null;
            }

            // The loop ends with t still below the duration, so the exact final volumes are set
            // here.
            if (thinkingMusicSource != null)
                thinkingMusicSource.volume = thinkingMusicMaxVolume;
            if (talkingMusicSource != null)
                talkingMusicSource.volume = 0f;
        }

        /// <summary>
        /// Mirror of the thinking fade: the first track goes to 0 and the second to its maximum.
        /// </summary>
        private IEnumerator FadeIntoTalkingMusic()
        {
            float thinkingMusicVolumeAtAnimationStart = thinkingMusicSource != null ? thinkingMusicSource.volume : 0f;
            float talkingMusicVolueAtAnimationStart = talkingMusicSource != null ? talkingMusicSource.volume : 0f;

            for (float t = 0f; t < crossfadeDuration; t += Time.deltaTime)
            {
                if (thinkingMusicSource != null)
                    thinkingMusicSource.volume = Utilities.Remap(t, 0f, crossfadeDuration, thinkingMusicVolumeAtAnimationStart, 0f);

                if (talkingMusicSource != null)
                    talkingMusicSource.volume = Utilities.Remap(t, 0f, crossfadeDuration, talkingMusicVolueAtAnimationStart, talkingMusicMaxVolume);
                yield return null;
            }

            if (thinkingMusicSource != null)
                thinkingMusicSource.volume = 0f;
            
            if (talkingMusicSource != null)
                talkingMusicSource.volume = talkingMusicMaxVolume;
        }
    }
}
