// Starting, clicking, restarting, auto-solving, moving between levels, the camera and the event log.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
    static string Saved()
    {
        return File.ReadAllText(UserDataManager.GetFileName());
    }

    /// <summary>
    /// This takes the last message printed as an event log, trims its trailing whitespace and
    /// splits it into lines, so the last element is the newest event. It throws
    /// InvalidOperationException if no log has been printed yet.
    /// </summary>
    string[] LastEventLog()
    {
        return Logs.Last(l => l.StartsWith("EVENTS (")).TrimEnd().Split('\n');
    }

    [Fact]
    public void StartsAtTheSavedLevelAndSavesEachLevelReached()
    {
        // Starting from a save at "kitchen" should open that level directly, with no chapter
        // intro.
        StartGame("kitchen");
        Assert.Contains("level \"The Kitchen\"", Run("wait 0.1"));
        Assert.Null(Find("Chapter Intro"));
        Run("click KitchenTap", "wait 2", "click KitchenMop", "wait 2");
        // Solving the kitchen with the tap and then the mop should move the save on to the next
        // level's id.
        Assert.Contains("\"gardens\"", Saved());
    }

    [Fact]
    public void SaveThatIsNotJsonStartsAfreshAtTheFirstLevelWithItsIntro()
    {
        // A save that cannot be parsed should act like having no save: the first level, its intro,
        // and a fresh save at "bedroom".
        File.WriteAllText(UserDataManager.GetFileName(), "not json {");
        StartGame();
        Assert.Contains("level \"The Bedroom\"", Run("wait 0.1"));
        Assert.NotNull(Find("Chapter Intro"));
        Assert.Contains("\"bedroom\"", Saved());
        Run("wait 4");
        Assert.Null(Find("Chapter Intro"));
    }

    [Fact]
    public void ClickRunsTheFirstRuleThatHoldsOrShowsItsErrorAndLogsBoth()
    {
        StartGame();
        // With the lamp off, the door's first rule fails and its error is shown as a tag, while
        // the door stays closed.
        Assert.Contains("tag \"Too dark to find the handle. Turn on the lamp first.\"", Run("click BedroomDoor"));
        Assert.Equal("closed", State("BedroomDoor"));

        Run("click BedroomLamp", "wait 0.5");
        Assert.Equal("on", State("BedroomLamp"));
        // xUnit's precision argument compares the two values after rounding both to 2 decimal
        // places.
        Assert.Equal(1.2f, Find("BedroomLight").GetComponent<Light>().intensity, 2);
        Assert.True(Find("BedroomLamp").GetComponent<AudioSource>().isPlaying);
        Assert.False(Find<LevelBedroom>().IsDarknessOn);

        // After P the log's last two lines are expected in the order of the clicks: the failed
        // door click first, then the lamp's success.
        Run("key P");
        string[] events = LastEventLog();
        Assert.Contains("[ClickTogglerFail]", events[events.Length - 2]);
        Assert.Contains("Too dark to find the handle", events[events.Length - 2]);
        Assert.Contains("[ClickTogglerSuccess]", events[events.Length - 1]);
        Assert.Contains("bedroom-lamp", events[events.Length - 1]);

        Run("click BedroomLamp", "wait 0.5");
        Assert.Equal("off", State("BedroomLamp"));
        Run("click BedroomLamp", "wait 0.5", "click BedroomDoor", "wait 0.6");
        // The lamp goes off and then on again before the door is clicked, so the door's rule
        // holds. The angle is checked after rounding to one decimal place.
        Assert.Equal(280f, Find("BedroomDoor").transform.localRotation.eulerAngles.y, 1);
    }

    [Fact]
    public void RestartPutsTogglersBackResetsLinkedLevelsAndFiresOnLevelReset()
    {
        StartGame("hallway");
        // All five levers are pulled, and after 2 seconds a click on the first invader is expected
        // to show the arcade level.
        Run("click HallwayLever1", "click HallwayLever2", "click HallwayLever3", "click HallwayLever4", "click HallwayLever5", "wait 2");
        Assert.Contains("level \"The Arcade\"", Run("click Invader1", "wait 1"));
        Assert.Null(Find("InvaderBody1"));
        Level hallway = LevelChanger.singleton.GetLevelbyId("hallway");
        // The second argument, true, includes inactive objects, so the hallway's togglers are
        // found even if its level has been deactivated.
        Assert.Contains(hallway.GetComponentsInChildren<StateToggler>(true), t => t.CurrentState == "down");

        // Escape opens the menu, Restart is clicked, and the second Escape closes the menu again.
        Run("key Escape", "click Restart", "key Escape", "wait 1");
        Assert.NotNull(Find("InvaderBody1"));
        // After the restart, the linked hallway is expected back at every lever "up" and every
        // VoxelBuilder hidden, and the shot invader returns.
        Assert.All(hallway.GetComponentsInChildren<StateToggler>(true), t => Assert.Equal("up", t.CurrentState));
        Assert.All(hallway.GetComponentsInChildren<VoxelBuilder>(true), f => Assert.False(f.IsVisible));
    }

    [Fact]
    public void AutoSolveRunsEachStepAfterItsDelayThroughTheKeypad()
    {
        StartGame("office");
        // Solve starts with the first step at once, turning the computer on, and the level changes
        // only after the steps' delays have passed.
        Run("key Escape", "click Solve", "key Escape");
        Assert.Equal("on", State("OfficeComputer"));
        Assert.Contains("level \"The Office\"", Run("wait 0.5"));
        Assert.Contains("level \"The Vents\"", Run("wait 3"));
    }

    [Fact]
    public void AutoSolveReplacesADigitTheUserTyped()
    {
        StartGame("office");
        // The keypad screen shows typed digits and underscores for empty places; Solve must
        // replace the typed "1" for the code to pass.
        Assert.Contains("keypad 1 _ _ _", Run("click OfficeComputer", "wait 1", "key Alpha1"));
        Run("key Escape", "click Solve", "key Escape");
        Assert.Contains("level \"The Vents\"", Run("wait 3"));
    }

    [Fact]
    public void BoundKeyRunsItsToggler()
    {
        StartGame();
        Run("wait 0.1", "key L", "wait 0.3");
        Assert.Equal("on", State("BedroomLamp"));
    }

    [Fact]
    public void AutoSolveTurnsTheCameraAndWaitsForTheTurn()
    {
        StartGame("kitchen");
        Run("key Escape", "click Solve", "key Escape");
        // The camera is already East right after Solve, but the tap does not toggle until between
        // 0.4 and 0.6 seconds later.
        Assert.Equal(CameraControlOrientations.East, CameraControl.singleton.Orientation);
        Run("wait 0.4");
        Assert.Equal("off", State("KitchenTap"));
        Run("wait 0.2");
        Assert.Equal("on", State("KitchenTap"));
    }

    [Fact]
    public void AutoSolveWaitsForTheLastStepToFinish()
    {
        StartGame("factory");
        Run("key Escape", "click Solve");
        // This stops after a fixed count of frames, where the left part is expected in place and
        // the right part still out; another 0.2 seconds then finishes the right part.
        Runner.Frames(27);
        Assert.Equal("in place", State("FactoryPartLeft"));
        Assert.Equal("out", State("FactoryPartRight"));
        Run("wait 0.2");
        Assert.Equal("in place", State("FactoryPartRight"));
    }

    [Fact]
    public void StatesStartParticlesShowMessagesAndFreeBodies()
    {
        StartGame("kitchen");
        Run("click KitchenTap");
        Assert.True(Find("KitchenWater").GetComponent<PrefabParticleEmitter>().IsRunning);

        // Calling StartGame again in the same test writes a new save and loads the game scene
        // afresh at that level.
        StartGame("office");
        Assert.Contains("tag \"Click. Something opened somewhere.\"", Run("click OfficeTome"));

        StartGame("factory");
        Run("click FactoryPartLeft", "click FactoryPartRight", "wait 0.6", "click FactoryLever", "wait 0.3");
        Rigidbody crate = Find("FactoryCrate1").GetComponent<Rigidbody>();
        Assert.False(crate.isKinematic);
        Assert.True(crate.useGravity);
        // A y below 5.4 is taken to mean that the freed crate has fallen under gravity.
        Assert.True(crate.transform.position.y < 5.4f);
    }

    [Fact]
    public void GoingOnMovesTheCameraCrossfadesTheMusicAndDeactivatesLevelsOutOfView()
    {
        StartGame();
        Assert.Null(Find("KitchenTap"));
        AudioSource bedroomMusic = Find("Level The Bedroom").GetComponent<AudioSource>();
        Run("click BedroomLamp", "wait 0.5", "click BedroomDoor", "wait 0.75");
        Transform camera = Find("Main Camera").transform;
        AudioSource kitchenMusic = Find("Level The Kitchen").GetComponent<AudioSource>();
        // Partway through the move, the camera is between the two levels and both music tracks are
        // mid-crossfade, neither silent nor at full volume.
        Assert.InRange(camera.position.x, 5f, 55f);
        Assert.InRange(bedroomMusic.volume, 0.05f, 0.75f);
        Assert.InRange(kitchenMusic.volume, 0.05f, 0.75f);

        Assert.Contains("level \"The Kitchen\"", Run("wait 1"));
        // Once the move is over, the camera sits at x 60, the bedroom music has stopped and the
        // kitchen music is at 0.8.
        Assert.Equal(60f, camera.position.x, 1);
        Assert.False(bedroomMusic.isPlaying);
        Assert.Equal(0.8f, kitchenMusic.volume, 2);
        // The bedroom, now out of view, is expected to be deactivated, so its lamp is no longer
        // found.
        Assert.Null(Find("BedroomLamp"));
    }

    [Fact]
    public void CameraTurnsAndZoomsByKeysWheelAndButtonsButNotWhileTurningOrUnderUI()
    {
        StartGame("office");
        CameraControl camera = CameraControl.singleton;
        Run("key LeftArrow");
        Assert.Equal(CameraControlOrientations.East, camera.Orientation);
        // RightArrow turns back to the start, then two Rotate Left clicks with no wait between
        // them leave the camera East. This shows the second click is ignored while the first turn
        // is running.
        Run("wait 0.6", "key RightArrow", "wait 0.6", "click Rotate Left", "click Rotate Left");
        Assert.Equal(CameraControlOrientations.East, camera.Orientation);
        Run("wait 0.6", "scroll 3");
        // Scrolling by 3 brings the distance down by 3 (the swipe test shows "scroll -3" adding
        // 3), so 17 means it started at 20.
        Assert.Equal(17f, camera.Distance);
        // An oversized scroll is clamped to MinDistance rather than going past it.
        Run("scroll 100");
        Assert.Equal(camera.MinDistance, camera.Distance);

        // With the keypad up after clicking the computer, the arrow key and the scroll are
        // ignored, so neither the orientation nor the distance changes.
        Run("click OfficeComputer", "wait 1", "key LeftArrow", "scroll -5");
        Assert.Equal(CameraControlOrientations.East, camera.Orientation);
        Assert.Equal(camera.MinDistance, camera.Distance);
    }

    [Fact]
    public void EventLogIsPrintedOnPAndWhenThePlayerControllerIsDestroyed()
    {
        StartGame();
        Run("click BedroomLamp", "key P");
        Assert.Contains("bedroom-lamp", LastEventLog().Last());
        int printed = Logs.Count(l => l.StartsWith("EVENTS ("));
        // Leaving to the main menu destroys the PlayerController, which prints the event log
        // exactly once more.
        Run("key Escape", "click Main menu");
        Assert.Null(Find<PlayerController>());
        Assert.Equal(printed + 1, Logs.Count(l => l.StartsWith("EVENTS (")));
    }

    [Fact]
    public void PlayerPrintsTheEventLogWhenItsInputEnds()
    {
        // Program.Main reads commands from Console.In until the input ends. The console streams
        // are saved here and restored in finally, so later tests keep the real console even if
        // Main throws.
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetIn(new StringReader("wait 4\nclick New game\nwait 2\nclick BedroomLamp\n"));
        Console.SetOut(printed);
        try
        {
            Program.Main(new string[0]);
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
        }
        string text = printed.ToString();
        // LastIndexOf returns -1 if no log was printed, and Substring then throws, failing the
        // test. Otherwise only the last log is searched.
        Assert.Contains("bedroom-lamp", text.Substring(text.LastIndexOf("EVENTS (")));
    }
}
