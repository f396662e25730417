/*
 * Plays named sounds through one AudioSource per sound, with timed volume fades. One instance
 * survives scene loads, and Awake removes any later copy before it can add sources. Play and Stop
 * go through StartFade, which keeps at most one fade coroutine per sound name, so a new fade on a
 * name replaces the old one. The target volume is the sound's maxVolume times the saved music or
 * effects volume, or 0 when that kind of sound is muted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    // --- SINGLETON PATTERN
    private static AudioManager _instance;
    public static AudioManager Instance {
        get{return _instance;}
    }
    // ---

    [SerializeField] private List<Sound> sounds = new List<Sound>();
    public float defaultVolume = 0.5f;

    // Fundido en curso de cada sonido
    private Dictionary<string, Coroutine> fades = new Dictionary<string, Coroutine>();

    void Awake() {
        // Singleton Management
        if (_instance != null && _instance != this) {
            // A second copy removes its whole GameObject and returns before adding any
            // AudioSource.
            Destroy(this.gameObject);
            return;
        } else {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        // Cada sonido tiene su propio AudioSource
        foreach (Sound sound in sounds) {
            sound.source = gameObject.AddComponent<AudioSource>();
            sound.source.clip = sound.clip;
            sound.source.pitch = sound.pitch;
        }
    }

    public Sound GetSound(string name) {
        // List.Find returns the first sound with that name, or null if none matches.
        return sounds.Find(sound => sound.name == name);
    }

    // Como GetSound, avisando si el nombre no existe
    private Sound FindSound(string name) {
        Sound sound = GetSound(name);
        if (sound == null) Debug.LogWarning("Sound [" + name + "] not found.");
        return sound;
    }

    // Volumen segun el tipo de sonido y las opciones guardadas
    private float GetTargetVolume(Sound sound) {
        if (sound.type == AudioType.Music) {
            // For example, a maxVolume of 0.8 with a saved music volume of 0.5 gives 0.4; muted
            // music gives 0 whatever the saved volume is.
            return SaveState.GetMusicMuteState() ? 0f : sound.maxVolume * SaveState.GetMusicVolume();
        }
        return SaveState.GetSfxMuteState() ? 0f : sound.maxVolume * SaveState.GetSfxVolume();
    }

    public AudioSource PlaySound(string name, float fadeDuration = 0f) {
        Sound sound = FindSound(name);
        if (sound == null) return null;
        sound.source.Play();
        // The volume starts at 0 and rises to the target; with the default duration of 0 the fade
        // loop is skipped and the volume goes straight to the target.
        StartFade(sound, 0f, GetTargetVolume(sound), fadeDuration, false);
        return sound.source;
    }

    public void PlaySoundAdditive(string name) {
        Sound sound = FindSound(name);
        if (sound == null) return;
        sound.source.volume = GetTargetVolume(sound);
        sound.source.PlayOneShot(sound.clip);
    }

    public void StopSound(string name, float fadeDuration = 0f) {
        Sound sound = FindSound(name);
        if (sound == null) return;
        StartFade(sound, sound.source.volume, 0f, fadeDuration, true);
    }

    private void StartFade(Sound sound, float from, float to, float duration, bool stopAtEnd) {
        // Any fade already running for this name is stopped first, so an older fade-in cannot keep
        // raising the volume of a sound that is being stopped.
        if (fades.TryGetValue(sound.name, out Coroutine fade) && fade != null) StopCoroutine(fade);
        fades[sound.name] = StartCoroutine(Fade(sound.source, from, to, duration, stopAtEnd));
    }

    IEnumerator Fade(AudioSource source, float from, float to, float duration, bool stopAtEnd) {
        for (float t = 0f; t < duration; t += Time.deltaTime) {
            source.volume = Utilities.Remap(t, 0f, duration, from, to);
            yield return null;
        }
        // The loop exits before t reaches duration has been written, so the exact end volume is
        // set here.
        source.volume = to;
        if (stopAtEnd) source.Stop();
    }
}
