/*
 * Drives the Quacker feed scene through whole rounds. Each test builds a scene from a list of
 * posts, accepts the update pop-up, clicks a post's action buttons and drags posts upward. It then
 * reads the followers text, the stat values, the strike marks, the end text, the stars and the
 * "quacker1" events recorded by Game. Stat clamping and the stat icon's absorb animation are also
 * checked directly.
 */
using System.Collections.Generic;
using System.Linq;
using Quacker;
using StandIn;
using UnityEngine;
using Xunit;

public class QuackerTests
{
    /// <summary>
    /// Builds the posts inside the callback handed to Game.Play for QUACKER1, so the scene's
    /// objects are created while that scene index is played.
    /// </summary>
    static QuackerScene Start(List<PostData> posts)
    {
        var scene = new QuackerScene();
        Game.Play(SceneIndexes.QUACKER1, () => scene.Build(posts));
        return scene;
    }

    [Fact]
    public void TheFeedPlaysFromTheUpdatePopUpToTheEnd()
    {
        bool? finished = null;
        // The handler is kept in a local so it can be removed at the end. finished stays null
        // unless OnFinish fires, so Assert.True(finished) passes only if it fired with true.
        FakeNewsGameplayManager.FinishEvent onFinish = win => finished = win;
        FakeNewsGameplayManager.OnFinish += onFinish;
        // As the theory below shows, liking a post built with 2 and 1 adds 2 popularity and 1
        // toxicity.
        var posts = new List<PostData> { QuackerScene.Post("post_verdadero", 2, 1, false), QuackerScene.Post("post_falso", 3, 2, true) };
        QuackerScene scene = Start(posts);
        Assert.Equal(AppManager.AppState.Gameplay, AppManager.Instance.state);
        // Before the update is accepted, the pop-up's animator has only had "PopUp in" triggered,
        // its continue button is not yet interactable, no post is current, and followers read 5.
        Assert.Equal("PopUp in", scene.update.GetComponent<Animator>().LastTrigger);
        Assert.False(scene.updateContinue.interactable);
        Assert.Null(scene.manager.currentPost);
        Assert.Equal("5", scene.followers.text);

        scene.AcceptUpdate();
        Post first = scene.manager.currentPost;
        Assert.Same(posts[0], first.postData);
        Assert.True(scene.eula.activeSelf);
        Assert.False(first.isDuringInOutAnimation);
        // A y within 0.1 below the default position means the post's entry animation has settled.
        Assert.InRange(first.transform.position.y, first.defaultPosition.y - 0.1f, first.defaultPosition.y);

        // Liking the true post raises followers from 5 to 7 and toxicity to 1, and marks the post
        // ready to leave. One event naming the post is recorded.
        scene.ClickButton(PostButton.ActionButtonType.LIKE);
        Assert.Equal("7", scene.followers.text);
        Assert.Equal(1, scene.stats.toxicity.value);
        Assert.True(first.isReadyToLeave);
        Assert.Equal("post_verdadero", Game.Events("quacker1").Single().parameters["quacker1Post"]);

        scene.DragUp(0.5f);    // not past the top: it stays
        Assert.Same(first, scene.manager.currentPost);
        // A 4-unit drag carries the post past the top, so the next post becomes current.
        scene.DragUp(4f);
        Post second = scene.manager.currentPost;
        Assert.NotSame(first, second);
        Assert.Same(posts[1], second.postData);
        Host.Run(0.6f);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the first
        // post was destroyed within 0.6 seconds.
        Assert.True(first == null);

        // Liking the fake post costs a strike, lights the first strike mark and shows the warning
        // notification.
        scene.ClickButton(PostButton.ActionButtonType.LIKE);
        Assert.Equal(1, scene.stats.strikes.value);
        Assert.True(scene.strikeMarks[0].activeSelf);
        Assert.Equal("¡Ojo! Antes de reaccionar, comprueba si la noticia es falsa.", scene.notification.text);
        scene.DragUp(4f);

        // Dragging away the last post ends the game as a win with one strike, which gives two
        // stars and two events, one per post.
        Assert.True(scene.manager.gameEnded);
        Assert.True(finished);
        Assert.Equal("¡Bien! Solo un despiste.", scene.endText.text);
        Assert.Equal(2, scene.stars.Count(s => s.activeSelf));
        Assert.Equal(2, Game.Events("quacker1").Count);
        // OnFinish is static, so the handler would outlive this test unless it is removed.
        FakeNewsGameplayManager.OnFinish -= onFinish;
    }

    [Fact]
    public void AStatAtItsLimitLosesTheGame()
    {
        // Liking the first post adds 10 toxicity, which is enough for SomeStatReachedMinValue to
        // report true.
        QuackerScene scene = Start(new List<PostData> { QuackerScene.Post("post_odio", 1, 10, false), QuackerScene.Post("post_otro", 1, 1, false) });
        scene.AcceptUpdate();
        scene.ClickButton(PostButton.ActionButtonType.LIKE);
        Assert.True(scene.stats.SomeStatReachedMinValue());
        // The game ends on this drag even though a second post remains, with the suspension text
        // and no stars.
        scene.DragUp(4f);
        Assert.True(scene.manager.gameEnded);
        Assert.Equal("Tu cuenta ha sido suspendida.", scene.endText.text);
        Assert.DoesNotContain(scene.stars, s => s.activeSelf);
    }

    /// <summary>
    /// Each row gives the action, whether the post is fake, the popularity change, the toxicity and
    /// the strikes. A strike comes from reporting a true post or from liking or disliking a fake
    /// one.
    /// </summary>
    [Theory]
    [InlineData(PostButton.ActionButtonType.LIKE, false, 2, 1, 0)]
    [InlineData(PostButton.ActionButtonType.DISLIKE, false, -2, 0, 0)]
    [InlineData(PostButton.ActionButtonType.REPORT, false, 0, 0, 1)]
    [InlineData(PostButton.ActionButtonType.LIKE, true, 2, 1, 1)]
    [InlineData(PostButton.ActionButtonType.DISLIKE, true, -2, 0, 1)]
    [InlineData(PostButton.ActionButtonType.REPORT, true, 0, 0, 0)]
    public void EachActionChangesTheStatsAndStrikesByThePost(PostButton.ActionButtonType action, bool fake, int popularity, int toxicity, int strikes)
    {
        QuackerScene scene = Start(new List<PostData> { QuackerScene.Post("post", 2, 1, fake) });
        scene.AcceptUpdate();
        scene.ClickButton(action);
        // Popularity starts at 5, the same figure the followers text shows.
        Assert.Equal(5 + popularity, scene.stats.popularity.value);
        Assert.Equal(toxicity, scene.stats.toxicity.value);
        Assert.Equal(strikes, scene.stats.strikes.value);
        var report = Assert.Single(Game.Events("quacker1")).parameters;
        Assert.Equal(action.ToString(), report["quacker1Action"]);
        Assert.Equal("post", report["quacker1Post"]);

        scene.ClickButton(PostButton.ActionButtonType.LIKE);    // one action a post
        Assert.Single(Game.Events("quacker1"));
    }

    [Fact]
    public void StatsClampAndFlagTheirLimit()
    {
        // A popularity of 5 minus 7 clamps to 0 and counts as its limit. Toxicity, built with
        // true, has its limit at the top instead.
        var popularity = new Stat(0, 10, 5, false);
        popularity.AddAmount(-7);
        Assert.Equal(0, popularity.value);
        Assert.True(popularity.HasReachedMinValue());
        var toxicity = new Stat(0, 10, 0, true);
        toxicity.AddAmount(-3);
        Assert.False(toxicity.HasReachedMinValue());
        // The earlier -3 clamped at 0, so +12 gives 12, which clamps to 10. Without the clamp at 0
        // the result would have been 9.
        toxicity.AddAmount(12);
        Assert.Equal(10, toxicity.value);
        Assert.True(toxicity.HasReachedMinValue());
        Assert.Equal(0, toxicity.InverseValue());
    }

    [Fact]
    public void AStatIconSwellsAlongItsCurveWhileItAbsorbsPointsAndEndsAtItsSize()
    {
        QuackerScene scene = Start(new List<PostData> { QuackerScene.Post("post", 2, 1, false) });
        // The curve peaks at 1 halfway through, and sizeToAdd is 0.5. At 0.5 seconds the scale is
        // therefore about 1 + 0.5 × 1 = 1.5, and after the full second it is back to one.
        var icon = scene.followers.gameObject.AddComponent<StatAbsorbingAnimation>();
        Host.Set(icon, "curve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)));
        Host.Set(icon, "sizeToAdd", 0.5f);
        Host.Set(icon, "animationTime", 1f);
        // One step runs a frame on the new component before its animation is started.
        Host.Step();
        Host.Call(icon, "StartAbsorbAnimation");
        Host.Run(0.5f);
        Assert.InRange(icon.transform.localScale.x, 1.45f, 1.5f);
        Host.Run(0.6f);
        Assert.Equal(Vector3.one, icon.transform.localScale);
    }

    [Fact]
    public void APostCannotBeClickedOrDraggedWhileTheConditionsAreOpen()
    {
        QuackerScene scene = Start(new List<PostData> { QuackerScene.Post("post", 2, 1, false), QuackerScene.Post("post2", 2, 1, false) });
        scene.AcceptUpdate();
        Post post = scene.manager.currentPost;
        Vector3 rest = post.transform.position;
        // While the conditions panel is open, a click records no event and a drag leaves the post
        // where it rests. Once the panel is closed, clicks work again.
        scene.conditions.OpenConditionsPanel();
        scene.ClickButton(PostButton.ActionButtonType.LIKE);
        Assert.Empty(Game.Events("quacker1"));
        scene.DragUp(4f);
        Assert.Equal(rest, post.transform.position);

        scene.conditions.CloseConditionsPanel();
        scene.ClickButton(PostButton.ActionButtonType.LIKE);
        Assert.Single(Game.Events("quacker1"));
    }
}
