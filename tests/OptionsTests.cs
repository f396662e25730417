/*
 * Tests the options menu by building a screen-mode selector and a progress-deletion control next
 * to the main menu's play button. Cycling and applying the screen mode should change the window
 * and the stored preference. The deletion pop-up should lock the back button. Cancelling keeps
 * saved progress, while confirming wipes it and sends the play button back to its start key.
 */
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OptionsTests
{
    ScreenModeSelector screenMode;
    TMP_Text screenModeText;
    DeleteGameProgress deleteProgress;
    GameObject popUp;
    Button back;
    PlayGameButtonManager play;

    /// <summary>
    /// Build step passed to Game.Play. The play button is created first so the deletion test can
    /// read its text key. The selector keys go in the order Fullscreen, Windowed, and the stored
    /// preference later follows that order as 0 and 1.
    /// </summary>
    void BuildOptions()
    {
        play = PlayButtonTests.BuildPlayButton();
        var options = new GameObject("Options");
        screenModeText = Game.Child(options.transform, "ScreenMode", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
        screenMode = options.AddComponent<ScreenModeSelector>();
        Host.Set(screenMode, "selectionKeys", new List<string> { "Fullscreen", "Windowed" });
        Host.Set(screenMode, "selectionText", screenModeText);

        popUp = Game.Child(options.transform, "Confirm");
        // The pop-up starts hidden so the test can check that OpenConfirmationPopUpMenu is what
        // shows it.
        popUp.SetActive(false);
        back = Game.Child(options.transform, "Back", typeof(Button)).GetComponent<Button>();
        deleteProgress = options.AddComponent<DeleteGameProgress>();
        Host.Set(deleteProgress, "confirmationPopUpMenu", popUp);
        Host.Set(deleteProgress, "backBtn", back);
    }

    [Fact]
    public void ScreenModeIsAppliedAndKept()
    {
        // The last argument runs before the scene starts and lists two resolutions, lowest first.
        // Both the windowed and the fullscreen assertions expect the last entry, 2560x1440.
        Game.Play(SceneIndexes.MAIN_MENU, BuildOptions, () => Screen.resolutions = new[] {
            new Resolution { width = 1600, height = 900 }, new Resolution { width = 2560, height = 1440 } });    // lowest first
        // One step lets the components start, after which the selector shows its first key.
        Host.Step();
        Assert.Equal("Fullscreen", screenModeText.text);
        screenMode.NextSelection();
        Assert.Equal("Windowed", screenModeText.text);
        screenMode.ApplyScreenSettings();
        Assert.False(Screen.fullScreen);
        Assert.Equal((2560, 1440), (Screen.width, Screen.height));
        // Preference 1 matches the second key, Windowed. With only two keys, the next selection
        // comes back to Fullscreen and the stored value returns to 0.
        Assert.Equal(1, SaveState.RetrievePreferredScreenmode());

        screenMode.NextSelection();
        screenMode.ApplyScreenSettings();
        Assert.True(Screen.fullScreen);
        Assert.Equal((2560, 1440), (Screen.width, Screen.height));
        Assert.Equal(0, SaveState.RetrievePreferredScreenmode());
    }

    [Fact]
    public void ConfirmedDeletionResetsProgressAndCancelKeepsIt()
    {
        // Progress set up before start: chapter 7 unlocked and two tutorials marked as opened, one
        // of them with the extra argument 2.
        Game.Play(SceneIndexes.MAIN_MENU, BuildOptions, () =>
        {
            SaveState.UnlockChapter(7);
            SaveState.StoreTutorialOpened(SceneIndexes.BIKE_DEFAULT);
            SaveState.StoreTutorialOpened(SceneIndexes.PRESENTATION_PROTO, 2);
        });
        Host.Step();
        Assert.Equal("menu_continuar", PlayButtonTests.Key(play));

        deleteProgress.OpenConfirmationPopUpMenu();
        Assert.True(popUp.activeSelf);
        // While the pop-up is open the back button cannot be pressed. Cancelling restores it and
        // leaves the chapter and the tutorials untouched.
        Assert.False(back.interactable);
        deleteProgress.CancelDeleteProgress();
        Assert.False(popUp.activeSelf);
        Assert.True(back.interactable);
        Assert.Equal(7, SaveState.FurthestChapterUnlocked());
        Assert.True(SaveState.HasTutorialBeenOpened(SceneIndexes.BIKE_DEFAULT));

        deleteProgress.OpenConfirmationPopUpMenu();
        deleteProgress.ConfirmDeleteProgress();
        Assert.False(popUp.activeSelf);
        Assert.Equal(0, SaveState.FurthestChapterUnlocked());
        Assert.False(SaveState.HasTutorialBeenOpened(SceneIndexes.BIKE_DEFAULT));
        Assert.False(SaveState.HasTutorialBeenOpened(SceneIndexes.PRESENTATION_PROTO, 2));
        // After confirming, the play button shows the start key again without another frame being
        // run.
        Assert.Equal("menu_empezar", PlayButtonTests.Key(play));
    }
}
