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
            musicSource.loop = true;

            EndGamePanel.OnOpenEndGamePanel += delegate {
                AudioManager.Instance.StopSound(musicName);
            };
            AppManager.Instance.OnRestartScene += delegate {
                AudioManager.Instance.StopSound(musicName);
            };
            AppManager.Instance.OnBackToMenu += delegate {
                AudioManager.Instance.StopSound(musicName, 0.2f);
            };
        }
    }
}
