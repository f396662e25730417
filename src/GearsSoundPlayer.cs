/*
 * Plays the "fxrodacap" gear sound on request, and stops it immediately when AppManager raises
 * OnRestartScene or OnBackToMenu.
 */
using UnityEngine;

public class GearsSoundPlayer : MonoBehaviour
{
    public void PlayGearsSound() {
        AudioManager.Instance.PlaySoundAdditive("fxrodacap");
    }

    void Start()
    {
        AppManager.Instance.OnRestartScene += StopGearsSound;
        AppManager.Instance.OnBackToMenu += StopGearsSound;
    }

    void StopGearsSound() {
        AudioManager.Instance.StopSound("fxrodacap", 0f);
    }

    void OnDestroy() {
        // Removes both handlers so the persistent AppManager does not call into a destroyed
        // object.
        AppManager.Instance.OnRestartScene -= StopGearsSound;
        AppManager.Instance.OnBackToMenu -= StopGearsSound;
    }
}
