// Builds in code the two scenes the game's scene files would hold: objects, components, Inspector
// values and event wiring, with blank boxes for the art.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static LevelKit;

/// <summary>
/// Builds each scene in code when its builder runs. Register only hands the two builder methods to
/// EngineHost under the indexes below.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Scene indexes: each is paired with its builder in Register, so loading an index runs that
    /// builder.
    /// </summary>
    public const int MenuScene = 0;
    public const int GameScene = 1;

    /// <summary>
    /// Passes the methods themselves, not calls to them, so no objects are made here.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(MenuScene, BuildMenu);
        EngineHost.RegisterScene(GameScene, BuildGame);
    }

    public static void BuildMenu()
    {
        // The UI layer index is read once; it is used both for culling masks and for setting
        // object layers.
        int ui = UILayer;
        GlobalPrefs globalPrefs = new GameObject("Global Prefs").AddComponent<GlobalPrefs>();
        // Unity UI needs an EventSystem in the scene to deliver pointer events.
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // The menu camera draws the options (UI layer); the level camera the turning title view.
        GameObject menuCameraObject = Empty("Menu Camera", null, new Vector3(0f, 0f, -8f));
        Camera menuCamera = menuCameraObject.AddComponent<Camera>();
        // Only the UI layer passes this mask. For example, with layer 5 the mask is 1 << 5 = 32.
        menuCamera.cullingMask = 1 << ui;
        MenuOptionsClicker clicker = menuCameraObject.AddComponent<MenuOptionsClicker>();
        clicker.MenuCamera = menuCamera;
        // The click sound sits on the same object as the clicker.
        clicker.ClickSound = menuCameraObject.AddComponent<AudioSource>();

        // The title level sits 500 units along x, away from the options at the origin. The level
        // camera below shares that x, 20 units behind and 10 above.
        Level level = Empty("Menu Level", null, new Vector3(500f, 0f, 0f)).AddComponent<Level>();
        level.LevelId = "menu";
        Box("Title Block", level.transform, new Vector3(0f, 1f, 0f), new Vector3(4f, 2f, 4f), new Color(0.8f, 0.5f, 0.3f));
        Box("Title Floor", level.transform, Vector3.zero, new Vector3(8f, 0.2f, 8f), new Color(0.3f, 0.6f, 0.3f));

        GameObject levelCameraObject = Empty("Level Camera", null, new Vector3(500f, 10f, -20f));
        Camera levelCamera = levelCameraObject.AddComponent<Camera>();
        // This is the exact complement of the menu camera's mask, so each object is drawn by
        // exactly one of the two cameras.
        levelCamera.cullingMask = ~(1 << ui);
        CameraControl titleControl = levelCameraObject.AddComponent<CameraControl>();
        titleControl.Camera = levelCamera;
        titleControl.Level = level;
        titleControl.Duration = 6f;
        // A linear 0-to-1 curve over 6 seconds gives the title view an even turn.
        titleControl.RotationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        // Options: hidden (scale 0) until the menu screen shows.
        Transform options = Empty("Menu Options", null, Vector3.zero).transform;
        options.localScale = Vector3.zero;
        // One size for all three options. Centers 0.8 apart with height 0.6 leave a 0.2 gap
        // between buttons.
        Vector3 size = new Vector3(3f, 0.6f, 0.2f);
        MenuOption continueOption = Option("Continue", options, new Vector3(0f, 0.8f, 0f), size);
        MenuOption newGameOption = Option("New game", options, Vector3.zero, size);
        MenuOption quitOption = Option("Quit", options, new Vector3(0f, -0.8f, 0f), size);

        // Building the object with a RectTransform component makes its transform a RectTransform,
        // so the cast holds.
        RectTransform bounds = (RectTransform)new GameObject("Menu Bounds", typeof(RectTransform)).transform;
        bounds.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        // The bounds are centered on the screen and span 60% of it, read once at build time. A
        // 1920x1080 screen gives center (960, 540) and size 1152x648.
        bounds.sizeDelta = new Vector2(Screen.width * 0.6f, Screen.height * 0.6f);
        MenuRotator rotator = new GameObject("Menu Rotator").AddComponent<MenuRotator>();
        rotator.BoundingObject = bounds;
        rotator.WhatToRotate = options;
        rotator.MaxRotation = new Vector2(20f, 10f);
        // The options tilt at most 20 on one axis and 10 on the other.
        rotator.RotationSpeed = 2f;

        GameObject logoObject = Empty("Company Logo", null, new Vector3(-1.5f, 1.6f, 0f));
        logoObject.layer = ui;
        // The logo starts inactive and is on the UI layer, so only the menu camera draws it.
        logoObject.SetActive(false);
        Voxels(logoObject, 0.25f, new Color(0.9f, 0.9f, 1f),
            "###.#.#.###",
            "#.#.#.#.#..",
            "###.#.#.#..",
            "#...#.#.###");
        VoxelBuilder logoBuilder = logoObject.AddComponent<VoxelBuilder>();
        logoBuilder.BuildDuration = 1f;

        Tweener menuScreen = new GameObject("Menu Screen").AddComponent<Tweener>();
        menuScreen.Duration = 0.5f;
        menuScreen.Curve = Curve();
        // Played in reverse (the title timer, or a return to the menu), it grows the options in.
        menuScreen.Events.OnProgressUpdate.AddListener(p => options.localScale = Vector3.one * p);

        TaskTimer timer = new GameObject("Title Timer").AddComponent<TaskTimer>();
        timer.Delay = 2f;
        // Playing in reverse is what grows the options in, as the listener above reads progress as
        // scale.
        timer.Trigger.AddListener(menuScreen.PlayReverse);

        GameObject gameScreenObject = new GameObject("Game Screen");
        Tweener gameScreen = gameScreenObject.AddComponent<Tweener>();
        gameScreen.Duration = 1f;
        gameScreen.Curve = Curve();
        CopyTransformTweener copy = gameScreenObject.AddComponent<CopyTransformTweener>();
        copy.Tweener = gameScreen;
        copy.ReferenceTransform = menuCameraObject.transform;
        // The target is at z = -1, 7 units nearer the origin than the menu camera at z = -8. It is
        // the pose the game-screen tween works toward, with the menu camera as reference.
        copy.TargetTransform = Empty("Game Screen Target", null, new Vector3(0f, 0f, -1f)).transform;

        Menu menu = new GameObject("Menu").AddComponent<Menu>();
        menu.GlobalPrefs = globalPrefs;
        menu.LevelCamera = levelCamera;
        // The field name is lowercase here, unlike the other Menu fields.
        menu.level = level;
        menu.GameScreen = gameScreen;
        menu.Continue = continueOption;
        menu.MenuScreen = menuScreen;
        menu.TitleScreenTimer = timer;
        menu.TitleScreenCompanyName = logoBuilder;

        // Chain: the logo finishes showing, the timer runs 2 seconds, and then the options grow
        // in.
        logoBuilder.OnShown.AddListener(timer.StartTimer);
        // The intro can be skipped only after the logo has been shown.
        logoBuilder.OnShown.AddListener(() => menu.CanSkipIntro = true);
        // The game loads only when the 1-second game-screen tween ends, not when it starts.
        gameScreen.Events.OnEnd.AddListener(menu.LoadGame);
        continueOption.OnClick.AddListener(menu.ContinueGame);
        newGameOption.OnClick.AddListener(menu.NewGame);
        quitOption.OnClick.AddListener(menu.QuitGame);
    }

    public static void BuildGame()
    {
        int ui = UILayer;
        // The game scene makes its own EventSystem, just as the menu scene does.
        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject audioObject = new GameObject("Audio Player");
        // The default click sound is an AudioSource on the player's own object.
        audioObject.AddComponent<AudioPlayer>().DefaultClick = audioObject.AddComponent<AudioSource>();

        // Prefabs live under an inactive holder, so they never run.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        // HUD: a screen-space canvas (positions are screen pixels).
        GameObject hud = new GameObject("HUD", typeof(RectTransform));
        // The level name starts empty, 40 pixels below the top center of the screen.
        Text levelName = Label("Level Name", hud.transform, new Vector3(Screen.width * 0.5f, Screen.height - 40f, 0f), "");
        GameObject tagPrefab = new GameObject("Game Tag", typeof(RectTransform));
        // Passing false keeps local values and places the tag under the inactive Prefabs holder.
        tagPrefab.transform.SetParent(prefabs.transform, false);
        GameTag tag = tagPrefab.AddComponent<GameTag>();
        tag.Text = tagPrefab.AddComponent<Text>();
        // With raycastTarget off, tags never catch pointer events meant for the buttons beneath
        // them.
        tag.Text.raycastTarget = false;
        GameObject tagsObject = new GameObject("Game Tags", typeof(RectTransform));
        tagsObject.transform.SetParent(hud.transform, false);
        GameTags gameTags = tagsObject.AddComponent<GameTags>();
        // The CanvasScaler sits on the HUD root but is handed to GameTags.
        gameTags.CanvasScaler = hud.AddComponent<CanvasScaler>();
        gameTags.Prefab = tagPrefab;
        gameTags.ShowCurve = Curve();
        gameTags.HideCurve = Curve();
        // Both hints share one spot, 40 pixels above the bottom center. The Mobile Modifier below
        // chooses which of them stays on.
        Vector3 hintPosition = new Vector3(Screen.width * 0.5f, 40f, 0f);
        GameObject touchHint = Label("Touch Hint", hud.transform, hintPosition, "Swipe to turn the view, pinch to zoom").gameObject;
        GameObject keyHint = Label("Key Hint", hud.transform, hintPosition, "Left/Right turn the view, the wheel zooms, Esc opens the menu").gameObject;

        // UI camera, far above the levels; it draws only the UI layer.
        GameObject uiCameraObject = Empty("UI Camera", null, new Vector3(0f, 1000f, 0f));
        Camera uiCamera = uiCameraObject.AddComponent<Camera>();
        uiCamera.cullingMask = 1 << ui;
        uiCamera.nearClipPlane = 0.1f;
        // The clip range of 0.1 to 100 covers the keypad, the panel and the backdrop placed in
        // front of this camera.
        uiCamera.farClipPlane = 100f;
        UICamera uiCameraControl = uiCameraObject.AddComponent<UICamera>();
        uiCameraControl.Camera = uiCamera;
        // The backdrop is 20 units in front of the UI camera, since both sit at y = 1000 and the
        // camera is at z = 0. At 100 by 100 with alpha 0.7, it dims whatever lies behind the UI.
        uiCameraControl.Backdrop = Box("Backdrop", null, new Vector3(0f, 1000f, 20f), new Vector3(100f, 100f, 0.01f), new Color(0f, 0f, 0f, 0.7f), false, ui);
        uiCameraControl.Backdrop.SetActive(false);
        // This clicker gets no click sound, unlike the menu scene's clicker.
        uiCameraObject.AddComponent<MenuOptionsClicker>().MenuCamera = uiCamera;

        // Main camera, orbiting the current level; everything but the UI layer.
        GameObject mainCameraObject = Empty("Main Camera", null, new Vector3(0f, 10f, -20f));
        // The tag lets Camera.main find this camera.
        mainCameraObject.tag = "MainCamera";
        Camera mainCamera = mainCameraObject.AddComponent<Camera>();
        mainCamera.cullingMask = ~(1 << ui);
        // No Level is set here, unlike the title camera. It learns each level through
        // OnLevelShown, wired to the Level Changer below.
        CameraControl cameraControl = mainCameraObject.AddComponent<CameraControl>();
        cameraControl.Camera = mainCamera;
        cameraControl.RotationCurve = Curve();
        // A wheel notch reads 400 on "Zoom Camera" (InputManager.json), a 100 to 110 px pinch 1050: 1 and 2.6 units.
        cameraControl.ZoomSpeed = 0.0025f;

        // As a child of the main camera, the intro follows it at 6 units ahead, slightly left and
        // up.
        GameObject introObject = Empty("Chapter Intro", mainCameraObject.transform, new Vector3(-0.6f, 0.8f, 6f));
        introObject.SetActive(false);
        Voxels(introObject, 0.15f, new Color(1f, 0.85f, 0.3f),
            ".#.",
            "##.",
            ".#.",
            ".#.",
            "###");
        VoxelBuilder intro = introObject.AddComponent<VoxelBuilder>();
        intro.BuildDuration = 1f;
        TaskTimer introTimer = new GameObject("Chapter Intro Timer").AddComponent<TaskTimer>();
        introTimer.Delay = 2f;
        introTimer.Trigger.AddListener(intro.Hide);
        // Cycle: the intro finishes showing, the timer waits 2 seconds, and then the intro hides
        // itself.
        intro.OnShown.AddListener(introTimer.StartTimer);

        LevelChanger levelChanger = new GameObject("Level Changer").AddComponent<LevelChanger>();
        levelChanger.MainCamera = mainCamera;
        levelChanger.ChapterNumberIntro = intro;
        levelChanger.HUDLevelName = levelName;
        levelChanger.LevelTransitionDuration = 1.5f;
        levelChanger.LevelTransitionCurve = Curve();
        levelChanger.OnLevelShown.AddListener(cameraControl.OnLevelShown);

        // Rotation buttons, kept at the UI camera's bottom corners.
        MenuOption rotateLeft = Option("Rotate Left", null, Vector3.zero, new Vector3(0.5f, 0.5f, 0.1f));
        MenuOption rotateRight = Option("Rotate Right", null, Vector3.zero, new Vector3(0.5f, 0.5f, 0.1f));
        Corner(rotateLeft.gameObject, uiCamera, new Vector3(0.06f, 0.1f, 5f));
        // The anchors mirror each other around 0.5 (0.06 and 0.94), both 5 units out from the
        // camera.
        Corner(rotateRight.gameObject, uiCamera, new Vector3(0.94f, 0.1f, 5f));

        PlayerController player = new GameObject("Player").AddComponent<PlayerController>();
        player.CameraController = cameraControl;
        player.UICameraRotationObjects = new GameObject[] { rotateLeft.gameObject, rotateRight.gameObject };
        rotateLeft.OnClick.AddListener(player.UserRotateCameraCW);
        // The left button turns clockwise and the right counterclockwise, matching the swipes
        // wired below.
        rotateRight.OnClick.AddListener(player.UserRotateCameraCCW);

        // In-game menu: options in front of the UI camera, hidden until toggled.
        InGameMenu inGameMenu = new GameObject("In-Game Menu").AddComponent<InGameMenu>();
        // The panel sits 4 units ahead of the UI camera. Its backdrop at local z 0.5 ends up 4.5
        // ahead, still short of the buttons at 5.
        Transform panel = Empty("Menu Panel", uiCameraObject.transform, new Vector3(0f, 0f, 4f)).transform;
        // Covers the view between the options and the rotation buttons, so the pointer reaches no button.
        Box("Menu Panel Backdrop", panel, new Vector3(0f, 0f, 0.5f), new Vector3(20f, 12f, 0.01f), new Color(0f, 0f, 0f, 0.5f), true, ui);
        Vector3 size = new Vector3(2f, 0.45f, 0.1f);
        // Option centers are 0.6 apart at height 0.45, leaving a 0.15 gap between them.
        Option("Resume", panel, new Vector3(0f, 0.9f, 0f), size).OnClick.AddListener(inGameMenu.Toggle);
        Option("Restart", panel, new Vector3(0f, 0.3f, 0f), size).OnClick.AddListener(levelChanger.RestartCurrentLevel);
        Option("Solve", panel, new Vector3(0f, -0.3f, 0f), size).OnClick.AddListener(levelChanger.SolveCurrentLevel);
        Option("Main menu", panel, new Vector3(0f, -0.9f, 0f), size).OnClick.AddListener(inGameMenu.BackToMainMenu);
        // The panel is deactivated only after all four options and their listeners exist.
        panel.gameObject.SetActive(false);
        inGameMenu.Menu = panel.gameObject;

        // The keypad is built before the context, which needs it.
        Keypad keypad = BuildKeypad(prefabs.transform, ui);

        TouchController touch = new GameObject("Touch Input").AddComponent<TouchController>();
        touch.OnSwipeLeft.AddListener(player.UserRotateCameraCW);
        touch.OnSwipeRight.AddListener(player.UserRotateCameraCCW);

        MobileModifier mobile = new GameObject("Mobile Modifier").AddComponent<MobileModifier>();
        mobile.ObjectsToActivate = new GameObject[] { touchHint };
        mobile.ObjectsToDeactivate = new GameObject[] { keyHint };

        LevelContext context = new LevelContext();
        context.LevelChanger = levelChanger;
        context.Keypad = keypad;
        context.Prefabs = prefabs.transform;
        context.SecretLevel = new GameObject("Secret Level").AddComponent<SecretLevel>();
        // Levels are built last, once the changer, keypad, prefab holder and secret level exist.
        // Their result is stored back on the changer.
        levelChanger.Levels = Levels.Build(new GameObject("Levels").transform, context);
    }

    static Keypad BuildKeypad(Transform prefabs, int ui)
    {
        // Keypad.Show writes world points into the root's local pose. Its back (+z) faces the UI
        // camera, so keys sink along local back and digits read left to right.
        GameObject keypadObject = Empty("Keypad", null, new Vector3(0f, 1000f, 5f));
        // The 180-degree turn about y is what points the keypad's +z toward the UI camera, which
        // looks along world +z from z = 0.
        keypadObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        keypadObject.layer = ui;
        Transform root = keypadObject.transform;
        Box("Keypad Body", root, Vector3.zero, new Vector3(2.4f, 3.4f, 0.2f), new Color(0.2f, 0.2f, 0.25f), true, ui);
        // Panel depth 0.05 at z 0.12 spans 0.095 to 0.145, standing out from the body face at 0.1.
        // The screen anchor at 0.16 lies just past it on the camera side.
        Box("Keypad Screen Panel", root, new Vector3(0f, 1.2f, 0.12f), new Vector3(2f, 0.6f, 0.05f), new Color(0.05f, 0.1f, 0.05f), false, ui);
        GameObject screen = Empty("Keypad Screen", root, new Vector3(0f, 1.2f, 0.16f));
        screen.layer = ui;

        // The digit template lives under the inactive Prefabs holder, with "_" as its shown text.
        TextMesh digitText = WorldText("Keypad Digit", prefabs, Vector3.zero, new Color(0.3f, 1f, 0.3f));
        digitText.gameObject.layer = ui;
        digitText.text = "_";

        Keypad keypad = keypadObject.AddComponent<Keypad>();
        keypad.Screen = screen.transform;
        keypad.ScreenPrefab = digitText.gameObject;
        keypad.validMaterial = Mat(new Color(0.3f, 1f, 0.3f));
        keypad.invalidMaterial = Mat(new Color(1f, 0.25f, 0.2f));
        keypad.ShowCurve = Curve();
        keypad.HideCurve = Curve();
        keypad.KeyPressCurve = Curve();
        keypad.KeyPressDuration = 0.1f;
        keypad.DefaultBeforeShowing = new TransformValues(root);
        // Before showing, the keypad waits 6 units below its resting y of 1000.
        keypad.DefaultBeforeShowing.Position = new Vector3(0f, 994f, 5f);
        keypad.Hiding = new TransformValues(root);
        // When hidden, the keypad shrinks to 1% of its size.
        keypad.Hiding.Scale = Vector3.one * 0.01f;

        KeypadKey[] keys = new KeypadKey[10];
        for (int i = 0; i < 10; i++)
        {
            // Keys 1 to 9 fill rows 0 to 2 three at a time, and key 0 sits alone in row 3, middle
            // column. For example, key 7 gives row (7-1)/3 = 2 and column (7-1)%3 = 0.
            int row = i == 0 ? 3 : (i - 1) / 3;
            int column = i == 0 ? 1 : (i - 1) % 3;
            // Column 0 gets local x = +0.7, which the 180-degree turn puts on the camera's left.
            // Key 7 lands at (0.7, -0.6, 0.2), and key 0 at (0, -1.15, 0.2).
            Vector3 position = new Vector3((1 - column) * 0.7f, 0.5f - row * 0.55f, 0.2f);
            keys[i] = Box("Key " + i, root, position, new Vector3(0.55f, 0.42f, 0.15f), new Color(0.7f, 0.7f, 0.75f), true, ui).AddComponent<KeypadKey>();
            // The array index equals the digit, so keys[7] carries '7'.
            keys[i].KeyValue = (char)('0' + i);
        }
        keypad.WorldKeys = keys;
        return keypad;
    }

    /// <summary>
    /// Pins a button to a fixed anchor of the given camera and updates it every frame.
    /// </summary>
    static void Corner(GameObject gameObject, Camera camera, Vector3 viewportAnchor)
    {
        ScreenPositioner positioner = gameObject.AddComponent<ScreenPositioner>();
        positioner.CameraToPositionTo = camera;
        positioner.ViewportAnchor = viewportAnchor;
        positioner.UpdateOnUpdate = true;
    }
}
