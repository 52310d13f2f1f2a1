// The levels' own rules, played through the player's commands.
using System.Linq;
using PicaVoxel;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Three clicks on the tree at different voxel positions; the gardens test treats each as one
    /// apple.
    /// </summary>
    const string Apple1 = "click GardensTree 1.5 3.5 0.5", Apple2 = "click GardensTree 3.5 4.5 0.5", Apple3 = "click GardensTree 2.5 5.5 0.5";

    /// <summary>
    /// Escape opens the menu, the option is clicked, and Escape closes it again; the tests pass
    /// "Restart" or "Solve".
    /// </summary>
    void Menu(string option)
    {
        Run("key Escape", "click " + option, "key Escape");
    }

    /// <summary>
    /// Counts only the active voxels in the z = 0 slice of the named object's Volume, scanning
    /// every x and y, so voxels at any other depth never change the result.
    /// </summary>
    static int Voxels(string name)
    {
        Volume volume = Find(name).GetComponent<Volume>();
        int count = 0;
        for (int x = 0; x < volume.XSize; x++)
        {
            for (int y = 0; y < volume.YSize; y++)
            {
                count += volume.GetVoxelAtArrayPosition(x, y, 0).Value.Active ? 1 : 0;
            }
        }
        return count;
    }

    static Color Colour(string name)
    {
        return Find(name).GetComponent<Renderer>().sharedMaterial.color;
    }

    /// <summary>
    /// Checks colour by the Euclidean distance over r, g and b only, ignoring alpha; the 0.01
    /// tolerance absorbs float error, so a colour of (0.333, 0, 0.667) passes for (1/3, 0, 2/3). A
    /// failure message names the object and its actual colour.
    /// </summary>
    static void AssertRgb(float r, float g, float b, string name)
    {
        Color colour = Colour(name);
        Assert.True(new Vector3(r - colour.r, g - colour.g, b - colour.b).magnitude < 0.01f, name + " is " + colour);
    }

    [Fact]
    public void GardensApplesArePickedOneByOneResetAndEndInTheSummerTree()
    {
        StartGame("gardens");
        Run(Apple1);
        Assert.Equal(17, Voxels("GardensTree"));
        // Clicking the first apple's spot again and the bare spot at 0.5 3.5 changes nothing, so
        // only Apple2 removes a voxel: 17 becomes 16.
        Run(Apple1, "click GardensTree 0.5 3.5 0.5", Apple2);
        Assert.Equal(16, Voxels("GardensTree"));
        Assert.Equal("apples", State("GardensTree"));
        Menu("Restart");
        // Restart restores all 18 voxels, one more than after the first pick.
        Assert.Equal(18, Voxels("GardensTree"));
        Run(Apple1, Apple2, Apple3);
        Volume tree = Find("GardensTree").GetComponent<Volume>();
        // Once all three apples are picked, the tree's Volume shows frame 2 and its state becomes
        // "summer".
        Assert.Equal(2, tree.CurrentFrame);
        Assert.Equal("summer", State("GardensTree"));
        Assert.Contains("The Colour Machine", Run("wait 2"));
    }

    [Fact]
    public void GardensWristLegShowsOnlyWhileTheClockIsDown()
    {
        StartGame("gardens");
        // Clicking the leg and an unrelated stem before the clock leaves the leg hidden.
        Run("click GardensWristLeg", "click GardensPlantStem");
        Assert.Equal("hidden", State("GardensWristLeg"));
        Run("click GardensClock");
        Assert.Equal("visible", State("GardensWristLeg"));
        // Each clock click toggles the leg, and a half-second wait separates consecutive clock
        // clicks.
        Run("wait 0.5", "click GardensClock");
        Assert.Equal("hidden", State("GardensWristLeg"));
        Run("wait 0.5", "click GardensClock", "wait 0.5", "click GardensWristLeg");
        Assert.Equal("found", State("GardensWristLeg"));
        // Once the leg is found, a further clock click shows the found message and does not hide
        // the leg.
        Assert.Contains("A wrist leg!", Run("click GardensClock"));
        Assert.Equal("found", State("GardensWristLeg"));
    }

    [Fact]
    public void ColoursValvesCycleTowardThePasswordsTargets()
    {
        StartGame("colours");
        for (int i = 0; i < 3; i++)
        {
            // Letters 1, 2 and 3 carry the texts "r", "g" and "b" in that order.
            Assert.Contains("text \"" + "rgb"[i] + "\"", Run("look ColoursLetter" + (i + 1)));
        }
        // The target is compared exactly, while the indicator uses the tolerance check.
        Assert.Equal(new Color(1f / 3, 1f / 3, 1f / 3), Colour("ColoursTarget"));
        AssertRgb(1f / 3, 0, 2f / 3, "ColoursIndicator");
        Assert.Contains("Red, green, blue.", Run("click ColoursNote"));
        // One valve turn makes machine 1 red, shifts the indicator from (1/3, 0, 2/3) to (2/3, 0,
        // 1/3) and lights lamp 1.
        Run("click ColoursValve1", "wait 1");
        Assert.Equal(Color.red, Colour("ColoursMachine1"));
        AssertRgb(2f / 3, 0, 1f / 3, "ColoursIndicator");
        Assert.Equal("on", State("ColoursLamp1"));
        Run("click ColoursValve1", "wait 1");
        Assert.Equal(Color.green, Colour("ColoursMachine1"));
        // After two clicks the valve sits at 240 degrees about z, within one degree.
        Assert.Equal(240f, Find("ColoursValve1").transform.localRotation.eulerAngles.z, 1);
        Assert.Equal("off", State("ColoursLamp1"));
        Run("click ColoursValve1", "click ColoursValve1", "click ColoursValve2", "click ColoursValve2", "click ColoursValve3");
        // With valve 3 one turn short, the screen still names the Colour Machine; the next turn
        // moves play on to the Factory.
        Assert.Contains("The Colour Machine", Run("wait 1"));
        Run("click ColoursValve3");
        Assert.Contains("The Factory", Run("wait 2"));
    }

    [Fact]
    public void ColoursAllGreenLightsTheSecretLampUntilOneChanges()
    {
        StartGame("colours");
        // Two turns on each of valves 1 and 2 leave the secret lamp off; one turn of valve 3
        // lights it and shows the hum message.
        Run("click ColoursValve1", "click ColoursValve1", "click ColoursValve2", "click ColoursValve2");
        Assert.Equal("off", State("ColoursSecretLamp"));
        Assert.Contains("The machine hums a secret tune.", Run("click ColoursValve3"));
        Assert.Equal("on", State("ColoursSecretLamp"));
        Run("wait 0.5", "click ColoursValve3");
        Assert.Equal("off", State("ColoursSecretLamp"));
    }

    [Fact]
    public void FactoryConverterColoursTheCratesAndThePlateFiresOnceBothLand()
    {
        StartGame("factory");
        BoxCollider field = Find("FactoryConverterField").GetComponent<BoxCollider>();
        Transform top = Find("FactoryConverterTop").transform;
        Quaternion start = top.localRotation;
        // Clicking only the left part turns the converter top but keeps the field disabled; the
        // field enables after the right part.
        Run("click FactoryPartLeft", "wait 0.5");
        Assert.False(field.enabled);
        Assert.True(start != top.localRotation);
        Run("click FactoryPartRight", "wait 0.5");
        Assert.True(field.enabled);
        GameObject[] crates = { Find("FactoryCrate1"), Find("FactoryCrate2") };
        int fired = 0;
        float highest = 0;
        // The listener counts firings and records the highest crate at that moment, so the test
        // proves the plate fires once and only after both crates are below 0.6.
        Find<LevelFactoryPressurePlate>().OnAllCollisionsDone.AddListener(() =>
        {
            fired++;
            highest = crates.Max(c => c.transform.position.y);
        });
        string screen = Run("click FactoryLever", "wait 3");
        Assert.Equal(1, fired);
        Assert.True(highest < 0.6f, "fired with a crate still at " + highest);
        // After the run the top is back at identity rotation and zero local position.
        Assert.Equal(Quaternion.identity, top.localRotation);
        Assert.Equal(Vector3.zero, top.localPosition);
        Assert.All(crates, c => Assert.Equal("FactoryOutput", c.GetComponent<Renderer>().sharedMaterial.name));
        Assert.Contains("The Games Hallway", screen);
    }

    [Fact]
    public void HallwayLeversFlipTheirFloorsAndOnlyAllFloorsSucceed()
    {
        StartGame("hallway");
        string clue = Run("click HallwayHint");
        Assert.Contains("Pull lever", clue);
        // The lever numbers are the hint's digits, for example "Pull lever 2 and 4" gives [2, 4];
        // other is the lowest of 1 to 5 not named.
        int[] levers = clue.Where(char.IsDigit).Select(c => c - '0').ToArray();
        int other = Enumerable.Range(1, 5).First(i => !levers.Contains(i));
        VoxelBuilder[] floors = Find("Level The Games Hallway").GetComponentsInChildren<VoxelBuilder>(true);
        // A wrong lever plus one hinted lever shows one or two floors.
        Run("click HallwayLever" + other, "click HallwayLever" + levers[0], "wait 1");
        int shown = floors.Count(f => f.IsVisible);
        Assert.InRange(shown, 1, 2);
        // Pulling the hinted lever again leaves no floor visible and the level unsolved.
        Assert.Contains("The Games Hallway", Run("click HallwayLever" + levers[0], "wait 1"));
        Assert.DoesNotContain(floors, f => f.IsVisible);
        // Pulling each hinted lever once shows every floor and leads to the Arcade.
        foreach (int lever in levers)
        {
            Run("click HallwayLever" + lever);
        }
        Assert.Contains("The Arcade", Run("wait 2"));
        Assert.All(floors, f => Assert.True(f.IsVisible));
    }

    [Fact]
    public void InvadersExplodeAfterTheShotAndComeBackOnRestart()
    {
        StartGame("invaders");
        int all = 0;
        Find<LevelInvaders>().OnAllInvadersDestroyed.AddListener(() => all++);
        // The body is still present 0.3 s after the first click and gone 0.2 s after a second
        // click.
        Run("click Invader1", "wait 0.3");
        Assert.NotNull(Find("InvaderBody1"));
        Run("click Invader1", "wait 0.2");
        Assert.Null(Find("InvaderBody1"));
        Menu("Restart");
        Assert.NotNull(Find("InvaderBody1"));
        Run("click Invader1", "click Invader2", "click Invader3", "wait 1");
        // Invader 1 was destroyed before the restart without firing the event; after the restart,
        // destroying all three fires it exactly once.
        Assert.Equal(1, all);
        Assert.Contains("The Office", Run("wait 2"));
    }

    [Fact]
    public void KitchenPuddlesAppearInTurnUntilHidden()
    {
        StartGame("kitchen");
        // Puddles appear by time: none at 0.4 s, the first by 0.7 s, the second by 1.2 s but not
        // yet the third.
        Run("click KitchenTap", "wait 0.4");
        Assert.Null(Find("KitchenPuddle1"));
        Run("wait 0.3");
        Assert.NotNull(Find("KitchenPuddle1"));
        Assert.Null(Find("KitchenPuddle2"));
        Run("wait 0.5");
        Assert.NotNull(Find("KitchenPuddle2"));
        Assert.Null(Find("KitchenPuddle3"));
        // A second tap click clears the puddles within a second.
        Run("click KitchenTap", "wait 1");
        Assert.Null(Find("KitchenPuddle1"));
        Assert.Null(Find("KitchenPuddle3"));
        Assert.Contains("The floor is dry", Run("click KitchenMop"));
        Run("click KitchenTap", "wait 0.7");
        // Restarting while the tap runs leaves no puddles a second later.
        Menu("Restart");
        Run("wait 1");
        Assert.Null(Find("KitchenPuddle1"));
        Assert.Null(Find("KitchenPuddle3"));
    }

    [Fact]
    public void BedroomHintsAtMissedClicksInTheDarkAndLocksTheCamera()
    {
        StartGame("bedroom");
        const string hint = "pitch dark";
        // Only the bed click after the second lamp click shows the hint.
        Assert.DoesNotContain(hint, Run("click BedroomLamp"));
        Assert.DoesNotContain(hint, Run("wait 0.5", "click BedroomBed"));
        Assert.DoesNotContain(hint, Run("click BedroomLamp", "wait 0.5"));
        Assert.Contains(hint, Run("click BedroomBed"));
        CameraControl camera = Find<CameraControl>();
        // Until the door is used, LeftArrow leaves the camera facing North.
        Run("key LeftArrow", "wait 1");
        Assert.Equal(CameraControlOrientations.North, camera.Orientation);
        Run("click BedroomLamp", "wait 0.5", "click BedroomDoor", "wait 2", "key LeftArrow", "wait 1");
        Assert.NotEqual(CameraControlOrientations.North, camera.Orientation);
    }

    /// <summary>
    /// Solves through the menu, up to 8 times, until the screen names the Vents, clicking the tome
    /// whenever the Office appears if asked; it then returns the grate click's screen. The first
    /// pass sees an empty screen, so the tome is never clicked on the starting level.
    /// </summary>
    string ToVents(bool pullTome)
    {
        string screen = string.Empty;
        for (int i = 0; i < 8 && !screen.Contains("The Vents"); i++)
        {
            if (pullTome && screen.Contains("The Office"))
            {
                Run("click OfficeTome");
            }
            Menu("Solve");
            screen = Run("wait 5");
        }
        return Run("click VentsGrate");
    }

    [Fact]
    public void VentsSecretNeedsBothTheTomeAndTheLeg()
    {
        // The tome alone and the leg alone each leave only dust; both together open the passage
        // and lead to the Colour Machine.
        StartGame("office");
        Run("click OfficeTome");
        Assert.Contains("Only dust", ToVents(false));
        StartGame("gardens");
        Run("click GardensClock", "wait 0.5", "click GardensWristLeg");
        Assert.Contains("Only dust", ToVents(false));
        // Starting in the gardens lets ToVents pull the tome on its way through the Office.
        StartGame("gardens");
        Run("click GardensClock", "wait 0.5", "click GardensWristLeg");
        Assert.Contains("A secret passage!", ToVents(true));
        Assert.Contains("The Colour Machine", Run("wait 2"));
    }
}
