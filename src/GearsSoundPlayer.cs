using UnityEngine;

public class GearsSoundPlayer : MonoBehaviour
{
    public void PlayGearsSound() {
        AudioManager.Instance.PlaySoundAdditive("fxrodacap");
    }

    void Start()
    {
        AppManager.Instance.OnRestartScene += () => {
            AudioManager.Instance.StopSound("fxrodacap", 0f);
        };
        AppManager.Instance.OnBackToMenu += () => {
            AudioManager.Instance.StopSound("fxrodacap", 0f);
        };
    }
}
