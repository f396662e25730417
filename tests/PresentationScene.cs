// Test helper: the objects of the presentation scene with their serialized fields, as the scene
// file holds them: the data, the slide with its bullets and answers, the talk minigame (maze,
// ball, attention area, meter, results, talk button), the tutorial and the end panel.
using System.Collections.Generic;
using System.Linq;
using Presentation;
using Spine.Unity;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds the objects a test needs after Build: the slide, the data, the maze parts, the attention,
/// the results, the panels and the buttons. Build creates the whole hierarchy and fills these
/// fields as it goes.
/// </summary>
public class PresentationScene
{
    public Slide slide;
    public PresentationDataParser data;
    public PresentationAnswersManager answers;
    public PresentationMaze maze;
    public ObstaclesCreator creator;
    public PresentationBallController ball;
    public AttentionArea area;
    public Attention attention;
    public SlideResultsManager results;
    public RepeatSlideOptions repeat;
    public GameObject talkMinigame, pressAnyKey, tutorialPanel, endPanel;
    public Button talkButton;
    public TMP_Text title, endText;
    /// <summary>
    /// Filled by Game.EndPanel in Build. The presentation test counts the active entries against
    /// the final result.
    /// </summary>
    public List<GameObject> stars = new List<GameObject>();
    public MinigameTutorialButton tutorial;

    /// <summary>
    /// A straight curve from (0,0) to (1,1), used for every animation-curve field, so each curve
    /// returns its input unchanged on 0 to 1.
    /// </summary>
    static AnimationCurve Linear() { return AnimationCurve.Linear(0, 0, 1, 1); }
    static GameObject Child(Transform parent, string name, params System.Type[] types) { return Game.Child(parent, name, types); }

    /// <summary>
    /// Builds the bullet-point prefab. It has a Text child for the question, and it holds a blank
    /// answer prefab whose children are, in order, Empty, Answer and a disabled Icon. The tests
    /// read the chosen answer at child 1 of a blank, so this order matters.
    /// </summary>
    static BulletPoint BulletPrefab()
    {
        var blank = Host.Prefab(new GameObject("Blank"));
        Child(blank.transform, "Empty");
        Child(blank.transform, "Answer", typeof(TextMeshProUGUI));
        Child(blank.transform, "Icon", typeof(Image)).GetComponent<Image>().enabled = false;
        var bullet = Host.Prefab(new GameObject("Bullet"));
        var text = Child(bullet.transform, "Text", typeof(TextMeshProUGUI));
        var script = bullet.AddComponent<BulletPoint>();
        Host.Set(script, "text", text.GetComponent<TMP_Text>());
        Host.Set(script, "answerBlankSpacePrefab", blank.transform);
        foreach (string icon in new[] { "correctIcon", "incorrectIcon", "correctIconHighlight", "incorrectIconHighlight" })
            Host.Set(script, icon, Sprite.Blank(icon));
        return script;
    }

    /// <summary>
    /// Builds the obstacle floor prefab. Each side gets a wall with a 1 by 0.3 collider, offset by
    /// +0.5 on the left and -0.5 on the right, plus a graphic with an End child. The left and right
    /// references are assigned by comparing the side name.
    /// </summary>
    static ObstacleFloor FloorPrefab()
    {
        var floor = Host.Prefab(new GameObject("Floor"));
        var script = floor.AddComponent<ObstacleFloor>();
        foreach (string side in new[] { "Left", "Right" })
        {
            var wall = Child(floor.transform, side + "Wall", typeof(Image), typeof(BoxCollider2D));
            wall.GetComponent<BoxCollider2D>().size = new Vector2(1f, 0.3f);
            wall.GetComponent<BoxCollider2D>().offset = new Vector2(side == "Left" ? 0.5f : -0.5f, 0);
            var wallScript = wall.AddComponent<ObstacleWall>();
            var graphic = Child(floor.transform, side + "Graphic", typeof(Image));
            Child(graphic.transform, "End", typeof(Image));
            if (side == "Left") { script.leftObstacle = wallScript; script.leftGraphic = (RectTransform)graphic.transform; }
            else { script.rightObstacle = wallScript; script.rightGraphic = (RectTransform)graphic.transform; }
        }
        // One floor sprite of 100x30 and one end sprite of 30x30, so every floor uses the same
        // sources.
        script.floorSources = new List<Sprite> { Sprite.Blank("floor", 100, 30) };
        script.endPartSources = new List<Sprite> { Sprite.Blank("end", 30, 30) };
        Host.Set(script, "holeAnimCurve", Linear());
        return script;
    }

    /// <summary>
    /// Builds the correction icon prefab with an Animator. Build registers an animation event on
    /// exactly such objects, so the icon gets its DestroyObject call.
    /// </summary>
    static CorrectionIconFeedback IconPrefab()
    {
        var icon = Host.Prefab(new GameObject("Correction", typeof(Animator)));
        Child(icon.transform, "Icon", typeof(Image));
        Child(icon.transform, "Glow", typeof(Image));
        var script = icon.AddComponent<CorrectionIconFeedback>();
        Host.Set(script, "correctIconSource", Sprite.Blank("tick"));
        Host.Set(script, "incorrectIconSource", Sprite.Blank("cross"));
        return script;
    }

    /// <summary>
    /// Creates the presentation scene in dependency order: the controller and its data, Julia, the
    /// results, the answers, the talk minigame, the meter, the repeat options, the maze creator,
    /// the end panel, the tutorial, and last the slide. Back-references to the slide are set only
    /// at the end, once it exists.
    /// </summary>
    public void Build()
    {
        new GameObject("EventSystem", typeof(EventSystem));
        var controller = new GameObject("GameController") { tag = "GameController" };
        data = controller.AddComponent<PresentationDataParser>();
        // The data parser reads the test presentation file from Resources, which supplies the
        // slide titles and answers the tests expect.
        Host.Set(data, "dataFile", Resources.Load<TextAsset>("Presentation/presentacion_prueba"));
        controller.AddComponent<AnalyticsPresentation>();

        var root = new GameObject("Presentation");
        var julia = Child(root.transform, "Julia", typeof(Animator), typeof(Image));
        var juliaSkeleton = Child(julia.transform, "Skeleton", typeof(SkeletonGraphic));
        juliaSkeleton.SetActive(false);
        var juliaTalk = julia.AddComponent<JuliaTalkPresentation>();
        Host.Set(juliaTalk, "juliaThinkingImg", julia.GetComponent<Image>());
        Host.Set(juliaTalk, "skeletonGraphic", juliaSkeleton.GetComponent<SkeletonGraphic>());
        var music = Child(root.transform, "Music").AddComponent<BackgroundMusicManager>();

        // Results, before the slide that highlights them
        var resultsObject = Child(root.transform, "Results");
        var result = Host.Prefab(new GameObject("Result"));
        Child(result.transform, "Fill", typeof(Image));
        var group = Child(resultsObject.transform, "Group", typeof(HorizontalLayoutGroup));
        group.GetComponent<HorizontalLayoutGroup>().spacing = 50;
        results = resultsObject.AddComponent<SlideResultsManager>();
        Host.Set(results, "resultPrefab", result.transform);
        Host.Set(results, "connectionBar", (RectTransform)Child(resultsObject.transform, "Bar").transform);
        Host.Set(results, "resultsGroup", group.transform);
        // Four result colours in the order red, orange, yellow, green.
        Host.Set(results, "resultColorSources", new List<Color> { Color.red, new Color(1, 0.5f, 0), new Color(1, 1, 0), Color.green });
        Host.Set(results, "resultMovementCurve", Linear());
        Host.Set(results, "fusionSizeCurve", Linear());

        // Answer buttons
        var answersObject = Child(root.transform, "Answers", typeof(CanvasGroup));
        // Four answer objects, each holding a Button whose first child is the text that Answer
        // matches against. A persistent listener makes each click call AnswerClicked, and every
        // answer object starts inactive.
        for (int i = 0; i < 4; i++)
        {
            var answer = Child(answersObject.transform, "Answer" + i);
            var button = Child(answer.transform, "Button", typeof(Button), typeof(Animator), typeof(Image));
            Child(button.transform, "Text", typeof(TextMeshProUGUI));
            var script = answer.AddComponent<PresentationAnswer>();
            script.button = button.GetComponent<Button>();
            Host.Set(script, "sourceImages", new List<Sprite> { Sprite.Blank("paper") });
            Host.Set(script, "circleSelected", Child(answer.transform, "Circle", typeof(Image)).GetComponent<Image>());
            script.button.onClick.AddPersistentListener(script, "AnswerClicked");
            answer.SetActive(false);
        }
        answers = answersObject.AddComponent<PresentationAnswersManager>();

        // Talk minigame: Presentation > TalkMinigame > Holder > Maze
        talkMinigame = Child(root.transform, "TalkMinigame", typeof(Animator));
        var holder = Child(talkMinigame.transform, "Holder");
        var mazeObject = Child(holder.transform, "Maze");
        var borders = Child(mazeObject.transform, "Borders");
        foreach (string side in new[] { "Left", "Right" })
            ((RectTransform)Child(borders.transform, side).transform).sizeDelta = new Vector2(0.2f, 10f);
        Child(mazeObject.transform, "Obstacles");
        var goal = Child(mazeObject.transform, "Goal line", typeof(BoxCollider2D));
        goal.GetComponent<BoxCollider2D>().size = new Vector2(6f, 0.2f);
        var goalLine = goal.AddComponent<GoalLine>();
        var line = Child(holder.transform, "StartingLine");
        // The starting line sits at y 2 and the ball at y 4, so the ball begins above the line
        // that both the ball and the attention area take as ballFallsUntilThisLine.
        line.transform.position = new Vector3(0, 2, 0);

        var ballObject = Child(holder.transform, "Ball", typeof(CircleCollider2D));
        ballObject.transform.position = new Vector3(0, 4, 0);
        ballObject.GetComponent<CircleCollider2D>().radius = 0.2f;
        ((RectTransform)ballObject.transform).sizeDelta = new Vector2(0.4f, 0.4f);
        Child(ballObject.transform, "Bulb", typeof(Image));
        ball = ballObject.AddComponent<PresentationBallController>();
        Host.Set(ball, "ballMaxSpeed", 4f);
        Host.Set(ball, "fallSpeedDefault", 1f);
        Host.Set(ball, "ballFallsUntilThisLine", line.transform);
        Host.Set(ball, "bulbOff", Sprite.Blank("bulbOff"));
        Host.Set(ball, "bulbOn", Sprite.Blank("bulbOn"));
        // Public tuning values for the fall: the falling speed is capped at 3, gravity is 9.8 and
        // the bounce velocity is 2.
        ball.maxFallSpeed = 3f; ball.gravity = 9.8f; ball.snapVelocityAtBounce = 2f;
        Host.Set(goalLine, "ball", ballObject);

        var areaObject = Child(holder.transform, "AttentionArea", typeof(Image), typeof(BoxCollider2D));
        // The area collider is 6 wide, matching maze.mazeWidth and the goal collider. The area
        // object starts inactive.
        areaObject.GetComponent<BoxCollider2D>().size = new Vector2(6f, 1f);
        var indicator = Child(holder.transform, "Indicator").AddComponent<AttentionAreaIndicator>();
        Host.Set(indicator, "indicator", Child(indicator.transform, "Arrow").transform);
        area = areaObject.AddComponent<AttentionArea>();
        area.speed = 0.3f;
        Host.Set(area, "ballFallsUntilThisLine", line.transform);
        Host.Set(area, "julia", juliaTalk);
        Host.Set(area, "indicator", indicator);
        Host.Set(area, "animationCurve", Linear());
        Host.Set(area, "rightWheel", Child(areaObject.transform, "RightWheel").transform);
        Host.Set(area, "leftWheel", Child(areaObject.transform, "LeftWheel").transform);
        areaObject.SetActive(false);

        attention = controller.AddComponent<Attention>();
        Host.Set(attention, "ball", ball);
        Host.Set(attention, "area", area);
        Host.Set(attention, "attentionChangeSpeedLinear", 0.4f);

        var meterObject = Child(root.transform, "Meter", typeof(Animator));
        var meter = meterObject.AddComponent<AttentionMeter3>();
        Host.Set(meter, "attention", attention);
        Host.Set(meter, "results", results);
        Host.Set(meter, "classmatesIndicator", Child(meterObject.transform, "Classmates", typeof(Image)).GetComponent<Image>());
        Host.Set(meter, "arrow", Child(meterObject.transform, "Arrow").transform);
        Host.Set(meter, "engagedStateConversion", Linear());
        Host.Set(meter, "wheel1", Child(meterObject.transform, "Wheel1").transform);
        Host.Set(meter, "wheel2", Child(meterObject.transform, "Wheel2").transform);

        // Repeat is child 0 and Continue is child 1. The tests click them through GetChild(0) and
        // GetChild(1), so this order must stay.
        var repeatObject = Child(root.transform, "RepeatOptions");
        var repeatButton = Child(repeatObject.transform, "Repeat", typeof(Button)).GetComponent<Button>();
        var continueButton = Child(repeatObject.transform, "Continue", typeof(Button)).GetComponent<Button>();
        repeat = repeatObject.AddComponent<RepeatSlideOptions>();
        repeatButton.onClick.AddPersistentListener(repeat, "RepeatSlide");
        continueButton.onClick.AddPersistentListener(repeat, "ContinueToNextSlide");

        pressAnyKey = Child(root.transform, "PressAnyKey");
        pressAnyKey.SetActive(false);
        maze = mazeObject.AddComponent<PresentationMaze>();
        maze.mazeWidth = 6f;
        maze.goalLine = goalLine;
        maze.ball = ball;
        Host.Set(maze, "talkMinigameAnimator", talkMinigame.GetComponent<Animator>());
        Host.Set(maze, "panelInputTutorial", pressAnyKey);
        Host.Set(maze, "attentionArea", area);
        Host.Set(maze, "juliaAnimator", julia.GetComponent<Animator>());
        Host.Set(maze, "meter3", meter);
        Host.Set(maze, "repeatSlideOptions", repeat);
        // The ball and the area get their maze reference only after the maze component exists,
        // closing the circle between these components.
        Host.Set(ball, "maze", maze);
        Host.Set(area, "maze", maze);

        var talkObject = Child(root.transform, "TalkButton", typeof(Animator));
        var talkButtonObject = Child(talkObject.transform, "Button", typeof(Button), typeof(Image));
        talkButton = talkButtonObject.GetComponent<Button>();
        var talk = talkObject.AddComponent<TalkButtonController>();
        Host.Set(talk, "rightWheel", Child(talkObject.transform, "RightWheel").transform);
        Host.Set(talk, "leftWheel", Child(talkObject.transform, "LeftWheel").transform);
        Host.Set(talk, "talkMinigameAnimator", talkObject.GetComponent<Animator>());
        Host.Set(talk, "buttonTransform", talkButtonObject.transform);

        // The creator's values drive the maze layout. A correct answer gets a 1.6 hole and an
        // incorrect one a 0.7 hole, which the tests assert. Floors are 2 apart.
        creator = mazeObject.AddComponent<ObstaclesCreator>();
        Host.Set(creator, "obstacleFloorPrefab", FloorPrefab());
        Host.Set(creator, "talkMinigameAnimator", talkMinigame.GetComponent<Animator>());
        Host.Set(creator, "talkButton", talk);
        Host.Set(creator, "obstacleCorrectionFeedbackPrefab", IconPrefab());
        Host.Set(creator, "correctWidth", 1.6f);
        Host.Set(creator, "incorrectWidth", 0.7f);
        Host.Set(creator, "defaultWidth", 0f);
        Host.Set(creator, "correctMinOffset", 0.5f); Host.Set(creator, "correctMaxOffset", 0.9f);
        Host.Set(creator, "incorrectMinOffset", 1.7f); Host.Set(creator, "incorrectMaxOffset", 2.2f);
        Host.Set(creator, "distanceBetweenFloors", 2f);
        Host.Set(creator, "distanceToZoomInFromFirstObstacle", 1f);
        talkButton.onClick.AddPersistentListener(creator, "StartTalkMinigame");
        // Every Animator with a CorrectionIconFeedback gets an "Icon Out" event at 0.3 that calls
        // DestroyObject. The test expects no icons left once the maze is ready.
        Animator.AddEvent(a => a.GetComponent<CorrectionIconFeedback>() != null, "Icon Out", "DestroyObject", 0.3f);
        // The minigame starts inactive, and the tests expect it active once a slide is answered.
        talkMinigame.SetActive(false);

        // End panel and tutorial
        var end = Game.EndPanel(root.transform, stars, out endPanel, out endText);
        var conditions = controller.AddComponent<EndGameConditions1>();
        Host.Set(conditions, "resultsManager", results);
        Host.Set(conditions, "endGamePanel", end);

        tutorialPanel = Child(root.transform, "TutorialPhase1");
        tutorialPanel.SetActive(false);
        tutorial = Child(root.transform, "TutorialButton", typeof(Button)).AddComponent<MinigameTutorialButton>();
        // The "?" button calls OpenTutorial with 1, the first panel of the two in tutorialPanels.
        tutorial.GetComponent<Button>().onClick.AddPersistentListener(tutorial, "OpenTutorial", 1);    // the "?" button
        Host.Set(tutorial, "tutorialPanels", new List<GameObject> { tutorialPanel, Child(root.transform, "TutorialPhase2") });

        // The slide
        var slideObject = Child(root.transform, "Slide");
        title = Child(slideObject.transform, "Title", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
        slide = slideObject.AddComponent<Slide>();
        Host.Set(slide, "title", title);
        Host.Set(slide, "bulletsParent", Child(slideObject.transform, "Bullets").transform);
        Host.Set(slide, "bulletPrefab", BulletPrefab());
        Host.Set(slide, "thoughtsBackground", Child(slideObject.transform, "Thoughts", typeof(Image)).GetComponent<Image>());
        slide.answersManager = answers;
        Host.Set(slide, "mazeCreator", creator);
        Host.Set(slide, "talkMinigame", talkMinigame);
        slide.endGamePanel = end;
        Host.Set(slide, "juliaAnimator", julia.GetComponent<Animator>());
        slide.musicManager = music;
        Host.Set(slide, "resultsManager", results);
        slide.tutorialScript = tutorial;
        // Back-references from the maze, the repeat options, the results and the attention to the
        // finished slide.
        maze.slide = slide;
        Host.Set(repeat, "slideScript", slide);
        Host.Set(repeat, "maze", maze);
        Host.Set(repeat, "attention", attention);
        Host.Set(repeat, "resultsManager", results);
        Host.Set(results, "slideScript", slide);
        Host.Set(attention, "slide", slide);
    }

    /// <summary>Clicks the answer button that shows the given text.</summary>
    public void Answer(string text)
    {
        // Takes the first answer button whose first child's text equals the given text. First
        // throws if no button matches, which fails the test. After the click, 0.7 seconds are run.
        Button button = answers.GetComponentsInChildren<PresentationAnswer>().Select(a => a.button)
            .First(b => b.transform.GetChild(0).GetComponent<TMP_Text>().text == text);
        button.Click();
        Host.Run(0.7f);
    }

    /// <summary>
    /// Another name for the repeat field.
    /// </summary>
    public RepeatSlideOptions Options { get { return repeat; } }
}
