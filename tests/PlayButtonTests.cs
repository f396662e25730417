/*
 * Tests the main menu's play button. BuildPlayButton creates it with a LocalizeText, a start key,
 * a continue key and the form scene as its first story scene, and Key reads the text key it ends
 * up with; the options tests reuse both. Without progress, the button should lead to the form, or
 * to the first scene once the form is answered, each after a five-second wait and a key press.
 * With a chapter unlocked, the button should continue at that chapter through the loading screen,
 * and the test checks the screen's tip, bar and status text along the way.
 */
using System;
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayButtonTests
{
    public static PlayGameButtonManager BuildPlayButton()
    {
        var go = new GameObject("PlayButton", typeof(TextMeshProUGUI));
        go.AddComponent<LocalizeText>();
        var play = go.AddComponent<PlayGameButtonManager>();
        // The manager is given the LocalizeText on its own object, so the key it picks is the one
        // Key reads back.
        Host.Set(play, "localizeTextScript", go.GetComponent<LocalizeText>());
        Host.Set(play, "startGameTextKey", "menu_empezar");
        Host.Set(play, "continueGameTextKey", "menu_continuar");
        Host.Set(play, "startStoryScene", SceneIndexes.FORM);
        return play;
    }

    public static string Key(PlayGameButtonManager play) { return play.GetComponent<LocalizeText>().key; }

    [Fact]
    public void WithoutProgressItStartsWithTheFormOrTheStory()
    {
        PlayGameButtonManager play = null;
        Game.Play(SceneIndexes.MAIN_MENU, () => play = BuildPlayButton());
        Host.Step();
        Assert.Equal("menu_empezar", Key(play));
        // LoadScene, five seconds and a Space press lead to the form scene. The second Game.Play
        // marks the form as answered before start, so the same steps end in ESCENA_1 instead.
        play.LoadScene();
        Host.Run(5f);
        Input.Press(KeyCode.Space);
        Game.RunUntilScene((int)SceneIndexes.FORM);

        Game.Play(SceneIndexes.MAIN_MENU, () => play = BuildPlayButton(), () => SaveState.SaveFormAnswered());
        Host.Step();
        play.LoadScene();
        Host.Run(5f);
        Input.Press(KeyCode.Space);
        Game.RunUntilScene((int)SceneIndexes.ESCENA_1);
    }

    [Fact]
    public void AfterAnUnlockedChapterItContinuesThereThroughTheLoadingScreen()
    {
        PlayGameButtonManager play = null;
        // Maps each scene index to its build step. Launching at ESCENA_5 builds a ChapterUnlocker
        // with chapterNumber 5, so after one step FurthestChapterUnlocked returns 5.
        var scenes = new Dictionary<SceneIndexes, Action>
        {
            { SceneIndexes.ESCENA_5, () => Host.Set(new GameObject("Unlocker").AddComponent<ChapterUnlocker>(), "chapterNumber", 5) },
            { SceneIndexes.MAIN_MENU, () => play = BuildPlayButton() },
        };
        Game.Launch(scenes, SceneIndexes.ESCENA_5);
        Host.Step();
        Assert.Equal(5, SaveState.FurthestChapterUnlocked());
        SceneLoader.Instance.FadeWhiteToScene((int)SceneIndexes.MAIN_MENU);
        Game.RunUntilScene((int)SceneIndexes.MAIN_MENU);
        Host.Step();
        Assert.Equal("menu_continuar", Key(play));

        play.LoadScene();
        // The loading screen and its children are found by name under the SceneLoader instance, so
        // these paths have to match that hierarchy.
        Transform loading = SceneLoader.Instance.transform.Find("LoadingScreen");
        TMP_Text tip = loading.Find("Tip").GetComponent<TMP_Text>();
        Image bar = loading.Find("LoadingBar/Fill").GetComponent<Image>();
        TMP_Text status = loading.Find("LoadingText/Text").GetComponent<TMP_Text>();
        Assert.True(loading.gameObject.activeSelf);
        Assert.Equal("Cargando...", status.text);
        Host.Step();    // the loading screen's Start
        string firstTip = tip.text;
        Assert.NotEqual("", firstTip);

        Host.Run(2f);
        Assert.InRange(bar.fillAmount, 0.3f, 0.6f);
        // Within 2 seconds the first tip fades out to alpha 0. Then, 1.5 seconds later, the next
        // tip is fully shown, the bar is full and the status asks for a key.
        Assert.True(Host.RunUntil(() => tip.alpha == 0f, 2f));    // the next tip fades in
        Host.Run(1.5f);
        Assert.Equal(1f, tip.alpha);
        Assert.Contains(tip.text, new[] { "Ponte la mascarilla en lugares concurridos.", "Lee la noticia entera antes de compartirla." });
        Assert.NotEqual(firstTip, tip.text);    // a round shows each tip once
        Assert.Equal(1f, bar.fillAmount);
        Assert.Equal("Pulsa una tecla para continuar", status.text);
        // Even with the bar full, the main menu stays active until a key is pressed.
        Assert.Equal((int)SceneIndexes.MAIN_MENU, Game.ActiveScene);

        Input.Press(KeyCode.Return);
        Game.RunUntilScene((int)SceneIndexes.ESCENA_5);
        Assert.False(loading.gameObject.activeSelf);

        // Eleven fresh runs with chapter 5 unlocked. Each run checks that the tip shown after the
        // first fade differs from the first tip.
        for (int run = 0; run < 11; run++)    // the tips' order is random: every run shows both in turn
        {
            Game.Play(SceneIndexes.MAIN_MENU, () => play = BuildPlayButton(), () => SaveState.UnlockChapter(5));
            play.LoadScene();
            tip = SceneLoader.Instance.transform.Find("LoadingScreen/Tip").GetComponent<TMP_Text>();
            Host.Step();
            firstTip = tip.text;
            Assert.True(Host.RunUntil(() => tip.alpha == 0f, 4f));
            Host.Run(1.5f);
            Assert.NotEqual(firstTip, tip.text);
        }
    }
}
