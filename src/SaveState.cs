/*
 * Wraps PlayerPrefs with typed getters and setters for settings and progress: language, screen
 * mode and resolution, furthest chapter, audio mute and volume, tutorial flags and the form flag.
 * Booleans are stored as the ints 1 and 0. Each getter supplies the value used when the key was
 * never written.
 */
using UnityEngine;

public static class SaveState
{
    // General language storage

    public static void StorePreferredLanguage(AvailableLanguages languageToStore)
    {
        PlayerPrefs.SetInt("language", (int)languageToStore);
    }

    public static int RetrievePreferredLanguageIndex()
    {
        // -1 means no language was saved yet; LangResolver then uses the system language.
        return PlayerPrefs.GetInt("language", -1);
    }

    // Screen mode

    public static void StorePreferredScreenMode(int screenMode)
    {
        PlayerPrefs.SetInt("screenMode", screenMode);
    }

    public static int RetrievePreferredScreenmode()
    {
        // The default 0 is the mode that ScreenModeSelector treats as fullscreen.
        return PlayerPrefs.GetInt("screenMode", 0);
    }

    // Screen resolution


    public static void StorePreferredScreenResolution(int width, int height)
    {
        PlayerPrefs.SetInt("screenWidth", width);
        PlayerPrefs.SetInt("screenHeight", height);
    }

    public static Vector2 RetrievePreferredScreenResolution()
    {
        Vector2 resolution;
        // Missing keys give 1920 by 1080; the ints are held as floats in the Vector2.
        resolution.x = PlayerPrefs.GetInt("screenWidth", 1920);
        resolution.y = PlayerPrefs.GetInt("screenHeight", 1080);
        return resolution;
    }

    // Chapters

    public static void UnlockChapter(int chapterNumber)
    {
        // Keeps the highest chapter ever unlocked: with 3 stored, UnlockChapter(2) writes 3 again
        // and UnlockChapter(5) writes 5.
        PlayerPrefs.SetInt("chapter", Mathf.Max(FurthestChapterUnlocked(), chapterNumber));
    }

    public static int FurthestChapterUnlocked()
    {
        return PlayerPrefs.GetInt("chapter", 0);
    }

    public static void ResetUnlockedChapters()
    {
        // Writes 0 instead of deleting the key, which reads the same as the default.
        PlayerPrefs.SetInt("chapter", 0);
    }

    // Music and SFX

    public static void SetMusicMuteState(bool muted)
    {
        PlayerPrefs.SetInt("mutedMusic", muted ? 1 : 0);
    }

    public static bool GetMusicMuteState()
    {
        // Any stored value other than 1 reads as not muted.
        return PlayerPrefs.GetInt("mutedMusic", 0) == 1;
    }

    public static void SetSfxMuteState(bool muted)
    {
        PlayerPrefs.SetInt("mutedSfx", muted ? 1 : 0);
    }

    public static bool GetSfxMuteState()
    {
        return PlayerPrefs.GetInt("mutedSfx", 0) == 1;
    }

    public static void SetMusicVolume(float volume)
    {
        PlayerPrefs.SetFloat("volumeMusic", volume);
    }

    public static float GetMusicVolume()
    {
        // The default argument is evaluated on every call, so AudioManager.Instance must exist
        // even when a volume is saved.
        return PlayerPrefs.GetFloat("volumeMusic", AudioManager.Instance.defaultVolume);
    }

    public static void SetSfxVolume(float volume)
    {
        PlayerPrefs.SetFloat("volumeSfx", volume);
    }

    public static float GetSfxVolume()
    {
        return PlayerPrefs.GetFloat("volumeSfx", AudioManager.Instance.defaultVolume);
    }

    // Tutorials

    public static void StoreTutorialOpened(SceneIndexes scene, int phase = 0)
    {
        // PRESENTATION_PROTO keeps one flag per phase, keyed by the enum name plus "-phase" and
        // the number, such as "PRESENTATION_PROTO-phase2". The other listed scenes use their plain
        // enum name. Phase 0 for the phased scene writes nothing and logs an error.
        switch(scene)
        {
            case SceneIndexes.PRESENTATION_PROTO:
                if (phase != 0)
                {
                    PlayerPrefs.SetInt(scene.ToString() + "-phase" + phase.ToString(), 1);
                }
                else
                {
                    Debug.LogError($"The scene '{scene.ToString()}' has various phases. A phase needs to be specified as the phase parameter.");
                }
                break;
            case SceneIndexes.BIKE_DEFAULT:
                PlayerPrefs.SetInt(scene.ToString(), 1);
                break;
            case SceneIndexes.BIKE_MASK:
                PlayerPrefs.SetInt(scene.ToString(), 1);
                break;
            case SceneIndexes.QUACKER1:
                PlayerPrefs.SetInt(scene.ToString(), 1);
                break;
            default:
                Debug.LogWarning("Wrong scene as parameter.   or   A scene use case needs to be specified.");
                break;
        }
    }

    public static void ResetTutorialsOpened()
    {
        // Clears only phases 1 and 2 of the phased scene; flags for other phase numbers stay as
        // they are.
        PlayerPrefs.SetInt(SceneIndexes.PRESENTATION_PROTO.ToString() + "-phase" + 1.ToString(), 0);
        PlayerPrefs.SetInt(SceneIndexes.PRESENTATION_PROTO.ToString() + "-phase" + 2.ToString(), 0);
        PlayerPrefs.SetInt(SceneIndexes.BIKE_DEFAULT.ToString(), 0);
        PlayerPrefs.SetInt(SceneIndexes.BIKE_MASK.ToString(), 0);
        PlayerPrefs.SetInt(SceneIndexes.QUACKER1.ToString(), 0);
    }

    public static bool HasTutorialBeenOpened(SceneIndexes scene, int phase = 0)
    {
        switch (scene)
        {
            case SceneIndexes.PRESENTATION_PROTO:
                if (phase != 0)
                {
                    return (PlayerPrefs.GetInt(scene.ToString() + "-phase" + phase.ToString(), 0) == 1);
                }
                else
                {
                    Debug.LogError($"The scene '{scene.ToString()}' has various phases. A phase needs to be specified as the phase parameter.");
                }
                // Falls through to return false after logging, as unlisted scenes do.
                break;
            case SceneIndexes.BIKE_DEFAULT:
                return (PlayerPrefs.GetInt(scene.ToString(), 0) == 1);
            case SceneIndexes.BIKE_MASK:
                return (PlayerPrefs.GetInt(scene.ToString(), 0) == 1);
            case SceneIndexes.QUACKER1:
                return (PlayerPrefs.GetInt(scene.ToString(), 0) == 1);
            default:
                Debug.LogWarning("Wrong scene as parameter.   or   A scene use case needs to be specified.");
                break;
        }

        return false;
    }

    // Form

    public static void SaveFormAnswered()
    {
        PlayerPrefs.SetInt("form", 1);
    }

    public static bool HasFormBeenAnswered()
    {
        return (PlayerPrefs.GetInt("form", 0) == 1);
    }

}
