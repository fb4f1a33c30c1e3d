// The two scenes that Unity would load, built in code: the objects that the scripts' fields hold,
// their components, the wiring of every public field and button, the initial active states, and
// the prefabs and sprites that Resources serves (blank placeholders for the art).
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Each builder creates its objects and assigns the scripts' fields by hand; no script runs while
/// building, since Awake and Start wait for Player.Frame.
/// </summary>
public static class Scenes
{
    // The buttons that both managers hold under the same names, and the methods that they call.
    static readonly (string field, string method)[] buttons =
    {
        ("startGame", "StartGame"), ("removeAds", "RemoveAds"), ("setting", "Setting"), ("sound", "ToggleSound"),
        ("leaderboard", "ToggleLeaderboard"), ("vibrate", "ToggleVibrate"), ("restore", "RestorePurchase"),
        ("secondChance", "ToggleSecondChance"),
    };

    /// <summary>Runner is build index 0, Tower 1.</summary>
    public static void Register()
    {
        // The list position is the build index, so the order of the two Adds matters; clearing
        // first keeps a second Register from leaving stale builders ahead of them.
        Player.builders.Clear();
        Player.builders.Add(Runner);
        Player.builders.Add(Tower);
    }

    public static void Runner()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 30, 10);

        // Layer 8 is the layer whose bit TouchManager.clickableLayer gets further down: 1 << 8 =
        // 256.
        var touchPlane = new GameObject("TouchPlane") { tag = "TouchPlane", layer = 8 };
        touchPlane.transform.position = new Vector3(0, 0, 75);
        touchPlane.AddComponent<BoxCollider>().size = new Vector3(100, 0.1f, 400);

        var shield = new GameObject("i_shield");
        shield.transform.position = new Vector3(0, 0, 3);
        shield.AddComponent<Rigidbody>();
        shield.AddComponent<ShieldController>();

        var hero = new GameObject("Hero");
        var agent = hero.AddComponent<NavMeshAgent>();
        hero.AddComponent<Animator>();
        var heroController = hero.AddComponent<HeroController>();
        // The event must be created before a listener can be added; invoking it with a point
        // passes that point to the NavMeshAgent's SetDestination.
        heroController.OnStart = new EventVector3();
        heroController.OnStart.AddListener(agent.SetDestination);
        // Both shield colliders sit on the shield object, not on the hero; the revive collider is
        // on the hero and starts disabled, and reviveRay is an inactive child of the hero.
        heroController.shieldCollider = shield.AddComponent<SphereCollider>();
        heroController.shieldCollider2 = shield.AddComponent<BoxCollider>();
        heroController.reviveCollider = hero.AddComponent<SphereCollider>();
        heroController.reviveCollider.enabled = false;
        heroController.reviveRay = Child("reviveRay", hero, false);

        var levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
        levelManager.transform.position = new Vector3(0, 0, 20);
        // The materials must exist before the Section loop below, which reads blockMaterial1 and
        // blockMaterial2 from this manager.
        levelManager.blockMaterial1 = new Material();
        levelManager.blockMaterial2 = new Material();
        levelManager.edgeMaterial = new Material();
        levelManager.edge2Material = new Material();
        levelManager.floorMaterial = new Material();
        levelManager.shieldMaterial = new Material();
        // ColorData.txt is read from the program's folder; a missing file throws here, before any
        // frame runs.
        levelManager.colorData = Data("ColorData.txt");
        // Register takes each of Group1 to Group22 out of Player.scene, so only clones made from
        // them later can run.
        for (int k = 1; k <= 22; k++)
            Resources.Register("EnemyPrefabs/Sections/Group" + k, Section(k, levelManager));

        var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        var touchManager = new GameObject("TouchManager").AddComponent<TouchManager>();
        touchManager.clickableLayer = new LayerMask { value = 1 << touchPlane.layer };
        touchManager.shield = shield;
        touchManager.hero = hero;
        touchManager.gameManager = gameManager;
        var admobManager = new GameObject("AdmobManager").AddComponent<AdmobManager>();
        admobManager.gameManager = gameManager;
        var purchaseManager = new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
        purchaseManager.gameManager = gameManager;
        purchaseManager.admobManager = admobManager;

        // Menu fills the fields that both managers share; here the tap-to-skip label calls
        // NewGame.
        Menu(gameManager, gameManager.NewGame);
        // Ui creates each object at the top level of the scene, not under a canvas.
        gameManager.currentLevelOnFloor = Ui<TextMeshPro>("currentLevelOnFloor");
        gameManager.background = Ui<Image>("background", false);
        gameManager.buttonSound = new AudioClip();
        gameManager.audioSource = gameManager.gameObject.AddComponent<AudioSource>();
        gameManager.hero = hero;
        gameManager.shield = shield;
        gameManager.admobManager = admobManager;
        gameManager.purchaseManager = purchaseManager;
        gameManager.leaderboardManager = new GameObject("LeaderboardManager").AddComponent<LeaderboardManager>();
        gameManager.heroController = heroController;
        // The three confetti objects start inactive and unparented.
        gameManager.FinishConfetti1 = Child("FinishConfetti1", null, false);
        gameManager.FinishConfetti2 = Child("FinishConfetti2", null, false);
        gameManager.FinishConfetti3 = Child("FinishConfetti3", null, false);
    }

    public static void Tower()
    {
        // The six stack prefabs Stackss1 to Stackss6 and the ten sprites back1 to back10 are
        // registered before the manager is built.
        for (int k = 1; k <= 6; k++)
            Resources.Register("TowerPrefabs/Stackss" + k, Stack(k));
        for (int k = 1; k <= 10; k++)
            Resources.Register("Backgrounds/back" + k, new Sprite { name = "back" + k });

        var gameManager = new GameObject("TGameManager").AddComponent<TGameManager>();
        gameManager.colorData = Data("TColorData.txt");
        gameManager.obj_platform = new GameObject("Platform");
        gameManager.obj_stacktop = new GameObject("StackTop");
        gameManager.obj_sword = new GameObject("Sword");
        gameManager.obj_sword.AddComponent<Rigidbody>();
        // No field holds the Blade; it can be reached only as the active child of Sword.
        Child("Blade", gameManager.obj_sword, true);
        var heroController = gameManager.obj_sword.AddComponent<THeroController>();
        heroController.gameManager = gameManager;
        // Each AddComponent call appends a new AudioSource, so the four fields hold four separate
        // sources on the sword, and GetComponent<AudioSource> would return only the first.
        heroController.sound_hitwithouttouch = gameManager.obj_sword.AddComponent<AudioSource>();
        heroController.sound_hitblack = gameManager.obj_sword.AddComponent<AudioSource>();
        heroController.sound_hitcolor = gameManager.obj_sword.AddComponent<AudioSource>();
        heroController.audioSource = gameManager.obj_sword.AddComponent<AudioSource>();
        gameManager.heroController = heroController;
        // BaseBottom carries only a collider and is held by no field.
        new GameObject("BaseBottom").AddComponent<BoxCollider>();
        gameManager.obj_background = new GameObject("Background");
        gameManager.obj_background.AddComponent<SpriteRenderer>();

        // The circle image is reparented under the inactive bar, so it is hidden with the bar
        // although its own active flag is true.
        gameManager.powerup_bar = Ui<ProgressBarCircle>("powerup_bar", false);
        gameManager.powerup_bar_circle = Ui<Image>("powerup_bar_circle");
        gameManager.powerup_bar_circle.transform.parent = gameManager.powerup_bar.transform;
        gameManager.obj_winspark = Child("winspark", null, false);
        gameManager.obj_winfirework = Child("winfirework", null, false);
        gameManager.obj_swordflame1 = Child("swordflame1", null, false);
        gameManager.obj_swordflame2 = Child("swordflame2", null, false);
        // Unlike the other effects, the two shock objects start active, each with a
        // ParticleSystem.
        gameManager.obj_swordshock = Child("swordshock", null, true);
        gameManager.obj_swordshock.AddComponent<ParticleSystem>();
        gameManager.obj_swordshocksmall = Child("swordshocksmall", null, true);
        gameManager.obj_swordshocksmall.AddComponent<ParticleSystem>();

        gameManager.admobManager = new GameObject("TAdmobManager").AddComponent<TAdmobManager>();
        gameManager.admobManager.gameManager = gameManager;
        gameManager.purchaseManager = new GameObject("TPurchaseManager").AddComponent<TPurchaseManager>();
        gameManager.purchaseManager.gameManager = gameManager;
        gameManager.purchaseManager.admobManager = gameManager.admobManager;
        gameManager.leaderboardManager = new GameObject("TLeaderboardManager").AddComponent<TLeaderboardManager>();

        // In this scene the tap-to-skip label calls LoseGame, where the Runner passes NewGame.
        Menu(gameManager, gameManager.LoseGame);
        // tapAndHold gets no Button, so click reports it as not a visible button; tapToContinue
        // gets one that calls NextGame.
        gameManager.lb_tapAndHold = Label("tapAndHold", "TAP AND HOLD", null, true);
        gameManager.lb_tapToContinue = Label("tapToContinue", "TAP TO CONTINUE", gameManager.NextGame, true);
        gameManager.lb_levelCompleted = Ui<TextMeshProUGUI>("levelCompleted");
        gameManager.lb_notice = Ui<TextMeshProUGUI>("notice", false);
        gameManager.lb_score = Ui<TextMeshProUGUI>("score");
        gameManager.lb_bestscore = Ui<TextMeshProUGUI>("bestscore");
        gameManager.canvasBackground = Ui<Image>("canvasBackground", false);
        gameManager.soundButton = gameManager.gameObject.AddComponent<AudioSource>();
        gameManager.soundFire = gameManager.gameObject.AddComponent<AudioSource>();
        gameManager.soundWin = gameManager.gameObject.AddComponent<AudioSource>();
        gameManager.soundLose = gameManager.gameObject.AddComponent<AudioSource>();
    }

    // What both managers hold under the same names: the buttons and their icons, the level labels,
    // the countdown with its tap-to-skip label, and the progress bar.
    static void Menu(MonoBehaviour manager, Action skip)
    {
        // GetField finds a public field by name on whichever manager is passed; a name the manager
        // lacks gives null and the call throws, so both managers need every name used below.
        void Set(string field, object value) => manager.GetType().GetField(field).SetValue(manager, value);
        foreach (var (field, method) in buttons)
        {
            // Only the leaderboard button starts active; the other seven start hidden.
            var button = Ui<Button>(field, field == "leaderboard");
            button.gameObject.AddComponent<Image>();
            // CreateDelegate binds the named method of this manager as a parameterless Action and
            // throws if no such method can be bound.
            button.onClick.AddListener((Action)Delegate.CreateDelegate(typeof(Action), manager, method));
            Set(field, button);
        }
        foreach (var icon in new[] { "vibrateOn", "vibrateOff", "soundOn", "soundOff" })
            Set(icon, new Sprite { name = icon });
        Set("currentLevel", Ui<Text>("currentLevel"));
        Set("nextLevel", Ui<Text>("nextLevel"));
        Set("endGameCountdownText", Ui<Text>("endGameCountdownText", false));
        Set("tapToSkip", Label("tapToSkip", "TAP TO SKIP", skip, false));
        var progress = Ui<Slider>("progress_bar", false);
        // The bar starts hidden, with maxValue set to 100.
        progress.maxValue = 100;
        Set("progress_bar", progress);
    }

    // A section of obstacles 17 units long.
    static GameObject Section(int number, LevelManager levelManager)
    {
        var section = new GameObject("Group" + number);
        // Three blocks at z 2, 7 and 12, with x = (3·number + 5i) mod 7 − 3 in −3..3; for Group1
        // that gives x 0, −2 and 3, and the middle block alone uses blockMaterial2.
        for (int i = 0; i < 3; i++)
        {
            var block = Child("Block", section, true);
            block.transform.position = new Vector3((number * 3 + i * 5) % 7 - 3, 0.5f, 2 + i * 5);
            block.AddComponent<EnemyElementsController>();
            block.AddComponent<Rigidbody>();
            block.AddComponent<BoxCollider>();
            block.AddComponent<MeshRenderer>().material = i % 2 == 0 ? levelManager.blockMaterial1 : levelManager.blockMaterial2;
        }
        return section;
    }

    // A stack: a ring of 8, 10 or 12 pieces.
    static GameObject Stack(int number)
    {
        var stack = new GameObject("Stackss" + number);
        stack.AddComponent<Animator>();
        // number % 3 * 2 is 0, 2 or 4, so Stackss1 has 10 pieces, Stackss2 has 12, Stackss3 has 8,
        // and the pattern repeats.
        int count = 8 + number % 3 * 2;
        for (int i = 0; i < count; i++)
        {
            var piece = Child("Piece" + i, stack, true);
            // Pieces are spaced evenly on a circle of radius 2 in the x-z plane at y 0; with 8
            // pieces the step is 45 degrees.
            double angle = 2 * Math.PI * i / count;
            piece.transform.position = new Vector3(2 * (float)Math.Cos(angle), 0, 2 * (float)Math.Sin(angle));
            piece.AddComponent<MeshRenderer>();
            piece.AddComponent<MeshCollider>();
            piece.AddComponent<Rigidbody>().isKinematic = true;
            piece.AddComponent<TPieceController>();
        }
        return stack;
    }

    static GameObject Child(string name, GameObject parent, bool active)
    {
        var child = new GameObject(name);
        // A null parent leaves the object at the top level; the active flag is the object's own,
        // so a child of an inactive parent is still hidden.
        child.transform.parent = parent?.transform;
        child.SetActive(active);
        return child;
    }

    /// <summary>
    /// Each Ui object is top-level and holds its Transform plus one new component of type T.
    /// </summary>
    static T Ui<T>(string name, bool active = true) where T : Component, new() => Child(name, null, active).AddComponent<T>();

    static Text Label(string name, string text, Action onClick, bool active)
    {
        var label = Ui<Text>(name, active);
        label.text = text;
        if (onClick != null)
            label.gameObject.AddComponent<Button>().onClick.AddListener(onClick);
        return label;
    }

    /// <summary>
    /// The data file is looked up beside the program, not in the working directory as the prefs
    /// file is.
    /// </summary>
    static TextAsset Data(string file) => new TextAsset { text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file)) };
}
