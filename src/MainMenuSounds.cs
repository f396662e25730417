/*
 * Button feedback sounds: hover plays "fxpass" through PlaySound with 0 as its second argument,
 * and click plays "fxpop" additively.
 */
using UnityEngine;

public class MainMenuSounds : MonoBehaviour
{
    public void PlayHoverButtonSound() {
        AudioManager.Instance.PlaySound("fxpass", 0f);
    }

    public void PlayClickButtonSound() {
        AudioManager.Instance.PlaySoundAdditive("fxpop");
    }
}
