using StandIn;
using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void SoundsPlayFadeOverlapAndStopWithTheSavedVolumes()
    {
        Game.Launch(beforeStart: () =>
        {
            SaveState.SetMusicVolume(0.8f);
            SaveState.SetSfxVolume(0.4f);
        });
        AudioManager audio = AudioManager.Instance;

        // A 1 s fade-in toward the saved music volume of 0.8 starts silent, reaches about 0.4
        // halfway through and holds 0.8 once 1.1 s have passed.
        AudioSource music = audio.PlaySound("mpresentacio1", 1f);
        Assert.Same(audio.GetSound("mpresentacio1").source, music);
        Assert.True(music.isPlaying);
        Assert.Equal(0f, music.volume);
        Host.Run(0.5f);
        Assert.InRange(music.volume, 0.3f, 0.5f);
        Host.Run(0.6f);
        Assert.Equal(0.8f, music.volume, 3);

        // With a half-second fade-out the source is still playing at 0.25 s and is stopped and
        // silent once 0.55 s have passed.
        audio.StopSound("mpresentacio1", 0.5f);
        Host.Run(0.25f);
        Assert.True(music.isPlaying);
        Assert.InRange(music.volume, 0.2f, 0.6f);
        Host.Run(0.3f);
        Assert.False(music.isPlaying);
        Assert.Equal(0f, music.volume);

        // Two additive plays of one name stack as two one-shots on the same source, whose volume
        // is the saved effects volume of 0.4.
        audio.PlaySoundAdditive("fxtap");
        audio.PlaySoundAdditive("fxtap");
        AudioSource tap = audio.GetSound("fxtap").source;
        Assert.Equal(2, tap.OneShots.Count);
        Assert.Equal(0.4f, tap.volume, 3);

        SaveState.SetSfxMuteState(true);
        Assert.Equal(0f, audio.PlaySound("fxtimbre").volume);
        SaveState.SetMusicMuteState(true);
        Assert.Equal(0f, audio.PlaySound("mpresentacio2").volume);

        // An unknown name gives null and logs a warning that contains the name.
        Assert.Null(audio.PlaySound("nonexistent"));
        Assert.Contains(Debug.Lines, l => l.StartsWith("Warning:") && l.Contains("nonexistent"));
    }

    [Fact]
    public void GearsAndStampPlayTheirSoundsAndTheGearsStopWhenTheSceneRestarts()
    {
        GearsSoundPlayer gears = null;
        FakeStampSoundEffect stamp = null;
        Game.Play(SceneIndexes.QUACKER1, () =>
        {
            gears = new GameObject("Gears").AddComponent<GearsSoundPlayer>();
            stamp = new GameObject("Stamp").AddComponent<FakeStampSoundEffect>();
        });
        gears.PlayGearsSound();
        stamp.TriggerStampSound();
        Assert.Single(AudioManager.Instance.GetSound("fxrodacap").source.OneShots);
        Assert.Single(AudioManager.Instance.GetSound("fxfake").source.OneShots);
        AudioSource gearsSource = AudioManager.Instance.PlaySound("fxrodacap");
        // Restarting the scene stops the gear source that PlaySound started just above.
        AppManager.Instance.OnRestartScene();
        Assert.False(gearsSource.isPlaying);
    }

    [Fact]
    public void PresentationMusicCrossfadesBetweenThinkingAndTalking()
    {
        Presentation.BackgroundMusicManager manager = null;
        test tester = null;
        Game.Play(SceneIndexes.PRESENTATION_PROTO, () =>
        {
            manager = new GameObject("Music").AddComponent<Presentation.BackgroundMusicManager>();
            tester = new GameObject("Test").AddComponent<test>();
        });
        // One frame lets the music manager start both tracks.
        Host.Step();
        AudioSource thinking = AudioManager.Instance.GetSound("mpresentacio1").source;
        AudioSource talking = AudioManager.Instance.GetSound("mpresentacio2").source;
        Assert.True(thinking.loop && talking.loop && thinking.isPlaying && talking.isPlaying);
        Assert.Equal(1f, thinking.volume);
        Assert.Equal(0f, talking.volume);

        manager.SwapToTalk();
        Host.Run(0.5f);
        Assert.InRange(thinking.volume, 0.3f, 0.7f);
        Host.Run(0.6f);
        Assert.Equal(0f, thinking.volume);
        Assert.Equal(1f, talking.volume);

        // The test component's swap leaves the volumes where they were, while the manager's own
        // swap brings the thinking track back.
        tester.SwapBackgroundMusic();
        Host.Run(1.1f);
        Assert.Equal(0f, thinking.volume);
        Assert.Equal(1f, talking.volume);
        manager.SwapBackgroundMusic();
        Host.Run(1.1f);
        Assert.Equal(1f, thinking.volume);
        Assert.Equal(0f, talking.volume);
    }
}
