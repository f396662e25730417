/*
 * Builds a comic scene from a skeleton animation, background music, a title balloon and a camera
 * travelling over the comic image, then drives it with simulated time and clicks. It checks when
 * the music starts, when the animation and title appear, when the continue button unlocks and
 * which scene follows. BuildComic is the scene builder handed to Game.Play, and it stores the
 * button, title group and image in fields that the test bodies read afterwards.
 */
using Comic;
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComicTests
{
    ComicManager comic;
    Button continueButton;
    CanvasGroup title;
    Transform comicImage;

    void BuildComic(bool returnToMenu)
    {
        var go = new GameObject("Comic", typeof(SkeletonGraphic));
        // This 3-second duration, played after the 1-second spineAnimationDelay, sets the first
        // test's timeline: no track at 0.6 s, the animation running at 1.2 s, and the button
        // unlocked by 4.2 s because the animation ends at about 4 s.
        go.GetComponent<SkeletonGraphic>().Durations["animation"] = 3f;
        continueButton = Game.Child(go.transform, "Continue", typeof(Button)).GetComponent<Button>();
        var music = go.AddComponent<ComicBackgroundMusic>();
        Host.Set(music, "soundName", "mcomic");
        Host.Set(music, "musicStartDelay", 0.5f);
        comic = go.AddComponent<ComicManager>();
        Host.Set(comic, "continueBtn", continueButton);
        Host.Set(comic, "spineAnimationDelay", 1f);
        Host.Set(comic, "returnToMenuOnFinish", returnToMenu);
        comic.sceneOnFinish = SceneIndexes.A1D1_PROFE;

        var balloon = GameObject.Instantiate(DialogTests.BalloonPrefab());
        title = balloon.GetComponent<CanvasGroup>();
        Host.Set(balloon.AddComponent<BalloonTitleManager>(), "delay", 2f);

        comicImage = Game.Child(go.transform, "Image").transform;
        // The image starts at y -10 and the camera at y 10. Travelling waits 1 s and then lasts 2
        // s, so the test expects the image between -9 and 9.5 at 2.2 s and between 9 and 10 at 4.2
        // s.
        comicImage.localPosition = new Vector3(0, -10, 0);
        var camera = new GameObject("Travelling");
        camera.transform.localPosition = new Vector3(0, 10, 0);
        var travelling = camera.AddComponent<Travelling>();
        travelling.comic = comicImage;
        travelling.travellingDuration = 2f;
        travelling.secondsToStartTravelling = 1f;
    }

    /// <summary>
    /// The mouse button is held for exactly one host step, so any component polling input sees a
    /// single press. Unlike DialogTests.Click, there is no step after the release.
    /// </summary>
    static void Click()
    {
        Input.Press(KeyCode.Mouse0);
        Host.Step();
        Input.Release(KeyCode.Mouse0);
    }

    [Fact]
    public void TheComicPlaysWithMusicAndAClickAfterItEndsGoesOn()
    {
        Game.Play(SceneIndexes.ESCENA_1, () => BuildComic(false));
        AudioSource music = AudioManager.Instance.GetSound("mcomic").source;
        Host.Run(0.6f);
        Assert.True(music.isPlaying);
        Assert.Null(comic.GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0));
        Assert.Equal(0f, title.alpha);
        Host.Run(0.6f);
        Assert.Equal("animation", comic.GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name);
        Host.Run(1f);
        Assert.Equal(1f, title.alpha);
        Assert.InRange(comicImage.localPosition.y, -9f, 9.5f);

        Click();    // before the animation completes: nothing
        Assert.False(continueButton.interactable);
        Host.Run(2f);
        Assert.True(continueButton.interactable);
        Assert.InRange(comicImage.localPosition.y, 9f, 10f);
        // An unlocked button alone does not leave the scene, because a click is still needed.
        Assert.Equal((int)SceneIndexes.ESCENA_1, Game.ActiveScene);

        // This click comes after the animation has ended, so it fades the music within a second
        // and leads to sceneOnFinish.
        Click();
        Host.Run(1f);
        Assert.False(music.isPlaying);
        Game.RunUntilScene((int)SceneIndexes.A1D1_PROFE);
    }

    [Fact]
    public void AComicThatReturnsToTheMenuGoesThere()
    {
        Game.Play(SceneIndexes.ESCENA_1, () => BuildComic(true));
        // By 4.5 s the 3-second animation started at 1 s is over, so Continue acts on a finished
        // comic. With returnToMenuOnFinish true it goes to MAIN_MENU instead of sceneOnFinish.
        Host.Run(4.5f);
        comic.Continue();
        Game.RunUntilScene((int)SceneIndexes.MAIN_MENU);
    }
}
