/*
 * Plays the presentation scene built by PresentationScene and drives its loop the way a player
 * would: tutorial, answers, talking, steering the ball through the maze, then repeating or
 * continuing, and the end stars with their analytics events. AnswerSlide waits for the maze after
 * the clicks. TalkThroughMaze presses the keys and steers with SteerTo, one frame of axis input
 * per target, until the repeat options show. Further tests check that the tutorial opens by itself
 * only once and that the data file parser reads slides and skips bad keywords.
 */
using System.Linq;
using Presentation;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PresentationTests
{
    PresentationScene scene;

    /// <summary>
    /// Each test calls this first. It creates a fresh scene object and plays the presentation scene
    /// with its Build as the build step.
    /// </summary>
    void Start()
    {
        scene = new PresentationScene();
        Game.Play(SceneIndexes.PRESENTATION_PROTO, scene.Build);
    }

    static float HoleX(ObstacleFloor floor) { return floor.GetHoleWorldPosition().x; }

    /// <summary>Steers the ball with the Horizontal axis toward x for one frame.</summary>
    void SteerTo(float x)
    {
        // Turns the distance to x into full left, full right or zero. Example: ball at 1.0 and
        // target 0.2 give d = -0.8, so the axis is -1. Within 0.05 of the target the axis is 0.
        float d = x - scene.ball.transform.position.x;
        Input.SetAxis("Horizontal", Mathf.Abs(d) < 0.05f ? 0f : Mathf.Sign(d));
        Host.Step();
    }

    /// <summary>Answers the slide and waits for the maze: the holes open by correctness and the talk button comes in.</summary>
    void AnswerSlide(params string[] answers)
    {
        // Waits 0.3 seconds before answering. After the answers, one floor is expected per answer,
        // and 4.5 more seconds pass for the talk button to come in.
        Host.Run(0.3f);
        foreach (string answer in answers) scene.Answer(answer);
        Host.Run(0.5f);
        Assert.True(scene.talkMinigame.activeSelf);
        Assert.Equal(answers.Length, scene.maze.floors.Count);
        Assert.True(scene.maze.goalLine.gameObject.activeSelf);
        Host.Run(4.5f);
    }

    /// <summary>Talks, steers the ball through the maze and waits for the slide's result.</summary>
    void TalkThroughMaze()
    {
        // Space is held for one frame. The maze must then be back at scale 1 with the input prompt
        // shown, and a single right-arrow frame hides the prompt and starts the fall.
        Input.Press(KeyCode.Space);
        Host.Step();
        Input.Release(KeyCode.Space);
        Assert.True(Host.RunUntil(() => scene.pressAnyKey.activeSelf, 3f));
        Assert.Equal(1f, scene.maze.transform.localScale.x, 3);
        Input.Press(KeyCode.RightArrow);
        Host.Step();
        Input.Release(KeyCode.RightArrow);
        Assert.False(scene.pressAnyKey.activeSelf);
        Assert.True(scene.ball.fall);

        // First against a wall, then through each hole in turn
        ObstacleFloor first = scene.maze.floors[0];
        while (!first.hit && Time.time < 1000f) SteerTo(HoleX(first) > 0 ? HoleX(first) - 2f : HoleX(first) + 2f);
        Assert.True(first.hit);
        bool lit = false;
        Assert.True(Host.RunUntil(() =>
        {
            lit |= scene.ball.isOn;
            // A floor counts as not yet passed while it lies below the ball's y plus 0.4. When
            // none is left, the ball is steered to x 0.
            ObstacleFloor next = scene.maze.floors.FirstOrDefault(f => f.transform.position.y < scene.ball.transform.position.y + 0.4f);    // not yet passed
            SteerTo(next != null ? HoleX(next) : 0f);
            return scene.ball.fase == PresentationBallController.Fase.end;
        }, 20f));
        Input.SetAxis("Horizontal", 0f);
        Assert.True(lit);    // the bulb lights in the attention area
        Assert.True(Host.RunUntil(() => scene.repeat.transform.GetChild(0).gameObject.activeSelf, 10f));
    }

    static void Click(Transform button)
    {
        button.GetComponent<Button>().Click();
        Host.Step();
    }

    [Fact]
    public void SlidesAreAnsweredTalkedThroughTheMazeRepeatedAndScored()
    {
        Start();
        Assert.True(scene.tutorialPanel.activeSelf);
        Assert.Equal(AppManager.AppState.Pause, AppManager.Instance.state);
        scene.tutorial.CloseTutorial();
        Assert.Equal(AppManager.AppState.Gameplay, AppManager.Instance.state);
        Assert.Equal("La gripe", scene.title.text);
        BulletPoint bullet = scene.slide.bulletpoints.Single();
        Assert.Equal("La gripe es...", bullet.transform.GetChild(0).GetComponent<TMP_Text>().text);
        Assert.Equal(2, bullet.GetNumberOfAnswerObjects());

        Host.Run(0.3f);
        scene.Answer("un virus");
        Assert.Equal("un virus", bullet.transform.GetChild(1).GetChild(1).GetComponent<TMP_Text>().text);
        scene.Answer("una bacteria");
        Assert.True(bullet.GetIfAnswerObjectIsCorrect(0));
        Assert.False(bullet.GetIfAnswerObjectIsCorrect(1));
        Host.Run(5f);
        // The correct first answer gets the wide hole, 1.6, and the incorrect second answer the
        // narrow one, 0.7.
        Assert.Equal(1.6f, scene.maze.floors[0].HoleWidth, 3);    // correct answers get the wide hole
        Assert.Equal(0.7f, scene.maze.floors[1].HoleWidth, 3);
        Assert.Equal("TalkButtonEnter", scene.talkButton.transform.parent.GetComponent<Animator>().LastTrigger);
        Assert.Empty(Object.FindObjectsOfType<CorrectionIconFeedback>());

        TalkThroughMaze();
        var slideReport = Assert.Single(Game.Events("slide")).parameters;
        Assert.Equal("pres_titulo_1", slideReport["slide_id"]);
        // The answer keys of the slide are joined with a comma after each one.
        Assert.Equal("pres_correcta_1,pres_incorrecta_1,", slideReport["slideAnswer"]);
        Assert.Equal(scene.results.slideResults[0].engagedColor.ToString(), slideReport["slideScore"]);
        Assert.NotEqual(0.25f, scene.attention.value);

        Click(scene.repeat.transform.GetChild(0));    // repeat: the same slide, the attention it had before
        Assert.Equal(0.25f, scene.attention.value);
        Assert.False(scene.talkMinigame.activeSelf);
        Assert.False(scene.repeat.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("La gripe", scene.title.text);
        AnswerSlide("un virus", "contagiosa");
        Assert.Equal(1.6f, scene.maze.floors[1].HoleWidth, 3);
        TalkThroughMaze();
        float attentionAfterFirstSlide = scene.attention.value;

        Click(scene.repeat.transform.GetChild(1));    // continue
        Assert.Equal("Cómo evitarla", scene.title.text);
        AnswerSlide("lávate las manos");
        TalkThroughMaze();
        Assert.Equal(3, Game.Events("slide").Count);
        // The attention value stored at the end of the last slide equals the value reached after
        // the first slide's repeated run.
        Assert.Equal(attentionAfterFirstSlide, (float)Host.Get(scene.attention, "valueAtEndOfLastSlide"));

        Click(scene.repeat.transform.GetChild(1));    // after the last slide the results fuse into the stars
        Assert.True(Host.RunUntil(() => scene.endPanel.activeSelf, 5f));
        // Example: engagedColor values 3, 2 and 3 average 2.67 and round to 3 stars. presGO is
        // expected true only when that result is 0.
        int expected = Mathf.RoundToInt(scene.results.slideResults.Average(r => (float)(int)r.engagedColor));
        Assert.Equal(expected, scene.results.finalEngagedLevelResultValue);
        Assert.Equal(expected, scene.stars.Count(s => s.activeSelf));
        var pres = Assert.Single(Game.Events("pres")).parameters;
        Assert.Equal(expected, pres["presStars"]);
        Assert.Equal(expected == 0, pres["presGO"]);
        Assert.Equal(1, pres["presTuto"]);
    }

    [Fact]
    public void TheTutorialOpensOnceByItselfAndOnDemandAndIsCounted()
    {
        Start();
        Assert.True(scene.tutorialPanel.activeSelf);
        // Opening the tutorial is recorded in the save on the first entry. After the scene
        // reloads, the panel stays closed.
        Assert.True(SaveState.HasTutorialBeenOpened(SceneIndexes.PRESENTATION_PROTO, 1));
        scene.tutorial.CloseTutorial();
        Assert.False(scene.tutorialPanel.activeSelf);
        Assert.Equal(AppManager.AppState.Gameplay, AppManager.Instance.state);

        Host.Run(1f);
        SceneLoader.Instance.FadeWhiteToScene((int)SceneIndexes.PRESENTATION_PROTO);
        Game.RunUntilScene((int)SceneIndexes.PRESENTATION_PROTO);
        scene.slide = Object.FindObjectOfType<Slide>();
        scene.tutorial = Object.FindObjectOfType<MinigameTutorialButton>();
        GameObject panel = scene.tutorial.transform.parent.Find("TutorialPhase1").gameObject;
        Assert.False(panel.activeSelf);
        Assert.Equal(AppManager.AppState.Gameplay, AppManager.Instance.state);

        scene.tutorial.GetComponent<Button>().Click();
        Assert.True(panel.activeSelf);
        Assert.Equal(AppManager.AppState.Pause, AppManager.Instance.state);
        scene.tutorial.GetComponent<Button>().Click();    // a second open while it is open
        scene.tutorial.CloseTutorial();
        Assert.Equal(AppManager.AppState.Gameplay, AppManager.Instance.state);
        Assert.Equal(2, AnalyticsPresentation.Instance.timesOpenedTutorial);
    }

    [Fact]
    public void TheDataFileGivesSlidesQuestionsAndAnswersAndSkipsWrongKeywords()
    {
        Game.Launch();
        PresentationDataParser parser = null;
        Host.Build(() =>
        {
            parser = new GameObject("Data").AddComponent<PresentationDataParser>();
            Host.Set(parser, "dataFile", new TextAsset("slide;t1\nquestion;q1\na;b\nc\ntitle;oops\nslide;t2\nquestion;q2\n;d;\ne;f"));
        });
        Assert.Equal(2, parser.slides.Count);
        Assert.Equal("t1", parser.slides[0].title);
        Assert.Equal("q1", parser.slides[0].bulletPoints[0].question);
        Assert.Equal(new[] { "a", "b" }, parser.GetCorrectAnswers(0, 0).Select(a => a.answer));
        Assert.Equal(new[] { "d" }, parser.GetCorrectAnswers(1, 0).Select(a => a.answer));
        Assert.Equal(3, parser.slides[1].bulletPoints[0].answers.Count);
        Assert.False(parser.slides[0].bulletPoints[0].answers[2].isCorrect);
        Assert.Contains(Debug.Lines, l => l.Contains("Incorrect keyword in presentationData: line 5"));
    }
}
