// The menus, keypad, game tags, touch input and effects, driven through the player's commands.
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class InterfaceTests : GameTest
{
    /// <summary>
    /// Regex.Escape makes the part match literally, and matches do not overlap; for example,
    /// Count("aaaa", "aa") is 2 and Count("aaa", "aa") is 1.
    /// </summary>
    static int Count(string text, string part)
    {
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    /// <summary>
    /// This gives the object's position in that camera's screen pixels, and throws
    /// NullReferenceException if the object is not found.
    /// </summary>
    static Vector3 OnScreen(Camera camera, string name)
    {
        return camera.WorldToScreenPoint(Find(name).transform.position);
    }

    /// <summary>
    /// The touch is at the screen centre shifted by x pixels along the horizontal axis, with phase
    /// Moved.
    /// </summary>
    static Touch Finger(float x)
    {
        return CommandRunner.MakeTouch(CommandRunner.Centre + new Vector2(x, 0f), TouchPhase.Moved);
    }

    /// <summary>An inactive object for a component whose fields are set before its Awake runs.</summary>
    static GameObject Inactive(string name)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    [Fact]
    public void SwipeTurnsOncePerTouchAndPinchZooms()
    {
        StartGame("kitchen");
        TouchController touch = Find<TouchController>();
        int rights = 0;
        // This counts every right swipe the TouchController raises, to show that one long swipe
        // fires only once.
        touch.OnSwipeRight.AddListener(() => rights++);
        CameraControlOrientations start = CameraControl.singleton.Orientation;
        Run("swipe 200 0", "wait 1");
        Assert.Equal(1, rights);
        // A right swipe steps the orientation one place back in the enum with wraparound, assuming
        // four values; for example, start 0 gives (0 + 3) % 4 = 3, and start 2 gives 1.
        Assert.Equal((CameraControlOrientations)(((int)start + 3) % 4), CameraControl.singleton.Orientation);
        Run("swipe -200 0", "wait 1");
        Assert.Equal(start, CameraControl.singleton.Orientation);
        float distance = CameraControl.singleton.Distance;
        // The fingers spreading from 100 to 110 pixels apart zoom in, bringing the distance down
        // by between 1 and 5.
        Run("pinch 100 110");
        float zoomed = CameraControl.singleton.Distance;
        Assert.InRange(distance - zoomed, 1f, 5f);
        Run("wait 0.5");
        // With no touches left, the distance must stay where the pinch left it, with no drift.
        Assert.Equal(zoomed, CameraControl.singleton.Distance);
        Run("scroll -3");
        // The pinch does not block the wheel, which adds exactly 3; the check rounds to three
        // decimal places.
        Assert.Equal(zoomed + 3f, CameraControl.singleton.Distance, 3);
        Run("pinch 110 100");
        // Fingers moving closer together zoom out, past where the wheel had left the distance.
        Assert.True(CameraControl.singleton.Distance > zoomed + 3f);

        // Lifting one finger ends the pinch; the next pinch starts from its own first distance.
        Input.SetTouches(Finger(-50f), Finger(50f));
        Runner.Frames(1);
        Input.SetTouches(Finger(-55f), Finger(55f));
        Runner.Frames(1);
        // A single remaining finger ends the pinch, and the distance is read after this frame as
        // the reference.
        Input.SetTouches(Finger(-55f));
        Runner.Frames(1);
        float lifted = CameraControl.singleton.Distance;
        Runner.Frames(10);
        // The new pinch starts 200 pixels apart, far from the last 110. Two frames with unchanged
        // fingers must leave the distance alone, which would not hold if the old starting distance
        // were reused.
        Input.SetTouches(Finger(-100f), Finger(100f));
        Runner.Frames(2);
        Assert.Equal(lifted, CameraControl.singleton.Distance);
        // SetTouches with no arguments clears every touch, so the swipe below starts with a free
        // screen.
        Input.SetTouches();
        Runner.Frames(1);

        // A touch taps where it is, not where the mouse last clicked.
        Run("key Escape", "click Resume", "key Escape", "swipe 0 -200");
        // The last Escape leaves the menu open. The downward swipe's tap must not fall on Resume,
        // where the mouse clicked last, so the panel is still found afterwards.
        Assert.NotNull(Find("Menu Panel"));
    }

    [Fact]
    public void EscapeTogglesMenuAndInputAndItsOptionsRestartSolveAndLeave()
    {
        StartGame("kitchen");
        Run("key Escape");
        Assert.NotNull(Find("Menu Panel"));
        // While the menu is open, PlayerController.IsEnabled is false, and clicks on the scene and
        // on the camera buttons are ignored.
        Assert.False(PlayerController.IsEnabled);
        CameraControlOrientations orientation = CameraControl.singleton.Orientation;
        Run("click KitchenTap", "click Rotate Left");
        Assert.Equal("off", State("KitchenTap"));
        Assert.Equal(orientation, CameraControl.singleton.Orientation);
        // The second Escape closes the menu, and the same tap click now works.
        Run("key Escape", "click KitchenTap");
        Assert.Null(Find("Menu Panel"));
        Assert.Equal("on", State("KitchenTap"));
        Run("key Escape", "click Restart");
        Assert.Equal("off", State("KitchenTap"));
        // From the menu, Restart turns the tap back off, and Solve reaches the next level within 4
        // seconds.
        Assert.Contains("level \"The Gardens\"", Run("click Solve", "wait 4"));
        Run("click Main menu", "wait 0.1");
        Assert.NotNull(Find<Menu>());
        // Going to the main menu leaves a Menu and no LevelChanger.
        Assert.Null(Find<LevelChanger>());
    }

    [Fact]
    public void KeypadFliesInTakesKeysAndClicksRejectsWrongAndAcceptsRight()
    {
        StartGame("office");
        string note = Run("click OfficeNote");
        // Groups[1] holds the digits after the note's text; if the regex does not match, Value is
        // empty and the next assert fails.
        string password = Regex.Match(note, "A sticky note: (\\d+)").Groups[1].Value;
        Assert.Matches("^\\d{4}$", password);
        Camera ui = UICamera.singleton.Camera;
        Vector3 origin = OnScreen(CameraControl.MainCamera, "OfficeComputer");
        Run("click OfficeComputer");
        Vector3 start = OnScreen(ui, "Keypad");
        // When the keypad appears it starts within 25 screen pixels of the computer, so it flies
        // out from the object that was clicked.
        Assert.InRange(start.x, origin.x - 25, origin.x + 25);
        Assert.InRange(start.y, origin.y - 25, origin.y + 25);
        Run("wait 1");
        // After a second the keypad rests at a fixed world point.
        Assert.Equal(new Vector3(0f, 1000f, 5f), Find("Keypad").transform.position);
        // Only the last digit is changed, by adding 1 with wraparound; for example, "1239" becomes
        // "1230" and "5501" becomes "5502".
        string wrong = password.Substring(0, 3) + (char)('0' + (password[3] - '0' + 1) % 10);
        string screen = string.Empty;
        foreach (char digit in wrong)
        {
            screen = Run("key Alpha" + digit);
        }
        Assert.Contains("keypad " + string.Join(" ", wrong.ToCharArray()), screen);
        // After a wrong code, all four digits on the keypad screen are red.
        Assert.Equal(4, Count(Run("look Keypad Screen"), "colour (1, 0.25, 0.2)"));
        Run("key P");
        // P prints the log, and the wrong attempt is expected in it with the entered code as
        // "passwordEntered".
        Assert.Contains(Logs, l => l.Contains("[OfficeWrongPassword] [\"passwordEntered\": " + wrong + "]"));
        // The first key after a wrong code starts a new entry, and the red colour goes away.
        screen = Run("click Key " + password[0]);
        Assert.Contains("keypad " + password[0] + " _ _ _", screen);
        Assert.Equal(0, Count(Run("look Keypad Screen"), "colour (1, 0.25, 0.2)"));
        foreach (char digit in password.Substring(1))
        {
            Run("click Key " + digit);
        }
        // The right code leads on to the Vents, and the keypad is removed.
        Assert.Contains("level \"The Vents\"", Run("wait 2"));
        Assert.Null(Find("Keypad"));
    }

    [Fact]
    public void GameTagComesStaysAndGoesOnePerObject()
    {
        StartGame("office");
        Run("click OfficeNote");
        GameTag tag = Find<GameTag>();
        // A new tag starts small and grows to full scale within half a second.
        Assert.True(tag.transform.localScale.x < 0.2f);
        Run("wait 0.5");
        Assert.Equal(Vector3.one, tag.transform.localScale);
        Vector3 over = CameraControl.MainCamera.WorldToScreenPoint(Find("OfficeNote").transform.position);
        Assert.InRange(tag.transform.position.x, 0, Screen.width);
        // The tag is placed on screen above the note's screen point.
        Assert.InRange(tag.transform.position.y, over.y, Screen.height);
        Run("wait 0.7");
        string screen = Run("click OfficeNote", "click OfficeTome");
        Assert.Equal(1, Count(screen, "tag \"A sticky note"));
        // The screen shows only the last command's output. The note and tome tags give two "tag
        // \"" matches and the tome's text one more, making 3; a second note tag would make 4.
        Assert.Equal(3, Count(screen, "tag \"") + Count(screen, "Something opened"));
        Run("wait 1.2");
        // At 1.2 seconds the tag is already shrinking but still shown; 0.1 seconds later it is
        // smaller, and it is gone 1 second after that.
        float hiding = tag.transform.localScale.x;
        Assert.Equal(1, Count(Run("wait 0.1"), "tag \"A sticky note"));
        Assert.True(tag.transform.localScale.x < hiding && hiding < 1f);
        Assert.DoesNotContain("tag \"", Run("wait 1"));
    }

    [Fact]
    public void MainMenuIntroSkipHoverTiltAndNewGameWithoutSave()
    {
        StartMenu();
        Transform options = Find("Menu Options").transform;
        Assert.NotNull(Find("Company Logo"));
        // During the intro the options are at zero scale, and Continue is grey because there is no
        // save.
        Assert.Equal(Vector3.zero, options.localScale);
        Assert.Contains("colour (0.3, 0.3, 0.3)", Run("look Continue"));
        // Clicking the logo skips the rest of the intro, and the options are at full scale 0.6
        // seconds later.
        Run("wait 1.2", "click Company Logo", "wait 0.6");
        Assert.Equal(Vector3.one, options.localScale);
        // Continue without a save does nothing, so the menu is still there after 1.5 seconds.
        Run("click Continue", "wait 1.5");
        Assert.NotNull(Find<Menu>());
        Camera camera = Find("Menu Camera").GetComponent<Camera>();
        Input.SetMousePosition(OnScreen(camera, "Quit"));
        Runner.Frames(2);
        // Hovering over Quit colours it yellow, and moving the mouse away brings back the blue.
        Assert.Contains("colour (1, 0.8, 0.2)", Run("look Quit"));
        Input.SetMousePosition(new Vector3(Screen.width * 0.7f, Screen.height * 0.9f, 0f));
        Runner.Frames(2);
        Assert.Contains("colour (0.25, 0.45, 0.8)", Run("look Quit"));
        Runner.Frames(180);
        // With the mouse high on the screen, the options settle at no tilt after 180 frames.
        Assert.True(options.localRotation == Quaternion.identity);
        Input.SetMousePosition(new Vector3(Screen.width * 0.7f, Screen.height * 0.5f, 0f));
        Runner.Frames(180);
        // With the mouse at mid-height on the right, they tilt between 5 and 7 degrees around y.
        Assert.InRange(options.localRotation.eulerAngles.y, 5f, 7f);

        // Under a turned parent, the rest pose is the local one it started with.
        Transform turned = new GameObject("Turned").transform;
        // The parent is turned 90 degrees, so a world-space rest pose would differ from the local
        // identity checked below.
        turned.rotation = Quaternion.Euler(0f, 90f, 0f);
        MenuRotator turnedRotator = Inactive("Turned Rotator").AddComponent<MenuRotator>();
        turnedRotator.BoundingObject = (RectTransform)Find("Menu Bounds").transform;
        turnedRotator.WhatToRotate = new GameObject("Turned Options").transform;
        turnedRotator.WhatToRotate.SetParent(turned, false);
        turnedRotator.RotationSpeed = 2f;
        turnedRotator.gameObject.SetActive(true);
        Input.SetMousePosition(Vector3.zero);
        Runner.Frames(60);
        Assert.True(turnedRotator.WhatToRotate.localRotation == Quaternion.identity);

        // Played back, the copied transform returns under its own parent to its own pose.
        Transform home = new GameObject("Home").transform;
        // The travelling object sits at world (6, 0, 0): its home at (5, 0, 0) plus a local step
        // of 1 to the right.
        home.position = new Vector3(5f, 0f, 0f);
        Transform travelling = new GameObject("Travelling").transform;
        travelling.SetParent(home, false);
        travelling.localPosition = Vector3.right;
        CopyTransformTweener copy = Inactive("Copy").AddComponent<CopyTransformTweener>();
        copy.Tweener = copy.gameObject.AddComponent<Tweener>();
        copy.Tweener.Duration = 0.2f;
        copy.ReferenceTransform = travelling;
        copy.TargetTransform = new GameObject("Copy Target").transform;
        copy.gameObject.SetActive(true);
        copy.Tweener.Play();
        Runner.Frames(20);
        // Played forward, the object ends at the target's pose, which is at the world origin.
        Assert.Equal(Vector3.zero, travelling.position);
        copy.Tweener.PlayReverse();
        Runner.Frames(20);
        Assert.Same(home, travelling.parent);
        // Played in reverse, the object is back under its home parent at world (6, 0, 0).
        Assert.Equal(new Vector3(6f, 0f, 0f), travelling.position);
        Run("click New game");
        // New game starts the menu camera's sound, and the Bedroom opens within 1.2 seconds.
        Assert.True(Find("Menu Camera").GetComponent<AudioSource>().isPlaying);
        Assert.Contains("level \"The Bedroom\"", Run("wait 1.2"));
    }

    [Fact]
    public void MenuWithSaveContinuesNewGameClearsItAndQuitQuits()
    {
        // With a save at "office", Continue is blue and leads to that level.
        File.WriteAllText(UserDataManager.GetFileName(), "{\"LevelId\":\"office\"}");
        StartMenu();
        Assert.Contains("colour (0.25, 0.45, 0.8)", Run("look Continue"));
        Assert.Contains("level \"The Office\"", Run("wait 4", "click Continue", "wait 1.2"));
        Run("key Escape", "click Main menu", "wait 1");
        // New game ignores the save and starts at the Bedroom.
        Assert.Contains("level \"The Bedroom\"", Run("click New game", "wait 1.2"));
        Run("key Escape", "click Main menu", "wait 1", "click Quit", "wait 0.5");
        // The runner is still going 0.5 seconds after Quit, and finished 0.6 seconds later.
        Assert.False(Runner.Finished);
        Run("wait 0.6");
        Assert.True(Runner.Finished);
    }

    [Fact]
    public void WaterEmitsFromItsPoolOverTimeAndStopsAfterTheLifetime()
    {
        StartGame("kitchen");
        string container = "look Particles Container (KitchenWater)";
        // No drops are out before the tap turns on.
        Assert.Equal(0, Count(Run(container), "KitchenDrop"));
        Run("click KitchenTap", "wait 0.2");
        int early = Count(Run(container), "KitchenDrop");
        // The emitter releases drops over time: 2 to 3 after 0.2 seconds, and 3 to 4 after a
        // further second.
        Assert.InRange(early, 2, 3);
        Run("wait 1");
        Assert.InRange(Count(Run(container), "KitchenDrop"), 3, 4);
        // GetComponentsInChildren also returns the container's own Transform, so subtracting 1
        // leaves a pool of 5 drops.
        Assert.Equal(5, Find("Particles Container (KitchenWater)").GetComponentsInChildren<Transform>(true).Length - 1);
        // Turning the tap off stops new drops, and the drops already out are gone 0.5 seconds
        // after the click.
        Run("click KitchenTap", "wait 0.2");
        Assert.NotEqual(0, Count(Run(container), "KitchenDrop"));
        Assert.Equal(0, Count(Run("wait 0.3", container), "KitchenDrop"));

        // A recycled drop collides only after CollideAfter again; resizing while drops are out rebuilds the pool.
        PrefabParticleEmitter water = Find("KitchenWater").GetComponent<PrefabParticleEmitter>();
        // Collisions are turned on with a 0.2-second delay, so a drop recycled from the pool
        // should have its collider off again until that time passes.
        water.ParticlesCollide = true;
        water.CollideAfter = 0.2f;
        Run("click KitchenTap", "wait 1");
        Collider[] drops = Find("Particles Container (KitchenWater)").GetComponentsInChildren<Collider>();
        Assert.Contains(drops, drop => !drop.enabled);
        // Shrinking the pool while drops are out must not log an exception, and it leaves exactly
        // 3 drops.
        water.SetMaxAlive(3);
        Run("wait 0.5");
        Assert.DoesNotContain(Logs, l => l.Contains("Exception"));
        Assert.Equal(3, Find("Particles Container (KitchenWater)").GetComponentsInChildren<Transform>(true).Length - 1);
    }

    [Fact]
    public void ShotInvaderBurstsItsDebrisThatDiesOut()
    {
        StartGame("invaders");
        string container = "look Particles Container (InvadersExplosion)";
        // Three invaders are shot. No debris exists at 0.2 seconds, 15 pieces exist at 0.45
        // seconds, and none are left a second later.
        Run("click Invader1", "click Invader2", "click Invader3", "wait 0.2");
        Assert.Equal(0, Count(Run(container), "InvadersDebris"));
        Run("wait 0.25");
        Assert.Equal(15, Count(Run(container), "InvadersDebris"));
        Assert.Equal(0, Count(Run("wait 1", container), "InvadersDebris"));
    }

    [Fact]
    public void SceneEffectsFlickerGrowPositionLayoutAndSound()
    {
        StartGame("office");
        Light ceiling = Find("OfficeCeilingLight").GetComponent<Light>();
        // The starting values 2 and 0 are replaced by the first reading, so after 60 frames the
        // range shows the flicker staying near 1.
        float low = 2f, high = 0f;
        for (int i = 0; i < 60; i++)
        {
            Runner.Frames(1);
            low = Mathf.Min(low, ceiling.intensity);
            high = Mathf.Max(high, ceiling.intensity);
        }
        Assert.InRange(low, 0.89f, 0.98f);
        Assert.InRange(high, 1.02f, 1.11f);
        // A new light with a LightFlicker keeps an intensity of 1 until StartFlicker is called.
        Light still = new GameObject("Still Lamp").AddComponent<Light>();
        LightFlicker flicker = still.gameObject.AddComponent<LightFlicker>();
        Runner.Frames(10);
        Assert.Equal(1f, still.intensity);
        flicker.StartFlicker();
        Runner.Frames(10);
        Assert.InRange(still.intensity, 0.89f, 1.11f);
        Assert.NotNull(Find("Key Hint"));
        Assert.Null(Find("Touch Hint"));
        // At 800 by 600 the Rotate Left button is expected at screen pixel (48, 60) after a single
        // frame.
        Screen.SetResolution(800, 600, false);
        Runner.Frames(1);
        Vector3 corner = OnScreen(UICamera.singleton.Camera, "Rotate Left");
        Assert.Equal(48f, corner.x, 1);
        Assert.Equal(60f, corner.y, 1);
    }

    [Fact]
    public void PlantTopRisesWithItsStemAndClicksPlayTheirSounds()
    {
        StartGame("gardens");
        Transform top = Find("GardensPlantTop").transform;
        Run("click GardensPlantStem", "wait 1");
        // Growing the stem raises the plant top to a local y of 2.7.
        Assert.Equal(2.7f, top.localPosition.y, 2);
        Assert.True(Find("Audio Player").GetComponent<AudioSource>().isPlaying);
        // A second StartGame in the same test checks that the lamp click's sound plays in the
        // Bedroom too.
        StartGame("bedroom");
        Run("click BedroomLamp");
        Assert.True(Find("BedroomLamp").GetComponent<AudioSource>().isPlaying);
    }
}
