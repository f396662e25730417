using Xunit;

public class LauncherTests
{
    [Fact]
    public void FirstRunFadesToTheQuestionnaireAndLaterRunsToTheMainMenu()
    {
        Game.Launch();
        Assert.Equal((int)SceneIndexes.FORM, Game.ActiveScene);

        Game.Launch(beforeStart: () => SaveState.SaveFormAnswered());
        Assert.Equal((int)SceneIndexes.MAIN_MENU, Game.ActiveScene);
    }
}
