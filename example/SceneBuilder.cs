/*
 * Creates the objects of the game's one scene in code, gives them the game's scripts and sets the
 * scripts' fields to objects made earlier in Build, so each reference points at this scene's
 * objects. Button also records each clickable object with its handler under a short key, in a
 * table that Build empties first because the engine runs Build again on every scene load. Click is
 * the host's way to press a button: it refuses one that is not active in the hierarchy, plays its
 * click sound and then runs its handler, while the key ad instead closes an open interstitial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's one scene in code, as the Unity scene would: every object the scripts use, every
/// script of src/ on an object, the public fields set, and the buttons' click handlers. Values are
/// chosen so that a run plays out in well under a minute. The engine calls Build again on LoadScene.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// DeclareLeaderBoard below stores both; in the Google Play stub a board is found by this id
    /// through GetLeaderBoard and by the name when a score is submitted.
    /// </summary>
    public const string LeaderboardId = "YOUR_LEADERBOARD_ID";
    public const string LeaderboardName = "leaderboard_best_distance";

    /// <summary>
    /// Key to the button object and its handler; a second Button with the same key replaces the
    /// first entry.
    /// </summary>
    static readonly Dictionary<string, (GameObject button, Action onClick)> buttons = new Dictionary<string, (GameObject, Action)>();

    /// <summary>
    /// The first object in Engine.Objects with exactly that name, or null when none has it.
    /// </summary>
    public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);

    /// <summary>Clicks a button the player can see: its click sound, then its handler. False when it is not shown.</summary>
    public static bool Click(string button)
    {
        // Not in the table: true only if an interstitial was open and is now closed.
        if (button == "ad") return Heyzap.HZInterstitialAd.CloseAd();
        // activeInHierarchy is also false when a parent is inactive, so close and music only work
        // while OptionPanel is shown.
        if (!buttons.TryGetValue(button, out var b) || !b.button.activeInHierarchy) return false;
        // Every object made by Button carries a ButtonClickSound, so this lookup finds one; the
        // sound comes before the handler.
        b.button.GetComponent<ButtonClickSound>().ButtonClick();
        b.onClick();
        return true;
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var o = new GameObject(name);
        // The parent is set before localPosition, so x and y are offsets from the parent; without
        // a parent they are world coordinates.
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, y, 0);
        // Activity is set last, after placement; an inactive object leaves all its children
        // inactive in the hierarchy too.
        o.SetActive(active);
        return o;
    }

    static SpriteRenderer Sprite(GameObject o, string sprite, float w = 1, float h = 1)
    {
        var sr = o.AddComponent<SpriteRenderer>();
        // Width and height become the sprite's bounds size in world units, as with the 16 by 10
        // background.
        sr.sprite = new Sprite(sprite, new Vector2(w, h));
        return sr;
    }

    static Text Label(string name, Transform parent, string text, bool active = true)
    {
        var t = Make(name, parent, 0, 0, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static GameObject Picture(string name, Transform parent, bool active = true)
    {
        var o = Make(name, parent, 0, 0, active);
        // The image's sprite takes the object's name, which show prints.
        o.AddComponent<Image>().sprite = new Sprite(name, new Vector2(1, 1));
        return o;
    }

    static GameObject Button(string key, string name, Transform parent, Action onClick, bool active = true)
    {
        var o = Picture(name, parent, active);
        o.AddComponent<ButtonClickSound>().clipButtonClick = new AudioClip("Click");
        // Registered even when made inactive; Click checks activity only at click time.
        buttons[key] = (o, onClick);
        return o;
    }

    static GameObject Body(GameObject o, float radius)
    {
        o.AddComponent<Rigidbody2D>();
        // The radius is local; under a scale it grows with the larger scale axis.
        o.AddComponent<CircleCollider2D>().radius = radius;
        return o;
    }

    static GameObject Asteroid(string name, float scale)
    {
        var prefab = Engine.Prefab(name);
        // Each size is one template made through Engine.Prefab rather than a scene object, and is
        // tagged Asteroid.
        prefab.tag = "Asteroid";
        prefab.transform.localScale = new Vector3(scale, scale, 1);
        Sprite(prefab, "asteroid");
        // A local radius of 0.5 gives world radii of 0.25, 0.5 and 0.75 at the small, medium and
        // large scales.
        Body(prefab, 0.5f);
        prefab.AddComponent<AsteroidControl>().slowdownSpeed = 1f;
        return prefab;
    }

    public static void Build()
    {
        // Emptied first because Build runs again on every load; old entries would point at objects
        // of the previous scene.
        buttons.Clear();
        var status = Make("GameStatus");
        var music = status.AddComponent<AudioSource>();
        music.clip = new AudioClip("Music");
        music.loop = true;
        status.AddComponent<GameStatus>();

        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        // An orthographic size of 5 gives a view 10 units tall, the background's height.
        camera.AddComponent<Camera>().orthographicSize = 5f;

        var control = Make("GameControl");
        var gc = control.AddComponent<GameControl>();
        control.AddComponent<FPSScript>();
        control.AddComponent<ConfigurationDataScript>();
        var ads = control.AddComponent<ManageAdsScript>();
        control.AddComponent<ManageBackbutton>().secondsToResetKey = 1f;
        var playService = control.AddComponent<PlayServiceScript>();
        // Runs on every build, but a board already declared keeps its entry, so the best score
        // survives a reload.
        GooglePlayManager.Instance.DeclareLeaderBoard(LeaderboardId, LeaderboardName);

        // The background is fitted to the camera; the bounds and starfields are its children.
        var background = Make("Background");
        Sprite(background, "background", 16, 10);
        var upper = Make("UpperBound", background.transform);
        var lower = Make("LowerBound", background.transform);
        // Both bounds are thin 20 by 0.2 strips left at the background's centre; AutoStretchSprite
        // receives them below.
        upper.transform.localScale = lower.transform.localScale = new Vector3(20, 0.2f, 1);
        var starfields = Make("Starfields", background.transform);
        starfields.AddComponent<Rigidbody2D>();
        var starfield1 = Make("Starfield1", starfields.transform);
        var starfield2 = Make("Starfield2", starfields.transform);
        foreach (var s in new[] { starfield1, starfield2 })
        {
            // The starfield sprites get a 16 by 10 draw size, the same as the background.
            Sprite(s, "starfield").size = new Vector2(16, 10);
            s.AddComponent<Animator>();
        }
        var stretch = background.AddComponent<AutoStretchSprite>();
        stretch.starfield1 = starfield1.transform;
        stretch.starfield2 = starfield2.transform;
        stretch.upperbound = upper.transform;
        stretch.lowerbound = lower.transform;
        var scroller = background.AddComponent<BackgroundScroller>();
        scroller.scrollSpeed = 0.5f;
        scroller.slowdownSpeed = 0.2f;
        var scrolling = starfields.AddComponent<ScrollingObject>();
        scrolling.starfield1 = starfield1;
        scrolling.starfield2 = starfield2;

        // The ship, with the rocket, the walkers and their windows.
        var ship = Make("Ship", null, 1.5f, 3.2f, false);
        Sprite(ship, "ship", 6, 2);
        var rocket = Make("Rocket", ship.transform, -1f, -0.8f, false);
        Sprite(rocket, "rocket");
        var booster = Make("Booster", ship.transform, -1f, -1f, false);
        Sprite(booster, "booster");
        booster.AddComponent<Animator>();
        var sparks = Make("BoosterSparks", ship.transform, -1f, -1.2f, false);
        Sprite(sparks, "sparks");
        var windows = new GameObject[4];
        for (int i = 0; i < 4; i++)
            Sprite(windows[i] = Make("Window" + i, ship.transform, i % 2 == 0 ? 0.6f : -0.6f, i < 2 ? -0.3f : 0.3f), "window off");
        var spaceMen = Make("SpaceMen", ship.transform);
        var walkers = spaceMen.AddComponent<SpaceManControl>();
        for (int i = 1; i <= 2; i++)
        {
            // Both walkers start inactive, tagged SpaceMan, with sprites spaceman1 and spaceman2.
            var walker = Make("SpaceMan" + i, spaceMen.transform, 0, 0, false);
            walker.tag = "SpaceMan";
            Sprite(walker, "spaceman" + i, 0.2f, 0.3f);
            walker.AddComponent<Animator>();
        }
        walkers.spaceManObject = new List<GameObject>();
        walkers.windows = windows;
        // Index 0 is the off sprite and 1 the on sprite, the same names the windows start with.
        walkers.windowsSprites = new[] { new Sprite("window off", new Vector2(1, 1)), new Sprite("window on", new Vector2(1, 1)) };
        walkers.spaceManRightLowerPosition = Make("RightLower", ship.transform, 1.5f, -0.3f).transform;
        walkers.spaceManLeftLowerPosition = Make("LeftLower", ship.transform, -1.5f, -0.3f).transform;
        walkers.spaceManRightUpperPosition = Make("RightUpper", ship.transform, 1.5f, 0.3f).transform;
        walkers.spaceManLeftUpperPosition = Make("LeftUpper", ship.transform, -1.5f, 0.3f).transform;
        walkers.moveSpeed = 1.5f;
        // The chained assignment gives all four pauses 0.4 s.
        walkers.pauseAfterLightOn = walkers.pauseAfterTurnFront = walkers.pauseAfterTurnBack = walkers.pauseBeforeLightOff = 0.4f;
        walkers.minSecondsToShow = 1f;
        walkers.maxSecondsToShow = 3f;

        // The hook below the ship, from which the rope grows to the janitor.
        var hook = Make("Hook", null, 1.5f, 2.2f);
        Sprite(hook, "hook", 0.2f, 0.2f);
        hook.AddComponent<Rigidbody2D>();
        hook.AddComponent<DistanceJoint2D>();
        var rope = hook.AddComponent<RopeScript>();
        // The script is handed a reference to itself.
        rope.ropeScript = rope;
        rope.nodeSpacing = 0.5f;
        rope.hook = hook.transform;
        // The node template the rope is made from, 0.5 long to match nodeSpacing.
        var node = Engine.Prefab("RopeNode");
        Sprite(node, "rope", 0.1f, 0.5f);
        node.AddComponent<Rigidbody2D>();
        node.AddComponent<DistanceJoint2D>();
        rope.nodePrefab = node;

        // Canvas: logo, title, countdown, score, labels and buttons.
        var canvas = Make("Canvas").transform;
        // The logo and title pieces start hidden and are handed to ShowLogo below.
        var logoBackground = Picture("LogoBackground", canvas, false);
        var logoPanel = Picture("LogoPanel", canvas, false);
        var titleBackground = Picture("TitleBackground", canvas, false);
        var titlePanel = Make("TitlePanel", canvas, 0, 0, false);
        var titleCharacter = Picture("TitleCharacter", titlePanel.transform);
        var titleLogo = Picture("TitleLogo", titlePanel.transform);
        var launchText = Label("LaunchText", canvas, "Launch", false).gameObject;
        // The 2 and 1 countdown labels are children of LaunchText, so they can show only while it
        // is active.
        var twoText = Label("TwoText", launchText.transform, "2", false).gameObject;
        var oneText = Label("OneText", launchText.transform, "1", false).gameObject;
        var scoreText = Make("ScoreText", canvas, 0, 4.5f, false);
        var digits = new GameObject[3];
        for (int i = 0; i < 3; i++)
            digits[i] = Picture("ScoreDigit" + (i + 1), scoreText.transform, i == 2);
        var lightYears = Label("LightYearsText", scoreText.transform, "light years");
        var optionPanel = Make("OptionPanel", canvas, 0, 0, false);
        var toggle = optionPanel.AddComponent<ToggleAudioScript>();
        var logo = canvas.gameObject.AddComponent<ShowLogo>();
        // Play and start begin hidden, so click play or start fails until the game shows them;
        // options and leaderboard are visible from the start.
        var playButton = Button("play", "PlayButton", canvas, logo.PlayButtonClicked, false);
        var optionButton = Button("options", "OptionButton", canvas, gc.ShowOptionPanel);
        var startButton = Button("start", "StartButton", canvas, gc.RestartGame, false);
        Button("leaderboard", "LeaderboardButton", canvas, playService.loadLeaderBoards);
        // Children of the hidden OptionPanel, so they can be clicked only after the panel is
        // shown.
        Button("close", "CloseButton", optionPanel.transform, gc.HideOptionPanel);
        var musicButton = Button("music", "MusicButton", optionPanel.transform, toggle.ToggleBGAudio);
        toggle.toggleBGAudioText = Label("MusicText", musicButton.transform, "");
        logo.timeToShowLogo = 2f;
        logo.speedToFadeTitle = 1f;
        logo.launchText = launchText;
        logo.twoText = twoText;
        logo.oneText = oneText;
        logo.logoPanel = logoPanel;
        logo.logoBackground = logoBackground;
        logo.titlePanel = titlePanel;
        logo.titleCharacter = titleCharacter;
        logo.titleLogo = titleLogo;
        logo.titleBackground = titleBackground;
        logo.ship = ship;
        logo.playButton = playButton;
        logo.optionButton = optionButton;

        // The janitor and the shield that crosses the screen toward him.
        var janitor = Body(Make("Janitor", null, 1.5f, -1f), 0.4f);
        Sprite(janitor, "janitor");
        janitor.AddComponent<Animator>();
        // Starts at x 10.5, right of the 16-unit background centred on 0; the pickup and bubble
        // move with it as children.
        var shield = Make("Shield", null, 10.5f, 0f);
        shield.tag = "Shield";
        var pickup = Body(Make("ShieldPickup", shield.transform), 0.5f);
        pickup.tag = "ShieldPickup";
        Sprite(pickup, "shield pickup", 0.6f, 0.6f);
        var bubble = Make("ShieldBubble", shield.transform);
        Sprite(bubble, "shield bubble", 1.4f, 1.4f);
        var shieldControl = shield.AddComponent<ShieldControl>();
        shieldControl.numOfShieldPerIndex = 2;
        shieldControl.shieldPickup = pickup;
        shieldControl.shieldBubble = bubble;
        var jc = janitor.AddComponent<JanitorControl>();
        jc.manageAdsScript = ads;
        jc.optionPanel = optionPanel;
        jc.hook = hook.transform;
        jc.velocity = 200f;
        jc.blastSpeed = 22.5f;
        jc.blastedPosition = new Vector2(-4.5f, 0.5f);
        jc.pauseTime = 1f;
        jc.waitToEndGame = 2f;
        jc.shieldPickup = pickup;
        jc.shieldBubble = bubble;
        jc.shieldEffectiveTime = 3f;
        jc.startButton = startButton;
        jc.upperBoundary = upper;
        jc.lowerBoundary = lower;
        jc.bounceY = 0.2f;
        jc.moveShieldSpeed = 10f;
        jc.bubbleFlashSpeed = 0.25f;
        rope.janitor = janitor;
        rope.playButton = playButton;

        // The asteroid pools and their spawner.
        var small = new[] { Asteroid("AsteroidSmall", 0.5f) };
        var medium = new[] { Asteroid("AsteroidMedium", 1f) };
        var large = new[] { Asteroid("AsteroidLarge", 1.5f) };
        var pooler = Make("AsteroidPool").AddComponent<ObjectPoolerScript>();
        pooler.smallAsteroid = small;
        pooler.mediumAsteroid = medium;
        pooler.largeAsteroid = large;
        pooler.pooledAmount = 5;
        var spawner = Make("AsteroidSpawner").AddComponent<SpawnAsteroidScript>();
        spawner.logoPanel = logoPanel;
        spawner.asteroidSmall = small;
        spawner.asteroidMedium = medium;
        spawner.asteroidLarge = large;
        spawner.numOfAsteroidPerIndex = 4;
        spawner.asteroidFrequency = Label("AsteroidFrequencyText", canvas, "");

        gc.manageAdsScript = ads;
        gc.logoPanel = logoPanel;
        gc.optionPanel = optionPanel;
        gc.optionButton = optionButton;
        gc.startButton = startButton;
        gc.lowerbound = lower.transform;
        gc.playServiceScript = playService;
        gc.scoreText = scoreText;
        gc.score1Text = digits[0];
        gc.score2Text = digits[1];
        gc.score3Text = digits[2];
        gc.lightYearsText = lightYears.gameObject;
        // Ten sprites where index i is digit i, so a digit value picks its sprite directly.
        gc.scoreNumber = Enumerable.Range(0, 10).Select(i => new Sprite("digit " + i, new Vector2(1, 1))).ToArray();
        gc.FPSText = Label("FPSText", canvas, "");
        gc.bottomYText = Label("BottomYText", canvas, "");
        gc.rocket = rocket;
        gc.booster = booster;
        gc.boosterSparks = sparks;
        // The three booster waits add up to 2 s.
        gc.boosterWaitTime0 = 0.5f;
        gc.boosterWaitTime1 = 1f;
        gc.boosterWaitTime2 = 0.5f;
        gc.ship = ship.transform;
        gc.blastDistance = 12f;
        gc.blastSpeed = 8f;

        // GameControl and ManageAdsScript refer to each other, and JanitorControl shares the same
        // ads script.
        ads.gc = gc;
        ads.showingAdsText = Label("ShowingAdsText", canvas, "");
        ads.timeToShowAdText = Label("TimeToShowAdText", canvas, "");
        ads.timeToShowAd = 5f;
    }
}
