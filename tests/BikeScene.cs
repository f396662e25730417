// Test helper: the objects of the bike race scenes (BIKE_DEFAULT and BIKE_MASK) with their
// serialized fields, as the scene files hold them.
using System.Collections.Generic;
using BikeGame;
using Spine.Unity;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the bike scene's objects in code and keeps the ones the tests inspect. Build is given to
/// Game.Play as the scene's setup, and Host.Set fills private serialized fields by name, as the
/// scene file would.
/// </summary>
public class BikeScene
{
    public Globo_GameplayManager manager;
    public Globo_BikeSpeed speed;
    public Globo_Fatigue fatigue;
    public Globo_Mask mask;
    public Globo_KeysUI keys;
    public Phone phone;
    public TMP_Text timerText;
    public Transform riderIcon, background;
    public GameObject panel, reminder;
    public TMP_Text endText;
    public List<GameObject> stars = new List<GameObject>();
    public Sprite zRed = Sprite.Blank("zRed"), spaceRed = Sprite.Blank("spaceRed");

    /// <summary>
    /// An animation reference asset naming one Spine animation; in the stub its animation always
    /// lasts 1 s.
    /// </summary>
    static AnimationReferenceAsset Anim(string name) { return Host.Asset<AnimationReferenceAsset>(a => a.animationName = name); }

    public void Build(bool withMask)
    {
        var game = new GameObject("GameplayManager");
        game.AddComponent<AnalyticsBike>();
        if (withMask) game.AddComponent<AnalyticsBikeMask>();
        manager = game.AddComponent<Globo_GameplayManager>();
        // A goal of 2 distance units and 40 s on the clock; the race tests expect a timer reading
        // of 00:37 and a time-out after 41 s from these values.
        manager.distanceGoal = 2f;
        Host.Set(manager, "startingTime", 40f);

        var canvas = new GameObject("Canvas");
        // One end panel is shared by the manager and the end-game conditions. Only one conditions
        // component is added, chosen by withMask, and it is wired to the manager.
        var endGamePanel = Game.EndPanel(canvas.transform, stars, out panel, out endText);
        Host.Set(manager, "endGamePanel", endGamePanel);
        if (withMask) Host.Set(game.AddComponent<EndGameConditions2>(), "endGamePanel", endGamePanel);
        else Host.Set(game.AddComponent<EndGameConditions1>(), "endGamePanel", endGamePanel);
        Host.Set(game.GetComponent(withMask ? typeof(EndGameConditions2) : typeof(EndGameConditions1)), "manager", manager);

        var goal = Game.Child(canvas.transform, "GoalBar").AddComponent<Globo_GoalBarUI>();
        riderIcon = Game.Child(goal.transform, "RiderIcon").transform;
        // These are the rider icon's start and end positions; after some distance the race test
        // expects its x below 100.
        goal.initPos = 100; goal.finalPos = -100;
        Host.Set(goal, "gameManager", manager);
        Host.Set(goal, "riderIcon", riderIcon);
        Host.Set(manager, "goalBar", goal);

        var timer = Game.Child(canvas.transform, "Timer", typeof(TextMeshProUGUI)).AddComponent<Globo_Timer>();
        timerText = timer.GetComponent<TMP_Text>();
        Host.Set(timer, "manager", manager);
        Host.Set(timer, "timerText", timerText);

        var keysObject = Game.Child(canvas.transform, "Keys");
        // Z and X are children 0 and 1 of Keys, the order the tests use with GetChild.
        Game.Child(keysObject.transform, "Z", typeof(Image));
        Game.Child(keysObject.transform, "X", typeof(Image));
        keys = keysObject.AddComponent<Globo_KeysUI>();
        Host.Set(keys, "gameManager", manager);
        Host.Set(keys, "zRed", zRed);
        if (withMask)
        {
            // Space is child 2 and has an inactive Lock child, which the mask test expects to
            // become active once a photo is taken.
            var space = Game.Child(keysObject.transform, "Space", typeof(Image));
            Game.Child(space.transform, "Lock").SetActive(false);
            Host.Set(keys, "spacebarTransform", space.transform);
            Host.Set(keys, "redSpacebar", spaceRed);
        }

        // Every rider script sits on this one object, which also has a SkeletonAnimation.
        var rider = new GameObject("Rider", typeof(SkeletonAnimation));
        speed = rider.AddComponent<Globo_BikeSpeed>();
        Host.Set(speed, "baseSpeedToAddWithEachPedal", 1f);
        Host.Set(speed, "gameplayManager", manager);
        fatigue = rider.AddComponent<Globo_Fatigue>();
        // 0.05 fatigue per pedal; FatigueStagesSlowThePedalGain expects exactly this after one
        // call from zero.
        Host.Set(fatigue, "fatigueToAddWithEachPedal", 0.05f);
        Host.Set(fatigue, "decreaseOverTime", true);
        Host.Set(fatigue, "numberOfFatigueStagesInThisGame", 4);
        Host.Set(speed, "fatigue", fatigue);
        mask = rider.AddComponent<Globo_Mask>();
        // The mask script is always present because fatigue, keys and the animation reference it,
        // but it is enabled only in the mask scene.
        mask.enabled = withMask;
        Host.Set(mask, "keysUI", keys);
        Host.Set(mask, "gameManager", manager);
        Host.Set(fatigue, "mask", mask);
        var animation = rider.AddComponent<Globo_RiderAnimation>();
        animation.normalAnimation = Anim("pedalear");
        animation.maskDownAnimation = Anim("bajar mascarilla");
        animation.maskUpAnimation = Anim("subir mascarilla");
        animation.breathAnimation = Anim("respirar");
        animation.riderFatigue = fatigue;
        animation.mask = mask;
        animation.speed = speed;
        animation.impulse = 1f; animation.maxAnimationSpeedGoal = 3f; animation.animationSpeedThreshold = 2f; animation.animationSpeedDecreaseRate = 1f;
        Host.Set(animation, "fatigue", fatigue);
        Host.Set(mask, "riderAnim", animation);

        var pedals = rider.AddComponent<Globo_Pedals>();
        var drops = Game.Child(rider.transform, "Drops");
        drops.SetActive(false);
        Host.Set(pedals, "bikeSpeed", speed);
        Host.Set(pedals, "fatigue", fatigue);
        Host.Set(pedals, "keys", keys);
        Host.Set(pedals, "effortDropsSprite", drops);
        Host.Set(pedals, "gameManager", manager);
        Host.Set(pedals, "goalBar", goal);
        Host.Set(pedals, "animations", animation);

        // A prefab the parallax can spawn. Tile0 starts with the same 1000 × 500 street sprite,
        // and the race test expects Tile0 to reach a larger x as the rider advances.
        var tile = Host.Prefab(new GameObject("Tile", typeof(SpriteRenderer)));
        tile.GetComponent<SpriteRenderer>().sprite = Sprite.Blank("street", 1000, 500);
        var parallaxObject = new GameObject("Background");
        background = Game.Child(parallaxObject.transform, "Tile0", typeof(SpriteRenderer)).transform;
        background.GetComponent<SpriteRenderer>().sprite = tile.GetComponent<SpriteRenderer>().sprite;
        var parallax = parallaxObject.AddComponent<Globo_BackgroundParallax>();
        Host.Set(parallax, "queueBorderDistance", 15f);
        Host.Set(parallax, "backgroundPrefabs", new List<Transform> { tile.transform });
        Host.Set(parallax, "bikeSpeed", speed);
        Host.Set(parallax, "manager", manager);

        if (withMask)
        {
            var phoneObject = new GameObject("Phone", typeof(Animator));
            var screen = Game.Child(Game.Child(phoneObject.transform, "Hand").transform, "Screen");
            Game.Child(screen.transform, "Post").SetActive(false);
            Game.Child(screen.transform, "Camera");
            phone = phoneObject.AddComponent<Phone>();
            Host.Set(phone, "gameplayManager", manager);
            Host.Set(phone, "maskScript", mask);
            // Animation events on the phone's animator: clip handIn calls StartCapturing at 0.5
            // and photoClick calls ChangeScreenImageToPost at 0.2, which shows the Post object
            // that the mask test checks.
            Animator.AddEvent(a => a.gameObject.name == "Phone", "handIn", "StartCapturing", 0.5f);
            Animator.AddEvent(a => a.gameObject.name == "Phone", "photoClick", "ChangeScreenImageToPost", 0.2f);

            var shame = rider.AddComponent<Globo_Shame>();
            // The reminder balloon starts hidden; the mask test expects it to appear when Space is
            // tapped after the photo.
            reminder = Game.Child(canvas.transform, "Reminder");
            reminder.SetActive(false);
            Host.Set(shame, "TextBalloon_Reminder", reminder);
            Host.Set(shame, "manager", manager);
        }
    }

    /// <summary>Presses and releases a key over a few frames.</summary>
    public static void Tap(KeyCode key)
    {
        // Holds the key for 0.05 s and leaves it up for 0.05 s, so the press and the release land
        // in separate frames; each tap uses 0.1 s of race time.
        Input.Press(key);
        Host.Run(0.05f);
        Input.Release(key);
        Host.Run(0.05f);
    }
}
