/*
 * Plays a named track in a loop from scene start and stops it when the end game panel opens or the
 * scene restarts. Returning to the menu fades it out over 0.2 seconds instead.
 */
using UnityEngine;

namespace BikeGame
{
    public class BackgroundMusicManager : MonoBehaviour
    {
        private AudioSource musicSource;
        [SerializeField] private string musicName;

        private void Start()
        {
            musicSource = AudioManager.Instance.PlaySound(musicName);
            // Looping is set on the AudioSource that PlaySound returns, so the track repeats until
            // a handler stops it.
            musicSource.loop = true;

            EndGamePanel.OnOpenEndGamePanel += StopMusic;
            AppManager.Instance.OnRestartScene += StopMusic;
            AppManager.Instance.OnBackToMenu += FadeOutMusic;
        }

        private void StopMusic()
        {
            AudioManager.Instance.StopSound(musicName);
        }

        private void FadeOutMusic()
        {
            AudioManager.Instance.StopSound(musicName, 0.2f);
        }

        private void OnDestroy()
        {
            EndGamePanel.OnOpenEndGamePanel -= StopMusic;
            AppManager.Instance.OnRestartScene -= StopMusic;
            AppManager.Instance.OnBackToMenu -= FadeOutMusic;
        }
    }
}
