/*
 * Builds a two-speaker dialog scene with character assets, a balloon prefab, a blurred background,
 * a background manager and a sequencer reading two dialog files, and steps it with clicks and
 * simulated time. The tests check balloon text, type, height and stacking, expression sprites, the
 * blur weight, the background swap between tables, the delayed continue button and the fade to the
 * next scene, with or without the custom black transition. BalloonPrefab is public and static so
 * that ComicTests can reuse it for its title balloon.
 */
using System.Collections.Generic;
using System.Linq;
using Comic;
using Dialog;
using Spine.Unity;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
    SequenceManager sequencer;
    SpeakerCharacter left, right;
    SpriteRenderer background;
    PostProcessVolume blur;
    /// <summary>
    /// Blank sprites are compared by reference with Assert.Same, which shows which expression the
    /// sequencer put on a speaker's image.
    /// </summary>
    Sprite feliz = Sprite.Blank("feliz"), enfadada = Sprite.Blank("enfadada"), neutral = Sprite.Blank("neutral");
    Sprite secondBackground = Sprite.Blank("patio");

    /// <summary>
    /// After the release there is one more step, so the click's effect is visible before the next
    /// assertion runs.
    /// </summary>
    static void Click()
    {
        Input.Press(KeyCode.Mouse0);
        Host.Step();
        Input.Release(KeyCode.Mouse0);
        Host.Step();
    }

    /// <summary>
    /// Creates a CharacterObject through Host.Asset whose three named expressions share the test's
    /// blank sprites. BuildDialogScene ignores the returned object.
    /// </summary>
    CharacterObject Character(string name)
    {
        return Host.Asset<CharacterObject>(c =>
        {
            c.characterName = name;
            c.expressions = new List<CharacterObject.Expression>
            {
                new CharacterObject.Expression { name = "neutral", sprite = neutral },
                new CharacterObject.Expression { name = "feliz", sprite = feliz },
                new CharacterObject.Expression { name = "enfadada", sprite = enfadada },
            };
        });
    }

    public static GameObject BalloonPrefab()
    {
        // Balloon types are chosen by name. The "grito" type uses the sprites named shout, which
        // the first test reads back from the second balloon's Image.
        BalloonTypes types = Host.Asset<BalloonTypes>(t => Host.Set(t, "typesList", new List<BalloonTypes.BalloonType>
        {
            new BalloonTypes.BalloonType { name = "normal", bodySprite = Sprite.Blank("body"), tailSprite = Sprite.Blank("tail"), connectionSprite = Sprite.Blank("connection") },
            new BalloonTypes.BalloonType { name = "grito", bodySprite = Sprite.Blank("shout"), tailSprite = Sprite.Blank("shoutTail"), connectionSprite = Sprite.Blank("shoutConnection") },
        }));
        var prefab = Host.Prefab(new GameObject("Balloon", typeof(Image), typeof(CanvasGroup)));
        Game.Child(prefab.transform, "Text", typeof(TextMeshProUGUI));
        var tail = Game.Child(prefab.transform, "Tail");
        Game.Child(tail.transform, "TailImage", typeof(Image));
        // Connection starts inactive, and the connected-balloon test expects it to become active.
        Game.Child(tail.transform, "Connection", typeof(Image)).SetActive(false);
        var balloon = prefab.AddComponent<Balloon>();
        Host.Set(balloon, "bTypes", types);
        // The first test expects the two-line shout balloon to report a height of 120 with this
        // setting.
        Host.Set(balloon, "extraSizePerLine", 60f);
        balloon.upwardAccAnimSpeed = 10f;
        return prefab;
    }

    SpeakerCharacter Speaker(string name)
    {
        // Child order matters: Image is child 0, which the tests read for the expression sprite,
        // and Balloons is child 1, which the Balloons helper reads.
        var go = new GameObject(name, typeof(Animator));
        Game.Child(go.transform, "Image", typeof(Image));
        Game.Child(go.transform, "Balloons");
        return go.AddComponent<SpeakerCharacter>();
    }

    void BuildDialogScene(bool customTransition)
    {
        Character("Profe");
        Character("Abuela");
        Character("empty");
        // Adds an EndOfAnimation event 0.5 s into the "in" and "out" animations of every animator
        // that carries a SpeakerCharacter.
        Animator.AddEvent(a => a.GetComponent<SpeakerCharacter>() != null, "in", "EndOfAnimation", 0.5f);
        Animator.AddEvent(a => a.GetComponent<SpeakerCharacter>() != null, "out", "EndOfAnimation", 0.5f);

        left = Speaker("Left");
        right = Speaker("Right");
        var backgroundObject = new GameObject("Background", typeof(SpriteRenderer), typeof(PostProcessVolume));
        background = backgroundObject.GetComponent<SpriteRenderer>();
        blur = backgroundObject.GetComponent<PostProcessVolume>();
        // Blur starts at 0. The first test expects 1 while dialoguing and 0 again a second after
        // the first table ends.
        blur.weight = 0f;

        var manager = new GameObject("DialogManager");
        // The manager stays inactive while its components and references are wired, and it is
        // activated at the end. Its components' Awake therefore runs only once every field is set.
        manager.SetActive(false);
        var continueButton = Game.Child(manager.transform, "Continue", typeof(Button)).GetComponent<Button>();
        sequencer = manager.AddComponent<SequenceManager>();
        Host.Set(sequencer, "dialogSequenceFiles", new List<string> { "Dialog/dialogo_prueba_1", "Dialog/dialogo_prueba_2" });
        sequencer.leftCharacterObject = left.gameObject;
        sequencer.rightCharacterObject = right.gameObject;
        sequencer.continueButton = continueButton;
        sequencer.balloonPrefab = BalloonPrefab();
        var sceneManager = manager.AddComponent<DialogSceneManager>();
        Host.Set(sceneManager, "nextSceneName", SceneIndexes.ESCENA_2);
        Host.Set(sceneManager, "useCustomTransitionToNextScene", customTransition);
        if (customTransition) new GameObject("Transition").AddComponent<A1D3CustomTransition>();

        var backgroundManager = backgroundObject.AddComponent<BackgroundManager>();
        Host.Set(backgroundManager, "backgrounds", new List<Sprite> { Sprite.Blank("aula"), secondBackground });
        Host.Set(backgroundManager, "sequencer", sequencer);
        // Sequencer and background manager reference each other, so both links are set before
        // activation.
        sequencer.backgroundManager = backgroundManager;
        manager.SetActive(true);
    }

    static List<Balloon> Balloons(SpeakerCharacter speaker)
    {
        // Child 1 of a speaker is its Balloons container.
        return speaker.transform.GetChild(1).GetComponentsInChildren<Balloon>().ToList();
    }
    /// <summary>
    /// A balloon's first child holds its text component.
    /// </summary>
    static string Text(Balloon b) { return b.transform.GetChild(0).GetComponent<TMP_Text>().text; }

    [Fact]
    public void TheDialogPlaysItsTablesOnClicksAndFadesToTheNextScene()
    {
        Game.Play(SceneIndexes.A1D4_BAR, () => BuildDialogScene(false));
        // At 1.5 s the dialog has not started. The next 1.5 s passes the automatic start.
        Host.Run(1.5f);
        Assert.False(sequencer.isDialoguing);
        Host.Run(1.5f);    // starts by itself after 2 s; the speakers come in
        Assert.True(sequencer.isDialoguing);
        Assert.Equal("in", left.GetComponent<Animator>().LastTrigger);
        Assert.Equal(1f, blur.weight);
        Balloon first = Assert.Single(Balloons(left));
        Assert.Equal("Buenos días, clase.", Text(first));
        Assert.Same(feliz, left.transform.GetChild(0).GetComponent<Image>().sprite);

        Click();
        Assert.Equal(2, Balloons(left).Count);
        Balloon second = Balloons(left)[1];
        Assert.Equal("¡Silencio!\nQue empezamos.", Text(second));
        Assert.Equal("shout", second.GetComponent<Image>().sprite.name);
        // The two-line text yields a height of 120.
        Assert.Equal(120f, second.GetHeight());
        Assert.Same(enfadada, left.transform.GetChild(0).GetComponent<Image>().sprite);
        // Exactly one pop one-shot is expected after the second line.
        Assert.Single(AudioManager.Instance.GetSound("fxpop").source.OneShots);
        Host.Run(1f);
        // A second later the first balloon has risen more than 100 units above the second.
        Assert.True(first.transform.localPosition.y > second.transform.localPosition.y + 100f);

        Click();
        Assert.Equal("Hola, profe.", Text(Assert.Single(Balloons(right))));
        Assert.Same(feliz, right.transform.GetChild(0).GetComponent<Image>().sprite);

        Click();    // end of the first table
        Assert.False(sequencer.isDialoguing);
        // Ending the first table switches the background to its second sprite.
        Assert.Same(secondBackground, background.sprite);
        Host.Run(1f);
        Assert.Equal(0f, blur.weight);
        Assert.Empty(Balloons(left));
        Assert.Null(left.character);

        Host.Run(2f);    // the second table starts by itself: only the right speaker comes back
        Assert.Equal("Hasta luego.", Text(Assert.Single(Balloons(right))));
        Assert.Null(left.character);
        // On the second table's last line the continue button stays hidden; it is shown a second
        // after a click.
        Assert.False(sequencer.continueButton.gameObject.activeSelf);
        Click();
        Host.Run(1f);
        Assert.True(sequencer.continueButton.gameObject.activeSelf);

        Click();
        Host.Run(0.25f);
        // Within 0.25 s of the last click, FadeScreen child 0 is already more than 0.3 opaque,
        // which is the regular fade.
        Assert.True(FadeScreen.Instance.transform.GetChild(0).GetComponent<Image>().color.a > 0.3f);
        Game.RunUntilScene((int)SceneIndexes.ESCENA_2);
    }

    [Fact]
    public void AConnectedBalloonShowsItsConnectionWhenTheNextLineComesBeforeItHasRisen()
    {
        Game.Play(SceneIndexes.A1D4_BAR, () => BuildDialogScene(false));
        // After 3 s the first line is shown. The two quick clicks that follow bring the next line
        // before the first balloon has risen.
        Host.Run(3f);
        Balloon first = Assert.Single(Balloons(left));
        Click();
        Click();
        // Child 1 of the balloon is Tail, and child 1 of Tail is Connection.
        Assert.True(first.transform.GetChild(1).GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void TheCustomTransitionFadesInBlack()
    {
        int arrivals = 0;
        // The ESCENA_2 builder only counts arrivals, so the loop can check that each visit loads
        // the next scene exactly once.
        Game.Launch(new Dictionary<SceneIndexes, System.Action> { { SceneIndexes.A1D3_ABUELA, () => BuildDialogScene(true) }, { SceneIndexes.ESCENA_2, () => arrivals++ } }, SceneIndexes.A1D3_ABUELA);
        for (int visit = 1; visit <= 2; visit++)    // a second visit loads the next scene once too
        {
            Host.Run(3f);
            // Four clicks, each followed by 1 s, play through the first table.
            for (int i = 0; i < 4; i++) { Click(); Host.Run(1f); }
            Host.Run(2f);
            Click();
            Host.Run(1f);
            Assert.True(sequencer.continueButton.gameObject.activeSelf);
            Click();
            Host.Run(1f);
            // The custom transition fades through FadeScreen child 1, the black image, while child
            // 0 stays fully transparent.
            Assert.True(FadeScreen.Instance.transform.GetChild(1).GetComponent<Image>().color.a > 0.4f);
            Assert.Equal(0f, FadeScreen.Instance.transform.GetChild(0).GetComponent<Image>().color.a);
            Game.RunUntilScene((int)SceneIndexes.ESCENA_2);
            Host.Run(2f);
            Assert.Equal(visit, arrivals);
            // Reloads the dialog scene directly and steps once so that its Start runs. The next
            // iteration then repeats the visit, and arrivals must equal visit.
            Host.LoadScene((int)SceneIndexes.A1D3_ABUELA);
            Host.Step();
        }
    }
}
