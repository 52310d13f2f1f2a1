// player/ does the engine's part: builds in code the two scenes that the game's scene files would hold
// (objects, components, Inspector values, event wiring; blank coloured boxes stand in for the art).
using PicaVoxel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    public const int MenuScene = 0;
    public const int GameScene = 1;

    public static int UILayer
    {
        get { return LayerMask.NameToLayer("UI"); }
    }

    public static void Register()
    {
        EngineHost.RegisterScene(MenuScene, BuildMenu);
        EngineHost.RegisterScene(GameScene, BuildGame);
    }

    // ---- Scene 0: the main menu ----

    public static void BuildMenu()
    {
        int ui = UILayer;
        GlobalPrefs globalPrefs = new GameObject("Global Prefs").AddComponent<GlobalPrefs>();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // The menu camera draws the options (UI layer); the level camera draws the turning title view.
        GameObject menuCameraObject = Obj("Menu Camera", null, new Vector3(0f, 0f, -8f));
        Camera menuCamera = menuCameraObject.AddComponent<Camera>();
        menuCamera.cullingMask = 1 << ui;
        menuCamera.depth = 1f;
        MenuOptionsClicker clicker = menuCameraObject.AddComponent<MenuOptionsClicker>();
        clicker.MenuCamera = menuCamera;
        clicker.ClickSound = menuCameraObject.AddComponent<AudioSource>();

        GameObject levelObject = Obj("Menu Level", null, new Vector3(500f, 0f, 0f));
        Level level = levelObject.AddComponent<Level>();
        level.LevelId = "menu";
        Box("Title Block", levelObject.transform, new Vector3(0f, 1f, 0f), new Vector3(4f, 2f, 4f), new Color(0.8f, 0.5f, 0.3f), true, 0);
        Box("Title Floor", levelObject.transform, Vector3.zero, new Vector3(8f, 0.2f, 8f), new Color(0.3f, 0.6f, 0.3f), true, 0);

        GameObject levelCameraObject = Obj("Level Camera", null, new Vector3(500f, 10f, -20f));
        Camera levelCamera = levelCameraObject.AddComponent<Camera>();
        levelCamera.cullingMask = ~(1 << ui);
        CameraControl titleControl = levelCameraObject.AddComponent<CameraControl>();
        titleControl.Camera = levelCamera;
        titleControl.Level = level;
        titleControl.Duration = 6f;
        titleControl.RotationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        // Options: hidden (scale 0) until the menu screen shows.
        GameObject options = Obj("Menu Options", null, Vector3.zero);
        options.transform.localScale = Vector3.zero;
        Material disabled = Mat(new Color(0.3f, 0.3f, 0.3f));
        MenuOption continueOption = Option("Continue", options.transform, new Vector3(0f, 0.8f, 0f), disabled);
        MenuOption newGameOption = Option("New game", options.transform, Vector3.zero, disabled);
        MenuOption quitOption = Option("Quit", options.transform, new Vector3(0f, -0.8f, 0f), disabled);

        GameObject bounds = new GameObject("Menu Bounds", typeof(RectTransform));
        RectTransform boundsRect = (RectTransform)bounds.transform;
        boundsRect.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        boundsRect.sizeDelta = new Vector2(Screen.width * 0.6f, Screen.height * 0.6f);
        MenuRotator rotator = new GameObject("Menu Rotator").AddComponent<MenuRotator>();
        rotator.BoundingObject = boundsRect;
        rotator.WhatToRotate = options.transform;
        rotator.MaxRotation = new Vector2(20f, 10f);
        rotator.RotationSpeed = 2f;

        GameObject logoObject = Obj("Company Logo", null, new Vector3(-1.5f, 1.6f, 0f));
        logoObject.layer = ui;
        logoObject.SetActive(false);
        Volume logo = Voxels(logoObject, 0.25f, new Color(0.9f, 0.9f, 1f),
            "###.#.#.###",
            "#.#.#.#.#..",
            "###.#.#.#..",
            "#...#.#.###");
        VoxelBuilder logoBuilder = logoObject.AddComponent<VoxelBuilder>();
        logoBuilder.BuildDuration = 1f;

        Tweener menuScreen = new GameObject("Menu Screen").AddComponent<Tweener>();
        menuScreen.Duration = 0.5f;
        menuScreen.Curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        menuScreen.Events.OnProgressUpdate.AddListener(p => options.transform.localScale = Vector3.one * (1f - p));

        TaskTimer timer = new GameObject("Title Timer").AddComponent<TaskTimer>();
        timer.Delay = 2f;
        timer.Trigger.AddListener(menuScreen.PlayReverse);

        GameObject gameScreenObject = new GameObject("Game Screen");
        Tweener gameScreen = gameScreenObject.AddComponent<Tweener>();
        gameScreen.Duration = 1f;
        gameScreen.Curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        CopyTransformTweener copy = gameScreenObject.AddComponent<CopyTransformTweener>();
        copy.Tweener = gameScreen;
        copy.ReferenceTransform = menuCameraObject.transform;
        copy.TargetTransform = Obj("Game Screen Target", null, new Vector3(0f, 0f, -1f)).transform;

        Menu menu = new GameObject("Menu").AddComponent<Menu>();
        menu.GlobalPrefs = globalPrefs;
        menu.LevelCamera = levelCamera;
        menu.level = level;
        menu.GameScreen = gameScreen;
        menu.Continue = continueOption;
        menu.MenuScreen = menuScreen;
        menu.TitleScreenTimer = timer;
        menu.TitleScreenCompanyName = logoBuilder;

        logoBuilder.OnShown.AddListener(timer.StartTimer);
        logoBuilder.OnShown.AddListener(() => menu.CanSkipIntro = true);
        gameScreen.Events.OnEnd.AddListener(menu.LoadGame);
        continueOption.OnClick.AddListener(menu.ContinueGame);
        newGameOption.OnClick.AddListener(menu.NewGame);
        quitOption.OnClick.AddListener(menu.QuitGame);
    }

    // ---- Scene 1: the game ----

    public static void BuildGame()
    {
        int ui = UILayer;
        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject audioObject = new GameObject("Audio Player");
        AudioPlayer audioPlayer = audioObject.AddComponent<AudioPlayer>();
        audioPlayer.DefaultClick = audioObject.AddComponent<AudioSource>();

        // Prefabs live under an inactive holder, so they never run.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        // HUD: a screen-space canvas (positions are screen pixels).
        GameObject hud = new GameObject("HUD", typeof(RectTransform));
        CanvasScaler scaler = hud.AddComponent<CanvasScaler>();
        Text levelName = Label("Level Name", hud.transform, new Vector3(Screen.width * 0.5f, Screen.height - 40f, 0f), "");
        levelName.fontSize = 32;
        GameObject tagPrefab = new GameObject("Game Tag", typeof(RectTransform));
        tagPrefab.transform.SetParent(prefabs.transform, false);
        GameTag tag = tagPrefab.AddComponent<GameTag>();
        tag.Text = tagPrefab.AddComponent<Text>();
        tag.Text.raycastTarget = false;
        GameObject tagsObject = new GameObject("Game Tags", typeof(RectTransform));
        tagsObject.transform.SetParent(hud.transform, false);
        GameTags gameTags = tagsObject.AddComponent<GameTags>();
        gameTags.CanvasScaler = scaler;
        gameTags.Prefab = tagPrefab;
        gameTags.ShowCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        gameTags.HideCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        gameTags.Offset = new Vector3(0f, 30f, 0f);
        GameObject touchHint = Label("Touch Hint", hud.transform, new Vector3(Screen.width * 0.5f, 40f, 0f), "Swipe to turn the view, pinch to zoom").gameObject;
        GameObject keyHint = Label("Key Hint", hud.transform, new Vector3(Screen.width * 0.5f, 40f, 0f), "Left/Right turn the view, the wheel zooms, Esc opens the menu").gameObject;

        // UI camera, far above the levels; it draws only the UI layer.
        GameObject uiCameraObject = Obj("UI Camera", null, new Vector3(0f, 1000f, 0f));
        Camera uiCamera = uiCameraObject.AddComponent<Camera>();
        uiCamera.cullingMask = 1 << ui;
        uiCamera.nearClipPlane = 0.1f;
        uiCamera.farClipPlane = 100f;
        uiCamera.depth = 1f;
        UICamera uiCameraControl = uiCameraObject.AddComponent<UICamera>();
        uiCameraControl.Camera = uiCamera;
        GameObject backdrop = Box("Backdrop", null, new Vector3(0f, 1000f, 20f), new Vector3(100f, 100f, 0.01f), new Color(0f, 0f, 0f, 0.7f), false, ui);
        backdrop.SetActive(false);
        uiCameraControl.Backdrop = backdrop;
        MenuOptionsClicker clicker = uiCameraObject.AddComponent<MenuOptionsClicker>();
        clicker.MenuCamera = uiCamera;

        // Main camera, orbiting the current level; everything but the UI layer.
        GameObject mainCameraObject = Obj("Main Camera", null, new Vector3(0f, 10f, -20f));
        mainCameraObject.tag = "MainCamera";
        Camera mainCamera = mainCameraObject.AddComponent<Camera>();
        mainCamera.cullingMask = ~(1 << ui);
        CameraControl cameraControl = mainCameraObject.AddComponent<CameraControl>();
        cameraControl.Camera = mainCamera;
        cameraControl.RotationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

        GameObject introObject = Obj("Chapter Intro", mainCameraObject.transform, new Vector3(-0.6f, 0.8f, 6f));
        introObject.SetActive(false);
        Voxels(introObject, 0.15f, new Color(1f, 0.85f, 0.3f),
            ".#.",
            "##.",
            ".#.",
            ".#.",
            "###");
        VoxelBuilder intro = introObject.AddComponent<VoxelBuilder>();
        intro.BuildDuration = 1f;

        LevelChanger levelChanger = new GameObject("Level Changer").AddComponent<LevelChanger>();
        levelChanger.MainCamera = mainCamera;
        levelChanger.ChapterNumberIntro = intro;
        levelChanger.HUDLevelName = levelName;
        levelChanger.LevelTransitionDuration = 1.5f;
        levelChanger.LevelTransitionCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        levelChanger.OnLevelShown.AddListener(cameraControl.OnLevelShown);

        // Rotation buttons, kept at the UI camera's bottom corners.
        MenuOption rotateLeft = Option("Rotate Left", null, Vector3.zero, null, new Vector3(0.5f, 0.5f, 0.1f));
        MenuOption rotateRight = Option("Rotate Right", null, Vector3.zero, null, new Vector3(0.5f, 0.5f, 0.1f));
        Corner(rotateLeft.gameObject, uiCamera, new Vector3(0.06f, 0.1f, 5f));
        Corner(rotateRight.gameObject, uiCamera, new Vector3(0.94f, 0.1f, 5f));

        PlayerController player = new GameObject("Player").AddComponent<PlayerController>();
        player.CameraController = cameraControl;
        player.UICameraRotationObjects = new GameObject[] { rotateLeft.gameObject, rotateRight.gameObject };
        rotateLeft.OnClick.AddListener(player.UserRotateCameraCW);
        rotateRight.OnClick.AddListener(player.UserRotateCameraCCW);

        // In-game menu: options in front of the UI camera, hidden until toggled.
        InGameMenu inGameMenu = new GameObject("In-Game Menu").AddComponent<InGameMenu>();
        GameObject menuPanel = Obj("Menu Panel", uiCameraObject.transform, new Vector3(0f, 0f, 4f));
        MenuOption resume = Option("Resume", menuPanel.transform, new Vector3(0f, 0.9f, 0f), null, new Vector3(2f, 0.45f, 0.1f));
        MenuOption restart = Option("Restart", menuPanel.transform, new Vector3(0f, 0.3f, 0f), null, new Vector3(2f, 0.45f, 0.1f));
        MenuOption solve = Option("Solve", menuPanel.transform, new Vector3(0f, -0.3f, 0f), null, new Vector3(2f, 0.45f, 0.1f));
        MenuOption mainMenu = Option("Main menu", menuPanel.transform, new Vector3(0f, -0.9f, 0f), null, new Vector3(2f, 0.45f, 0.1f));
        menuPanel.SetActive(false);
        inGameMenu.Menu = menuPanel;
        resume.OnClick.AddListener(inGameMenu.Toggle);
        restart.OnClick.AddListener(levelChanger.RestartCurrentLevel);
        solve.OnClick.AddListener(levelChanger.SolveCurrentLevel);
        mainMenu.OnClick.AddListener(inGameMenu.BackToMainMenu);

        Keypad keypad = BuildKeypad(prefabs.transform, ui);

        TouchController touch = new GameObject("Touch Input").AddComponent<TouchController>();
        touch.OnSwipeLeft.AddListener(player.UserRotateCameraCW);
        touch.OnSwipeRight.AddListener(player.UserRotateCameraCCW);

        MobileModifier mobile = new GameObject("Mobile Modifier").AddComponent<MobileModifier>();
        mobile.ObjectsToActivate = new GameObject[] { touchHint };
        mobile.ObjectsToDeactivate = new GameObject[] { keyHint };

        SecretLevel secret = new GameObject("Secret Level").AddComponent<SecretLevel>();

        LevelContext context = new LevelContext();
        context.LevelChanger = levelChanger;
        context.Keypad = keypad;
        context.Prefabs = prefabs.transform;
        context.SecretLevel = secret;
        GameObject levelsRoot = new GameObject("Levels");
        levelChanger.Levels = Levels.Build(levelsRoot.transform, context);
    }

    static Keypad BuildKeypad(Transform prefabs, int ui)
    {
        // Root object: Keypad.Show writes world points into its local pose. It is turned to face the UI
        // camera with its back (+z) so that keys sink along local back and digits read left to right.
        GameObject keypadObject = Obj("Keypad", null, new Vector3(0f, 1000f, 5f));
        keypadObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        keypadObject.layer = ui;
        Box("Keypad Body", keypadObject.transform, Vector3.zero, new Vector3(2.4f, 3.4f, 0.2f), new Color(0.2f, 0.2f, 0.25f), true, ui);
        Box("Keypad Screen Panel", keypadObject.transform, new Vector3(0f, 1.2f, 0.12f), new Vector3(2f, 0.6f, 0.05f), new Color(0.05f, 0.1f, 0.05f), false, ui);
        GameObject screen = Obj("Keypad Screen", keypadObject.transform, new Vector3(0f, 1.2f, 0.16f));
        screen.layer = ui;

        GameObject digit = Obj("Keypad Digit", prefabs, Vector3.zero);
        digit.layer = ui;
        TextMesh digitText = digit.AddComponent<TextMesh>();
        digitText.text = "_";
        digitText.characterSize = 0.1f;
        digit.AddComponent<MeshRenderer>().sharedMaterial = Mat(new Color(0.3f, 1f, 0.3f));

        Keypad keypad = keypadObject.AddComponent<Keypad>();
        keypad.Screen = screen.transform;
        keypad.ScreenPrefab = digit;
        keypad.validMaterial = Mat(new Color(0.3f, 1f, 0.3f));
        keypad.invalidMaterial = Mat(new Color(1f, 0.25f, 0.2f));
        keypad.ShowCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        keypad.HideCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        keypad.KeyPressCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        keypad.KeyPressDuration = 0.1f;
        keypad.DefaultBeforeShowing = Pose(new Vector3(0f, 994f, 5f), new Vector3(0f, 180f, 0f), Vector3.one);
        keypad.Hiding = Pose(new Vector3(0f, 1000f, 5f), new Vector3(0f, 180f, 0f), Vector3.one * 0.01f);

        KeypadKey[] keys = new KeypadKey[10];
        for (int i = 0; i < 10; i++)
        {
            int row = i == 0 ? 3 : (i - 1) / 3;
            int column = i == 0 ? 1 : (i - 1) % 3;
            GameObject key = Box("Key " + i, keypadObject.transform, new Vector3((1 - column) * 0.7f, 0.5f - row * 0.55f, 0.2f),
                new Vector3(0.55f, 0.42f, 0.15f), new Color(0.7f, 0.7f, 0.75f), true, ui);
            keys[i] = key.AddComponent<KeypadKey>();
            keys[i].KeyValue = (char)('0' + i);
        }
        keypad.WorldKeys = keys;
        return keypad;
    }

    // ---- Small building helpers ----

    public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    public static Material Mat(Color color)
    {
        Material material = new Material();
        material.color = color;
        return material;
    }

    /// <summary>A blank box for art: a MeshRenderer with a plain material and, optionally, a BoxCollider.</summary>
    public static GameObject Box(string name, Transform parent, Vector3 localPosition, Vector3 scale, Color color, bool collider, int layer)
    {
        GameObject box = Obj(name, parent, localPosition);
        box.layer = layer;
        box.transform.localScale = scale;
        box.AddComponent<MeshRenderer>().sharedMaterial = Mat(color);
        if (collider)
        {
            box.AddComponent<BoxCollider>();
        }
        return box;
    }

    static MenuOption Option(string name, Transform parent, Vector3 localPosition, Material disabled, Vector3? scale = null)
    {
        GameObject box = Box(name, parent, localPosition, scale ?? new Vector3(3f, 0.6f, 0.2f), new Color(0.25f, 0.45f, 0.8f), true, UILayer);
        MenuOption option = box.AddComponent<MenuOption>();
        option.OverColor = new Color(1f, 0.8f, 0.2f);
        option.DisabledMaterial = disabled ?? Mat(new Color(0.3f, 0.3f, 0.3f));
        option.OnOver.AddListener(() => option.TweenMaterial(1f));
        option.OnOut.AddListener(() => option.TweenMaterial(0f));
        return option;
    }

    static void Corner(GameObject gameObject, Camera camera, Vector3 viewportAnchor)
    {
        ScreenPositioner positioner = gameObject.AddComponent<ScreenPositioner>();
        positioner.CameraToPositionTo = camera;
        positioner.ViewportAnchor = viewportAnchor;
        positioner.UpdateOnUpdate = true;
    }

    static Text Label(string name, Transform parent, Vector3 screenPosition, string text)
    {
        GameObject gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.position = screenPosition;
        Text label = gameObject.AddComponent<Text>();
        label.text = text;
        label.raycastTarget = false;
        return label;
    }

    static TransformValues Pose(Vector3 position, Vector3 rotation, Vector3 scale)
    {
        GameObject temp = new GameObject("pose");
        TransformValues values = new TransformValues(temp.transform);
        Object.DestroyImmediate(temp);
        values.Position = position;
        values.Rotation = rotation;
        values.Scale = scale;
        return values;
    }

    /// <summary>A one-voxel-deep volume whose '#' cells (top row first) are active voxels.</summary>
    static Volume Voxels(GameObject gameObject, float voxelSize, Color color, params string[] rows)
    {
        Volume volume = gameObject.AddComponent<Volume>();
        volume.XSize = rows[0].Length;
        volume.YSize = rows.Length;
        volume.ZSize = 1;
        volume.VoxelSize = voxelSize;
        for (int y = 0; y < rows.Length; y++)
        {
            for (int x = 0; x < rows[y].Length; x++)
            {
                Voxel voxel = new Voxel();
                voxel.State = rows[rows.Length - 1 - y][x] == '#' ? VoxelState.Active : VoxelState.Inactive;
                voxel.Color = color;
                volume.SetVoxelAtArrayPosition(new PicaVoxelPoint(x, y, 0), voxel);
            }
        }
        return volume;
    }
}
