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

            AppManager.Instance.OnRestartScene += () =>
            {
                AudioManager.Instance.StopSound(soundName, 0f);
            };

            AppManager.Instance.OnBackToMenu += () =>
            {
                AudioManager.Instance.StopSound(soundName, 0.2f);
            };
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
