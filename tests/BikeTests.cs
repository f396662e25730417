using System.Linq;
using BikeGame;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BikeTests
{
    static BikeScene Start(bool withMask)
    {
        var scene = new BikeScene();
        Game.Play(withMask ? SceneIndexes.BIKE_MASK : SceneIndexes.BIKE_DEFAULT, () => scene.Build(withMask));
        // One host frame runs before the race is started.
        Host.Step();
        scene.manager.ThrowGameStateStartedEvent();    // the scene's start
        return scene;
    }

    [Fact]
    public void AlternatingPedalsReachTheGoalAndTheWinIsScoredAndReported()
    {
        BikeScene scene = Start(false);
        Assert.Equal(Globo_GameplayManager.GameState.Started, scene.manager.gameState);
        Assert.True(scene.keys.transform.GetChild(0).gameObject.activeSelf);

        Input.Press(KeyCode.Z);    // the first pedal is the right one: left is wrong
        Host.Run(0.1f);
        // The wrong first key turns its key image red.
        Assert.Same(scene.zRed, scene.keys.transform.GetChild(0).GetComponent<Image>().sprite);
        Input.Release(KeyCode.Z);
        // Repeating the same pedal adds no distance.
        for (int i = 0; i < 5; i++) BikeScene.Tap(KeyCode.Z);
        Assert.Equal(0f, scene.manager.currentDistance);

        Vector3 backgroundStart = scene.background.position;
        // Alternating X and Z moves the rider. Time used so far is 0.1 s plus 25 taps at 0.1 s
        // each, 2.6 s in all, so 37.4 s remain and the timer shows 00:37.
        for (int i = 0; i < 10; i++) { BikeScene.Tap(KeyCode.X); BikeScene.Tap(KeyCode.Z); }
        Assert.True(scene.manager.currentDistance > 0.3f);
        Assert.True(scene.riderIcon.localPosition.x < 100f);
        Assert.True(scene.background.position.x > backgroundStart.x);
        Assert.Equal("00:37", scene.timerText.text);

        bool goal = false;
        Globo_GameplayManager.OnGoalReached += () => goal = true;
        // At most 40 more pairs take 16 s, so at least 21.4 s are left at the goal, and the win
        // below scores three stars.
        for (int i = 0; i < 40 && !goal; i++) { BikeScene.Tap(KeyCode.X); BikeScene.Tap(KeyCode.Z); }
        Assert.True(goal);
        Assert.Equal(Globo_GameplayManager.GameState.Finished, scene.manager.gameState);
        Assert.Equal(1, AudioManager.Instance.GetSound("fxtimbre").source.PlayCount);
        Assert.False(scene.keys.transform.GetChild(0).gameObject.activeSelf);

        scene.manager.TriggerWinEvent();    // the scene's finish
        Assert.True(scene.panel.activeSelf);
        Assert.Equal("¡Has llegado con tiempo de sobra!", scene.endText.text);
        Assert.True(scene.stars.All(s => s.activeSelf));
        Assert.Equal(AppManager.AppState.GameOver, AppManager.Instance.state);
        // Analytics values: stars and the tutorial field are ints, the game-over flag is a bool,
        // and distances and times are strings.
        var bike1 = Assert.Single(Game.Events("bike1")).parameters;
        Assert.Equal(3, bike1["bike1Stars"]);
        Assert.Equal(false, bike1["bike1GO"]);
        Assert.Equal("2", bike1["bike1DistTotal"]);
        Assert.Equal("40", bike1["bike1TimeTotal"]);
        Assert.Equal(0, bike1["bike1Tuto"]);
        Assert.True(float.Parse((string)bike1["bike1Distan"]) >= 2f);

        bool backToMenu = false;
        AppManager.Instance.OnBackToMenu += () => backToMenu = true;
        // The EndGamePanel sits on the panel's parent, as Game.EndPanel builds it.
        scene.panel.transform.parent.GetComponent<EndGamePanel>().BackToMenu();
        Assert.True(backToMenu);
        Game.RunUntilScene((int)SceneIndexes.MAIN_MENU);
    }

    [Fact]
    public void TheMaskGoesDownWithSpaceAndThePhoneCatchesTheRiderWithoutIt()
    {
        BikeScene scene = Start(true);
        // Starting at 0.6 fatigue shows that lowering the mask brings fatigue below 0.4 within
        // half a second.
        scene.fatigue.currentFatigue = 0.6f;

        Input.Press(KeyCode.Space);
        Host.Run(0.5f);
        Assert.Equal(Globo_Mask.MaskState.Down, scene.mask.maskState);
        Assert.True(scene.fatigue.currentFatigue < 0.4f);
        Input.Release(KeyCode.Space);
        Host.Run(0.5f);
        Assert.Equal(Globo_Mask.MaskState.Up, scene.mask.maskState);

        bool photo = false;
        Phone.OnPhotoTaken += () => photo = true;
        // The phone must appear within 8 s of host time; pressing Space while it is on screen
        // still ends with the photo taken within 2 s.
        Assert.True(Host.RunUntil(() => scene.phone.isOnScreen, 8f));
        Input.Press(KeyCode.Space);
        Assert.True(Host.RunUntil(() => photo, 2f));
        Assert.True(Phone.photoHasBeenTaken);
        Assert.Equal(1, AudioManager.Instance.GetSound("fxfoto").source.PlayCount);
        // After the photo the Space key is locked: its Lock image shows, and the mask stays up
        // although Space is held.
        Assert.True(scene.keys.transform.Find("Space/Lock").gameObject.activeSelf);
        Host.Run(0.5f);
        // Half a second later the post image is shown on the phone screen.
        Assert.True(scene.phone.transform.Find("Hand/Screen/Post").gameObject.activeSelf);
        Assert.Equal(Globo_Mask.MaskState.Up, scene.mask.maskState);

        Input.Release(KeyCode.Space);
        Host.Step();
        // A tap on the locked Space shows the reminder and does not lower the mask.
        BikeScene.Tap(KeyCode.Space);
        Assert.True(scene.reminder.activeSelf);
        Assert.Equal(Globo_Mask.MaskState.Up, scene.mask.maskState);

        scene.manager.TriggerWinEvent();
        Assert.Equal("Has llegado, pero te han hecho una foto sin mascarilla.", scene.endText.text);
        Assert.Equal(1, scene.stars.Count(s => s.activeSelf));
        var bike2 = Assert.Single(Game.Events("bike2")).parameters;
        // Two of the three Space presses count as mask uses; the tap after the lock does not.
        Assert.Equal(2, bike2["bike2NumMask"]);
        Assert.Equal(true, bike2["bike2Police"]);
        Assert.True(float.Parse((string)bike2["bike2TimeMask"]) > 0.5f);
        // The mask race also reports bike1, with one star because of the photo.
        Assert.Equal(1, Assert.Single(Game.Events("bike1")).parameters["bike1Stars"]);
    }

    [Theory]
    [InlineData(false, 20f, false, 2, "¡Has llegado a tiempo!")]
    [InlineData(false, 5f, false, 1, "¡Por los pelos!")]
    [InlineData(true, 20f, false, 3, "¡Has llegado con la mascarilla puesta!")]
    [InlineData(true, 10f, false, 2, "¡Has llegado a tiempo y con mascarilla!")]
    [InlineData(true, 3f, false, 1, "¡Por los pelos y con mascarilla!")]
    public void StarsFollowTheTimeLeftAndThePhoto(bool withMask, float timeLeft, bool photo, int stars, string text)
    {
        BikeScene scene = Start(withMask);
        // Sets the time left and the static photo flag directly, so the star rule is checked
        // without playing a race.
        scene.manager.timer = timeLeft;
        Phone.photoHasBeenTaken = photo;
        scene.manager.TriggerWinEvent();
        Assert.Equal(text, scene.endText.text);
        Assert.Equal(stars, scene.stars.Count(s => s.activeSelf));
        Assert.Equal(stars, Assert.Single(Game.Events("bike1")).parameters["bike1Stars"]);
    }

    [Fact]
    public void TimeOutIsGameOver()
    {
        BikeScene scene = Start(false);
        // Running 41 s passes the 40 s starting time, so the race ends as game over with no stars.
        Host.Run(41f);
        Assert.Equal("No has llegado a tiempo.", scene.endText.text);
        Assert.DoesNotContain(scene.stars, s => s.activeSelf);
        Assert.Equal("00:00", scene.timerText.text);
        Assert.Equal(true, Assert.Single(Game.Events("bike1")).parameters["bike1GO"]);

        bool restarted = false;
        AppManager.Instance.OnRestartScene += () => restarted = true;
        scene.panel.transform.parent.GetComponent<EndGamePanel>().RestartScene();
        Assert.True(restarted);
        // After one host second the scene has reloaded; scene's fields are read again here and
        // show a fresh race.
        Host.Run(1f);
        Assert.Equal((int)SceneIndexes.BIKE_DEFAULT, Game.ActiveScene);
        Assert.Equal(40f, scene.manager.timer, 1);    // the scene is built anew: a new race
        Assert.False(scene.panel.activeSelf);
    }

    [Fact]
    public void FatigueStagesSlowThePedalGain()
    {
        BikeScene scene = Start(false);
        // The stages shown are Normal at 0, Tired at 0.3, VeryTired at 0.6 and Exhausted at 0.9.
        Assert.Equal(Globo_RiderFatigueStage.Normal, scene.fatigue.GetCurrentFatigueStage());
        scene.fatigue.currentFatigue = 0.3f;
        Assert.Equal(Globo_RiderFatigueStage.Tired, scene.fatigue.GetCurrentFatigueStage());
        scene.fatigue.currentFatigue = 0.6f;
        Assert.Equal(Globo_RiderFatigueStage.VeryTired, scene.fatigue.GetCurrentFatigueStage());
        scene.fatigue.currentFatigue = 0.9f;
        Assert.Equal(Globo_RiderFatigueStage.Exhausted, scene.fatigue.GetCurrentFatigueStage());
        // Each pedal's gain depends on the fatigue stage. The running currentSpeed stays 0 after
        // an Exhausted pedal, is 0.025 after the VeryTired one and 0.1 after the Normal one.
        scene.speed.SpeedGainByPedal();
        Assert.Equal(0f, scene.speed.currentSpeed);
        scene.fatigue.currentFatigue = 0.6f;
        scene.speed.SpeedGainByPedal();
        Assert.Equal(0.025f, scene.speed.currentSpeed, 4);
        scene.fatigue.currentFatigue = 0f;
        scene.speed.SpeedGainByPedal();
        Assert.Equal(0.1f, scene.speed.currentSpeed, 4);
        // From zero, one pedal adds the 0.05 set in BikeScene.Build.
        scene.fatigue.FatigueIncreaseByPedal();
        Assert.Equal(0.05f, scene.fatigue.currentFatigue, 4);
    }
}
