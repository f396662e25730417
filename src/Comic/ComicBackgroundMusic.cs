/*
 * Plays a named sound as background music after a serialized delay and stops it through
 * AudioManager.StopSound. The second argument is 0 when the scene restarts, 0.2 when AppManager
 * goes back to the menu, and 0.7 when another component calls StopBackgroundMusic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Comic
{
    public class ComicBackgroundMusic : MonoBehaviour
    {
        [SerializeField] string soundName;
        [SerializeField] float musicStartDelay;

        // Use this for initialization
        void Start()
        {
            StartCoroutine(StartBackgroundMusic());

            AppManager.Instance.OnRestartScene += StopMusic;
            AppManager.Instance.OnBackToMenu += FadeOutMusic;
        }

        void StopMusic()
        {
            AudioManager.Instance.StopSound(soundName, 0f);
        }

        void FadeOutMusic()
        {
            AudioManager.Instance.StopSound(soundName, 0.2f);
        }

        /// <summary>
        /// Unsubscribing here stops AppManager's events from calling into this component after it
        /// is destroyed. Each handler added in Start is removed.
        /// </summary>
        void OnDestroy()
        {
            AppManager.Instance.OnRestartScene -= StopMusic;
            AppManager.Instance.OnBackToMenu -= FadeOutMusic;
        }

        IEnumerator StartBackgroundMusic()
        {
            yield return new WaitForSeconds(musicStartDelay);
            AudioManager.Instance.PlaySound(soundName, 0f);
        }

        public void StopBackgroundMusic()
        {
            AudioManager.Instance.StopSound(soundName, 0.7f);
        }
    }
}
