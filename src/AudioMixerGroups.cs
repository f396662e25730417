/// <summary>
/// Four mixer group identifiers in order: Master, Music, Effects and UI.
/// </summary>
public enum AudioMixerGroups { Master, Music, Effects, UI };
