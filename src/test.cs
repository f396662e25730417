/*
 * Crossfades between two looping background tracks fetched from AudioManager, one for thinking and
 * one for talking. Start plays both with only the thinking track audible; the Swap methods stop
 * any running fade and start one toward the other track, and thinkingMode records which track is
 * the target. Each fade moves both volumes from wherever they are toward their targets over
 * crossfadeDuration seconds.
 */
using Spine;
using System.Collections;
using UnityEngine;

public class test : MonoBehaviour
{
    [SerializeField]
    private float crossfadeDuration = 1f;

    AudioSource thinkingMusicSource;
    AudioSource talkingMusicSource;

    float thinkingMusicMaxVolume;
    float talkingMusicMaxVolume;
    /// <summary>
    /// The mode whose track is fading in or fully audible; it changes as soon as a swap starts, not
    /// when the fade ends.
    /// </summary>
    bool thinkingMode = true;

    void Start()
    {
        thinkingMusicSource = AudioManager.Instance.PlaySound("mpresentacio1", 0);
        talkingMusicSource = AudioManager.Instance.PlaySound("mpresentacio2", 0);

        // If either source is missing, both max volumes stay 0 and the loop flags are not set.
        if (thinkingMusicSource == null || talkingMusicSource == null) return;
        thinkingMusicMaxVolume = AudioManager.Instance.GetSound("mpresentacio1").maxVolume;
        talkingMusicMaxVolume = AudioManager.Instance.GetSound("mpresentacio2").maxVolume;

        thinkingMusicSource.volume = thinkingMusicMaxVolume;
        talkingMusicSource.volume = 0f;

        thinkingMusicSource.loop = true;
        talkingMusicSource.loop = true;
    }

    void Update()
    {
        
    }

    public void SwapBackgroundMusic()
    {
        thinkingMode = !thinkingMode;
        if (thinkingMode)
        {
            // Stopping the other fade first keeps two coroutines from writing the same volumes
            // each frame.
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
        // Does nothing when already in thinking mode, unlike SwapBackgroundMusic, which always
        // toggles.
        if (thinkingMode) return;
        StopAllCoroutines();
        StartCoroutine(FadeIntoThinkingMusic());
        thinkingMode = true;
    }

    public void SwapToTalk()
    {
        if (!thinkingMode) return;
        StopAllCoroutines();
        StartCoroutine(FadeIntoTalkingMusic());
        thinkingMode = false;
    }

    private IEnumerator FadeIntoThinkingMusic()
    {
        // Starting from the current volumes makes an interrupted fade continue smoothly: with
        // crossfadeDuration 1 and the talking track at 0.3, it is at 0.15 after 0.5 s.
        var thinkingMusicVolumeAtAnimationStart = thinkingMusicSource != null ? thinkingMusicSource.volume : 0f;
        var talkingMusicVolueAtAnimationStart = talkingMusicSource != null ? talkingMusicSource.volume : 0f;

        for (float t = 0; t < crossfadeDuration; t += Time.deltaTime)
        {
            if (thinkingMusicSource != null) thinkingMusicSource.volume = Utilities.Remap(t, 0, crossfadeDuration, thinkingMusicVolumeAtAnimationStart, thinkingMusicMaxVolume);
            if (talkingMusicSource != null) talkingMusicSource.volume = Utilities.Remap(t, 0, crossfadeDuration, talkingMusicVolueAtAnimationStart, 0);
            yield return null;
        }

        // The loop ends at the last frame before t reaches crossfadeDuration, so the target
        // volumes are set here.
        if (thinkingMusicSource != null) thinkingMusicSource.volume = thinkingMusicMaxVolume;
        if (talkingMusicSource != null) talkingMusicSource.volume = 0f;
    }

    private IEnumerator FadeIntoTalkingMusic()
    {
        var thinkingMusicVolumeAtAnimationStart = thinkingMusicSource != null ? thinkingMusicSource.volume : 0f;
        var talkingMusicVolueAtAnimationStart = talkingMusicSource != null ? talkingMusicSource.volume : 0f;

        for (float t = 0; t < crossfadeDuration; t += Time.deltaTime)
        {
            if (thinkingMusicSource != null) thinkingMusicSource.volume = Utilities.Remap(t, 0, crossfadeDuration, thinkingMusicVolumeAtAnimationStart, 0);
            if (talkingMusicSource != null) talkingMusicSource.volume = Utilities.Remap(t, 0, crossfadeDuration, talkingMusicVolueAtAnimationStart, talkingMusicMaxVolume);
            yield return null;
        }

        if (thinkingMusicSource != null) thinkingMusicSource.volume = 0;
        if (talkingMusicSource != null) talkingMusicSource.volume = talkingMusicMaxVolume;
    }
}
