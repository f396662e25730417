// Test helper: starts the game from its launcher scene with the scenes a test builds, as the
// player would reach them.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    /// <summary>A first run: the launcher scene plays until its next scene is loaded and has started (its fade-in goes on).</summary>
    public static void Launch(Dictionary<SceneIndexes, Action> builders = null, SceneIndexes sceneToLoad = SceneIndexes.FORM, Action beforeStart = null)
    {
        Host.Reset();
        Debug.Echo = false;
        Debug.Lines.Clear();
        beforeStart?.Invoke();
        LauncherScene.RegisterScenes(builders, sceneToLoad);
        Host.LoadScene((int)SceneIndexes.LAUNCHER);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().buildIndex != 0, 10f));
        Host.Step();    // the new scene's Start
    }

    /// <summary>Launches straight into one scene built by the test.</summary>
    public static void Play(SceneIndexes scene, Action builder, Action beforeStart = null)
    {
        Launch(new Dictionary<SceneIndexes, Action> { { scene, builder } }, scene, beforeStart);
    }

    public static int ActiveScene { get { return SceneManager.GetActiveScene().buildIndex; } }

    /// <summary>Runs until the active scene is the given one and its fade-in is over.</summary>
    public static void RunUntilScene(int index, float maxSeconds = 15f)
    {
        Assert.True(Host.RunUntil(() => ActiveScene == index && !FadeScreen.Instance.fading, maxSeconds), $"scene {index} not reached, at {ActiveScene}");
    }

    public static List<(string name, Dictionary<string, object> parameters)> Events(string name)
    {
        return Unity.Services.Analytics.Events.Recorded.Where(e => e.name == name).ToList();
    }

    public static GameObject Child(Transform parent, string name, params Type[] components)
    {
        return LauncherScene.Child(parent, name, components);
    }

    /// <summary>A minigame's end panel, hidden, with its text and three stars.</summary>
    public static EndGamePanel EndPanel(Transform parent, List<GameObject> stars, out GameObject panel, out TMPro.TMP_Text text)
    {
        panel = Child(parent, "EndPanel");
        text = Child(panel.transform, "Text", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TMP_Text>();
        for (int i = 0; i < 3; i++) stars.Add(Child(panel.transform, "Star" + i));
        panel.SetActive(false);
        var end = parent.gameObject.AddComponent<EndGamePanel>();
        Host.Set(end, "panel", panel);
        Host.Set(end, "endText", text);
        Host.Set(end, "stars", stars);
        return end;
    }
}
