// Test helper: the objects of the Quacker scene with their serialized fields, as the scene file
// holds them: the GameController, the camera, the phone screen with its feed and limits, the
// post prefab, the stats displays, the pop-ups and the end panel.
using System.Collections.Generic;
using Quacker;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the Quacker scene objects a test works with after Build: the manager, the stats, the feed,
/// the pop-ups, the HUD texts and the end panel.
/// </summary>
public class QuackerScene
{
    public FakeNewsGameplayManager manager;
    public ActionsController actions;
    public StatsController stats;
    public ConditionsButton conditions;
    public UpdateMessage update;
    public Button updateContinue;
    public Transform feed;
    public TMP_Text followers, notification, endText;
    public GameObject panel, eula;
    public List<GameObject> strikeMarks = new List<GameObject>(), stars = new List<GameObject>();

    /// <summary>
    /// Creates a post asset with the fixed user key "usuario" and the given body key, stats and
    /// fake flag.
    /// </summary>
    public static PostData Post(string body, int popularity, int toxicity, bool fake)
    {
        return Host.Asset<PostData>(p =>
        {
            p.userKey = "usuario"; p.bodyKey = body; p.popularity = popularity; p.toxicity = toxicity; p.isFakeNew = fake;
        });
    }

    /// <summary>
    /// Builds a stat point with an Animator and two TextMeshPro children.
    /// </summary>
    static StatPointAnimationManager StatPoint(string name)
    {
        var go = new GameObject(name, typeof(Animator));
        Game.Child(go.transform, "Text1", typeof(TextMeshPro));
        Game.Child(go.transform, "Text2", typeof(TextMeshPro));
        return go.AddComponent<StatPointAnimationManager>();
    }

    /// <summary>
    /// Builds the post prefab. It has a background of two sliced 5x1 layers, an author at
    /// (-1.5,-0.3), a body at y -0.7, a photo, and Like, Dislike and Report actions at x -1, 0 and
    /// 1. Each action holds a Sprite child first and a 0.6 square Hit collider second; ClickButton
    /// aims at that second child.
    /// </summary>
    static Post PostPrefab()
    {
        var root = Host.Prefab(new GameObject("Post"));
        var background = Game.Child(root.transform, "Background");
        for (int i = 0; i < 2; i++)
        {
            var layer = Game.Child(background.transform, "Layer" + i, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            layer.drawMode = SpriteDrawMode.Sliced;
            layer.size = new Vector2(5, 1);
        }
        var author = Game.Child(root.transform, "Author");
        author.transform.localPosition = new Vector3(-1.5f, -0.3f, 0);
        Game.Child(Game.Child(author.transform, "Avatar").transform, "Image", typeof(SpriteRenderer));
        Game.Child(Game.Child(author.transform, "Name").transform, "Text", typeof(TextMeshPro));
        var bodyParent = Game.Child(root.transform, "Body");
        bodyParent.transform.localPosition = new Vector3(0, -0.7f, 0);
        var body = Game.Child(bodyParent.transform, "Text", typeof(TextMeshPro)).GetComponent<TMP_Text>();
        body.lineHeight = 0.5f;
        var photo = Game.Child(root.transform, "Photo", typeof(SpriteRenderer));
        var actionsParent = Game.Child(root.transform, "Actions");
        var buttons = new List<PostButton>();
        string[] names = { "Like", "Dislike", "Report" };
        for (int i = 0; i < 3; i++)
        {
            var buttonObject = Game.Child(actionsParent.transform, names[i]);
            buttonObject.transform.localPosition = new Vector3(i - 1, 0, 0);
            Game.Child(buttonObject.transform, "Sprite", typeof(SpriteRenderer));
            Game.Child(buttonObject.transform, "Hit", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
            var button = buttonObject.AddComponent<PostButton>();
            // The type is cast from the loop index, so the names array and ClickButton's
            // GetChild((int)type) both rely on the enum keeping this order.
            button.buttonType = (PostButton.ActionButtonType)i;
            Host.Set(button, "activatedSprite", Sprite.Blank("activated"));
            buttons.Add(button);
        }
        var post = root.AddComponent<Post>();
        post.animationDuration = 0.5f;
        post.actionsVerticalSpacing = 0.5f;
        post.bottomVerticalSpacing = 0.3f;
        post.actions = actionsParent.transform;
        Host.Set(post, "tintsForDefaultAvatar", new List<Color> { Color.red, Color.green });
        Host.Set(post, "background", background.transform);
        Host.Set(post, "authorElement", author.transform);
        Host.Set(post, "photo", photo.transform);
        Host.Set(post, "bodyText", body);
        Host.Set(post, "popularityDebugText", Game.Child(root.transform, "Pop", typeof(TextMeshPro)).GetComponent<TMP_Text>());
        Host.Set(post, "integrityDebugText", Game.Child(root.transform, "Int", typeof(TextMeshPro)).GetComponent<TMP_Text>());
        Host.Set(post, "toxicityDebugText", Game.Child(root.transform, "Tox", typeof(TextMeshPro)).GetComponent<TMP_Text>());
        // The scroll input receives the three post buttons.
        var scroll = root.AddComponent<PostScrollInput>();
        Host.Set(scroll, "actions", buttons);
        return post;
    }

    /// <summary>
    /// The posts list is handed to the manager as its data, so the test decides which posts appear
    /// and in what order.
    /// </summary>
    public void Build(List<PostData> posts)
    {
        // The camera is tagged MainCamera so that Camera.main finds it for MoveMouseTo. At z -10
        // it looks at the z 0 plane where the posts lie.
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);

        var controller = new GameObject("GameController") { tag = "GameController" };
        controller.AddComponent<AnalyticsFakeNews>();
        stats = controller.AddComponent<StatsController>();
        manager = controller.AddComponent<FakeNewsGameplayManager>();
        actions = controller.AddComponent<ActionsController>();
        Host.Set(controller.AddComponent<Quacker1Starter>(), "manager", manager);

        var phone = new GameObject("Phone");
        var screen = Game.Child(phone.transform, "Screen");
        // The feed collider is 6 by 8 and centred at y -1, so it spans y -5 to 3. The screen
        // limits are set at y 3 and y -4.
        var feedObject = Game.Child(screen.transform, "Feed", typeof(BoxCollider2D));
        feedObject.transform.position = new Vector3(0, -1, 0);
        feedObject.GetComponent<BoxCollider2D>().size = new Vector2(6, 8);
        feed = feedObject.transform;
        var limits = Game.Child(phone.transform, "Screen Limits");
        Game.Child(limits.transform, "Top").transform.position = new Vector3(0, 3, 0);
        Game.Child(limits.transform, "Bottom").transform.position = new Vector3(0, -4, 0);

        var hud = new GameObject("Hud");
        var popularity = Game.Child(hud.transform, "Popularity", typeof(TextMeshPro)).AddComponent<PopularityDisplay>();
        followers = popularity.GetComponent<TMP_Text>();
        Host.Set(popularity, "followersText", followers);
        var toxicityAvatar = Game.Child(Game.Child(hud.transform, "AvatarPivot").transform, "Avatar", typeof(SpriteRenderer));
        var toxicity = toxicityAvatar.AddComponent<ToxicityDisplay>();
        // Three avatar sprites for the toxicity display, and below that three strike marks kept in
        // strikeMarks for the tests.
        Host.Set(toxicity, "avatars", new List<Sprite> { Sprite.Blank("calm"), Sprite.Blank("angry"), Sprite.Blank("furious") });
        Host.Set(toxicity, "spriteRenderer", toxicityAvatar.GetComponent<SpriteRenderer>());
        var integrity = Game.Child(hud.transform, "Strikes").AddComponent<IntegrityDisplay>();
        for (int i = 0; i < 3; i++) strikeMarks.Add(Game.Child(integrity.transform, "Strike" + i));
        Host.Set(integrity, "strikeMarks", strikeMarks);
        Host.Set(stats, "dispPopularity", popularity);
        Host.Set(stats, "dispToxicity", toxicity);
        Host.Set(stats, "dispStrikes", integrity);
        stats.statPointPopularity = StatPoint("PopularityPoints");
        stats.statPointIntegrity = StatPoint("IntegrityPoints");
        stats.statPointToxicity = StatPoint("ToxicityPoints");

        var notificationObject = Game.Child(hud.transform, "Notification", typeof(TextMeshPro));
        notification = notificationObject.GetComponent<TMP_Text>();
        Host.Set(notificationObject.AddComponent<PushNotification>(), "notificationText", notification);

        var conditionsObject = Game.Child(hud.transform, "ConditionsButton");
        var conditionsPanel = Game.Child(hud.transform, "ConditionsPanel");
        conditionsPanel.SetActive(false);
        conditions = conditionsObject.AddComponent<ConditionsButton>();
        Host.Set(conditions, "conditionsPanel", conditionsPanel);
        // eula is the conditions button object itself. It starts hidden and is handed to the
        // update message as its eulaButton.
        eula = conditionsObject;
        eula.SetActive(false);

        var updateObject = Game.Child(hud.transform, "Update", typeof(Animator));
        updateContinue = Game.Child(updateObject.transform, "Continue", typeof(Button)).GetComponent<Button>();
        update = updateObject.AddComponent<UpdateMessage>();
        Host.Set(update, "continueBtn", updateContinue);
        Host.Set(update, "fakeNewsManager", manager);
        Host.Set(update, "eulaButton", eula);
        // Continue closes the update pop-up through a persistent listener, so Click goes through
        // the same route as a press.
        updateContinue.onClick.AddPersistentListener(update, "CloseUpdatePopUp");

        var end = Game.EndPanel(hud.transform, stars, out panel, out endText);

        // The manager receives the posts, the prefab, the feed, the stats, the update message and
        // the end panel built above.
        Host.Set(manager, "posts", posts);
        Host.Set(manager, "postPrefab", PostPrefab());
        Host.Set(manager, "feed", feed);
        Host.Set(manager, "stats", stats);
        Host.Set(manager, "updateMessage", update);
        Host.Set(manager, "endGamePanel", end);
        manager.conditionsButtonScript = conditions;
    }

    /// <summary>Accepts the update's conditions and closes it, as the player does; the first post comes in.</summary>
    public void AcceptUpdate()
    {
        // The conditions are accepted before Continue is clicked. Then 0.6 seconds pass for the
        // first post to come in.
        update.AcceptConditions(true);
        updateContinue.Click();
        Host.Run(0.6f);
    }

    /// <summary>
    /// Converts a world point to screen coordinates through the main camera and moves the mouse
    /// there.
    /// </summary>
    static void MoveMouseTo(Vector3 world) { Input.mousePosition = Camera.main.WorldToScreenPoint(world); }

    /// <summary>Hovers, presses and releases the mouse on a button of the current post.</summary>
    public void ClickButton(PostButton.ActionButtonType type)
    {
        // Hover, press and release each take their own frame, aimed at the Hit child of the chosen
        // action.
        MoveMouseTo(manager.currentPost.actions.GetChild((int)type).GetChild(1).position);
        Host.Step();
        Input.Press(KeyCode.Mouse0);
        Host.Step();
        Input.Release(KeyCode.Mouse0);
        Host.Step();
    }

    /// <summary>Drags the current post up by the given world distance from a point of its body.</summary>
    public void DragUp(float distance)
    {
        Transform post = manager.currentPost.transform;
        // Starts 2.2 to the right of and 0.3 below the post's position.
        Vector3 start = post.position + new Vector3(2.2f, -0.3f, 0);
        MoveMouseTo(start);
        Host.Step();
        Input.Press(KeyCode.Mouse0);
        Host.Step();
        // Moves in five equal steps, one frame each. Example: a distance of 2 moves the mouse 0.4,
        // 0.8, 1.2, 1.6 and 2.0 above the start before the release.
        for (int i = 1; i <= 5; i++) { MoveMouseTo(start + new Vector3(0, distance * i / 5, 0)); Host.Step(); }
        Input.Release(KeyCode.Mouse0);
        Host.Step();
    }
}
