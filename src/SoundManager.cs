/*
 * Inspector-editable settings for one clip: name, type, maxVolume from 0 to 1, pitch from 0 to 3,
 * and an AudioSource hidden from the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    public string name;

    public AudioClip clip;

    public AudioType type;

    [Range(0f, 1f)]
    public float maxVolume = 1f;

    [Range(0f, 3f)]
    public float pitch = 1f;

    [HideInInspector]
    public AudioSource source;
}
