/*
 * Exposes one method that plays the "fxfake" sound additively through AudioManager.
 */
using UnityEngine;

public class FakeStampSoundEffect : MonoBehaviour
{
    public void TriggerStampSound() {
        AudioManager.Instance.PlaySoundAdditive("fxfake");
    }
}
