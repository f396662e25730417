/// <summary>
/// Three audio categories, Music, Effects and UI, with no Master entry.
/// </summary>
public enum AudioType { Music, Effects, UI };
