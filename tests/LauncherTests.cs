/*
 * Resets the analytics initialization flag and launches twice. The first run has no saved form,
 * reaches FORM, and initializes Unity Services and checks consent once each. The second run saves
 * the form as answered before starting, reaches the main menu and does not initialize again.
 */
using System.Reflection;
using Unity.Services.Analytics;
using Unity.Services.Core;
using Xunit;

public class LauncherTests
{
    [Fact]
    public void FirstRunFadesToTheQuestionnaireAndLaterRunsToTheMainMenuWithAnalyticsInitializedOnce()
    {
        typeof(MyAnalytics.InitializeAnalyticsBeta).GetField("initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);    // a new process
        // The counters accumulate across tests, so they are read as baselines before launching.
        int initializations = UnityServices.Initializations, consentChecks = Events.ConsentChecks;
        Game.Launch();
        Assert.Equal((int)SceneIndexes.FORM, Game.ActiveScene);
        Assert.Equal(initializations + 1, UnityServices.Initializations);
        Assert.Equal(consentChecks + 1, Events.ConsentChecks);

        // Game.Launch runs beforeStart after Host.Reset, so the saved answer survives into this
        // launch.
        Game.Launch(beforeStart: () => SaveState.SaveFormAnswered());
        Assert.Equal((int)SceneIndexes.MAIN_MENU, Game.ActiveScene);
        Assert.Equal(initializations + 1, UnityServices.Initializations);
    }
}
