// The host's part of the launcher scene: registers the scenes of SceneIndexes in build order and
// builds the launcher scene's objects with their serialized fields, as the scene file would.
using System;
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds only static members: the sound list, the scene registration and the launcher scene's
/// builder, which RegisterScenes hands to the host for the LAUNCHER scene.
/// </summary>
public static class LauncherScene
{
    // Every sound name the scripts ask AudioManager for, with blank placeholder clips.
    public static readonly string[] SoundNames = {
        "fx1star", "fxblanc", "fxbombeta1", "fxbombeta2", "fxbombeta3", "fxcorrecte", "fxerror", "fxfake", "fxfinal",
        "fxfoto", "fxmotor", "fxpass", "fxpop", "fxquack", "fxresposta", "fxrodacap", "fxrodamotor", "fxtap",
        "fxtaronja", "fxtimbre", "fxtos", "fxtoxdown", "fxtoxup", "fxverd", "fxvermell", "mpresentacio1", "mpresentacio2",
        "mcomic",    // the comic scenes' music
    };

    /// <summary>Registers every scene in build order; the launcher scene gets its builder, the others the given ones.</summary>
    public static void RegisterScenes(Dictionary<SceneIndexes, Action> builders = null, SceneIndexes sceneToLoad = SceneIndexes.FORM)
    {
        // Enum.GetValues returns the values in ascending numeric order, so scenes are registered
        // in the order of their SceneIndexes values, whatever order they are declared in.
        foreach (SceneIndexes scene in Enum.GetValues(typeof(SceneIndexes)))
        {
            // TryGetValue writes null when the scene has no entry, and with no dictionary the call
            // is skipped, so in both cases builder stays null here.
            Action builder = null;
            // The launcher always gets Build, even when the dictionary has its own LAUNCHER entry;
            // the lambda captures sceneToLoad so it reaches LauncherManager.
            if (scene == SceneIndexes.LAUNCHER) builder = () => Build(sceneToLoad);
            else builders?.TryGetValue(scene, out builder);
            // A scene with no builder is still registered, with an empty action, so every enum
            // value ends up registered.
            Host.RegisterScene(scene.ToString(), builder ?? (() => { }));
        }
    }

    /// <summary>
    /// The child is parented without keeping its world position, so its local position, rotation
    /// and scale stay at their defaults of zero, identity and one.
    /// </summary>
    public static GameObject Child(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    public static void Build(SceneIndexes sceneToLoad)
    {
        var app = new GameObject("AppManager", typeof(AppManager));

        var lang = new GameObject("LangResolver", typeof(LangResolver));

        var analytics = new GameObject("Analytics", typeof(MyAnalytics.InitializeAnalyticsBeta));

        var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        var sounds = new List<Sound>();
        foreach (string name in SoundNames)
        {
            // A name starting with "m" becomes music with 44100 * 120 samples at 44100 Hz, which
            // is a 120 s clip; every other name is an effect of 44100 samples, which is 1 s.
            sounds.Add(new Sound {
                name = name,
                clip = AudioClip.Create(name, 44100 * (name.StartsWith("m") ? 120 : 1), 1, 44100, false),
                type = name.StartsWith("m") ? AudioType.Music : AudioType.Effects,
            });
        }
        // AudioManager's Awake gives an AudioSource to each entry of this list, so the list must
        // be set before that Awake runs.
        Host.Set(audio, "sounds", sounds);

        // SceneLoader with its canvas and loading screen
        var loaderObject = new GameObject("SceneLoader", typeof(Canvas));
        var tipsObject = Child(loaderObject.transform, "LoadingScreen");
        var tips = tipsObject.AddComponent<LoadingScreenTipManager>();
        tips.tips = new List<string> { "pantalla_carga_consejo_1", "pantalla_carga_consejo_2" };
        tips.tipDuration = 3f;
        tips.tipText = Child(tipsObject.transform, "Tip", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
        var bar = Child(tipsObject.transform, "LoadingBar").AddComponent<LoadingBarDisplay>();
        Host.Set(bar, "fillImage", Child(bar.transform, "Fill", typeof(Image)).GetComponent<Image>());
        var text = Child(tipsObject.transform, "LoadingText").AddComponent<LoadingTextManager>();
        Host.Set(text, "loadingText", Child(text.transform, "Text", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>());
        Host.Set(text, "loadingKey", "pantalla_carga_cargando");
        Host.Set(text, "readyKey", "pantalla_carga_listo");
        // The screen is hidden only after its children are built; while it is inactive, the tip,
        // bar and text under it are inactive in the hierarchy too.
        tipsObject.SetActive(false);
        var loader = loaderObject.AddComponent<SceneLoader>();
        Host.Set(loader, "loadingScreen", tips);
        Host.Set(loader, "loadingBar", bar);
        Host.Set(loader, "loadingText", text);

        // FadeScreen: white image first, black second
        var fadeObject = new GameObject("FadeScreen", typeof(Canvas)) { tag = "FadeScreen" };
        // Both images start fully transparent; Program reads child 0 as the white image, so their
        // order matters.
        Child(fadeObject.transform, "White", typeof(Image)).GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Child(fadeObject.transform, "Black", typeof(Image)).GetComponent<Image>().color = new Color(0, 0, 0, 0);
        fadeObject.AddComponent<FadeScreen>().fadeDefaultDuration = 0.5f;

        var launcher = new GameObject("LauncherManager").AddComponent<LauncherManager>();
        // RegisterScenes passes FORM here unless it is told otherwise.
        Host.Set(launcher, "sceneToLoad", sceneToLoad);
    }
}
