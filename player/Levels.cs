// The game scene's levels: objects, togglers, rules, solve steps and the way on to the next level.
// Commands that play each level through (`click NAME [x y z]` aims at a local point):
//  1 bedroom:  click BedroomLamp / wait 0.5 / click BedroomDoor / wait 2
//              (clicking elsewhere in the dark shows the hint; the door alone says it is too dark;
//               key L also switches the lamp)
//  2 kitchen:  click KitchenTap / wait 2 / click KitchenMop / wait 2
//  3 gardens:  click GardensTree 1.5 3.5 0.5 / click GardensTree 3.5 4.5 0.5 / click GardensTree 2.5 5.5 0.5 / wait 2
//              (secret: before the last apple, click GardensClock, then click GardensWristLeg;
//               GardensPlantStem grows the plant)
//  4 colours:  click ColoursValve1 / click ColoursValve2 / click ColoursValve2 / click ColoursValve3 /
//              click ColoursValve3 / wait 2   (target red, green, blue; ColoursNote shows it;
//              the secret: valves all green lights ColoursSecretLamp)
//  5 factory:  click FactoryPartLeft / click FactoryPartRight / wait 0.5 / click FactoryLever / wait 3
//  6 hallway:  click HallwayHint (its tag is the clue), then the levers it names, e.g.
//              "Pull lever 1 and lever 4." -> click HallwayLever1 / click HallwayLever4
//              "Pull levers 2, 3 and 5."  -> click HallwayLever2 / click HallwayLever3 / click HallwayLever5
//              "Pull levers 3 and 5."     -> click HallwayLever3 / click HallwayLever5
//              then wait 2
//  7 invaders: click Invader1 / click Invader2 / click Invader3 / wait 2
//  8 office:   click OfficeNote (its tag shows the 4-digit password, e.g. 4821) / click OfficeComputer / wait 1 /
//              key Alpha4 / key Alpha8 / key Alpha2 / key Alpha1 / wait 2   (the note's digits, or click the
//              keypad's keys); secret: click OfficeTome
//  9 vents:    click VentsGrate (with the tome pulled and the wrist leg found it leads back to the colours
//              level; else a message)
using System.Collections.Generic;
using UnityEngine;
using PicaVoxel;
using static LevelKit;

/// <summary>
/// Builds the nine levels of the game scene in code, each a Level under one root, and wires them
/// together. Build first stores the shared LevelContext and creates every Level, so that later
/// levels can be handed to builders as "next". It then calls one builder per level, each making its
/// objects through LevelKit, adding togglers with their states, the rules that flip them and the
/// solve steps, and hooking level scripts' events to GoTo. Those callbacks run during play, so GoTo
/// reads the static context then, not at build time. The vents lead back to the colours level, and
/// the hallway and arcade are linked for visibility and reset.
/// </summary>
public class LevelContext
{
    public LevelChanger LevelChanger;
    public Keypad Keypad;
    public Transform Prefabs;
    public SecretLevel SecretLevel;
}

public static class Levels
{
    /// <summary>
    /// Shared opaque colours; with alpha 1, Look prints them without an alpha part.
    /// </summary>
    static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f, 1f);
    static readonly Color Brown = new Color(0.45f, 0.3f, 0.15f, 1f);
    static readonly Color Leaf = new Color(0.1f, 0.6f, 0.2f, 1f);
    static readonly Color Apple = new Color(1f, 0f, 0f, 1f);

    /// <summary>
    /// Set by Build and read by every builder and later by GoTo inside rule callbacks; a second
    /// Build replaces it for all of them.
    /// </summary>
    static LevelContext context;

    public static Level[] Build(Transform root, LevelContext levelContext)
    {
        context = levelContext;
        // Id and display name per level, in play order; the row index also fixes each level's x
        // position through NewLevel.
        string[,] names = {
            { "bedroom", "The Bedroom" }, { "kitchen", "The Kitchen" }, { "gardens", "The Gardens" },
            { "colours", "The Colour Machine" }, { "factory", "The Factory" }, { "hallway", "The Games Hallway" },
            { "invaders", "The Arcade" }, { "office", "The Office" }, { "vents", "The Vents" } };
        Level[] levels = new Level[names.GetLength(0)];
        for (int i = 0; i < levels.Length; i++)
        {
            // Every Level exists before any builder runs, so each builder can be given the next
            // one.
            levels[i] = NewLevel(root, i, names[i, 0], names[i, 1]);
        }

        Bedroom(levels[0], levels[1]);
        Kitchen(levels[1], levels[2]);
        Gardens(levels[2], levels[3]);
        // Colours returns its LevelColours so that the factory can follow the colour combined
        // there.
        LevelColours colours = Colours(levels[3], levels[4]);
        Factory(levels[4], levels[5], colours);
        Hallway(levels[5], levels[6]);
        Invaders(levels[6], levels[7]);
        Office(levels[7], levels[8]);
        // The vents' destination is levels[3], the colours level, not a new level.
        Vents(levels[8], levels[3]);

        // The arcade is shown alongside the hallway, and resetting either level also resets the
        // other.
        levels[5].OtherVisibleLevels.Add(levels[6]);
        levels[5].LinkedResetLevels.Add(levels[6]);
        levels[6].LinkedResetLevels.Add(levels[5]);
        return levels;
    }

    static void GoTo(Level level)
    {
        // Runs during play from a callback, so context must still hold the LevelChanger at that
        // time.
        context.LevelChanger.GoToLevel(level);
    }

    static void Bedroom(Level level, Level next)
    {
        Transform t = level.transform;
        // LevelBedroom is created first so that the lamp's state callbacks can capture it.
        LevelBedroom bedroom = level.gameObject.AddComponent<LevelBedroom>();
        Box("BedroomFloor", t, new Vector3(0, -0.1f, 0), new Vector3(10, 0.2f, 6), Brown, false);
        Box("BedroomBed", t, new Vector3(0, 0.4f, 1.5f), new Vector3(3, 0.8f, 2), Grey, false);

        GameObject lampBox = Box("BedroomLamp", t, new Vector3(-3, 0.6f, 0), new Vector3(0.6f, 1.2f, 0.6f), Color.yellow);
        // The light starts at intensity 0, matching the off state's Shine to 0.
        Light light = Lamp("BedroomLight", t, new Vector3(-3, 2.5f, 0), 0);
        AudioSource click = lampBox.AddComponent<AudioSource>();
        StateToggler lamp = Clickable(lampBox, "bedroom-lamp",
            State("off", () => bedroom.SetIsDarknessOn(true), Shine(light, 0)),
            State("on", () => bedroom.SetIsDarknessOn(false), Shine(light, 1.2f)));
        // The sound plays only on switching on: States[1] is "on" by the order given to Clickable.
        lamp.States[1].Audio = click;

        GameObject doorBox = Box("BedroomDoor", t, new Vector3(3, 1.5f, 1), new Vector3(1.2f, 3, 0.2f), Brown);
        // A zero position in Move leaves the door where it stands; only the rotation swings it -80
        // degrees about y.
        StateToggler door = Clickable(doorBox, "bedroom-door",
            State("closed", null, Move(doorBox.transform, Vector3.zero, Vector3.zero)),
            State("open", () => GoTo(next), Move(doorBox.transform, Vector3.zero, new Vector3(0, -80, 0), 0.5f)));

        bedroom.LampToggler = lamp;
        // A floor patch in front of the bed carries the hint tag trigger that LevelBedroom is
        // given.
        bedroom.GameTagTrigger = TagTrigger(Box("BedroomHint", t, new Vector3(0, 0.05f, -1.5f), new Vector3(2, 0.1f, 1), Grey, false),
            "It's pitch dark. Where is that lamp?");

        lamp.BoundKeys = new[] { KeyCode.L };
        level.States.AddRange(Flips(lamp, "off", "on"));
        // The door opens only while the lamp is on; otherwise the condition's error message is
        // attached.
        level.States.Add(Flip(door, "closed", "open", null, When(lamp, "on", "Too dark to find the handle. Turn on the lamp first.")));
        level.SolveSteps.Add(Step(lamp));
        level.SolveSteps.Add(Step(door));
        // On leaving the bedroom, camera rotation is allowed again, if a player exists.
        level.OnLevelStop.AddListener(() =>
        {
            if (PlayerController.singleton != null)
            {
                PlayerController.singleton.SetAllowRotating(true);
            }
        });
    }

    static void Kitchen(Level level, Level next)
    {
        Transform t = level.transform;
        LevelKitchen kitchen = level.gameObject.AddComponent<LevelKitchen>();
        Box("KitchenSink", t, new Vector3(-2, 0.5f, 1), new Vector3(2, 1, 1), Grey, false);
        // The water drop is built under the Prefabs holder as the template the emitter copies.
        GameObject drop = Box("KitchenDrop", context.Prefabs, Vector3.zero, Vector3.one * 0.1f, Color.cyan);
        PrefabParticleEmitter water = Emitter("KitchenWater", t, new Vector3(-2, 1.4f, 1), drop, 0.4f, 0.4f, Vector3.zero, Vector3.zero, true);

        // Three puddles, spaced 1.5 apart at x = -2, -0.5 and 1, start hidden, each with a delay
        // of 0.5.
        kitchen.FloorPieces = new WetFloorShower[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject puddle = Box("KitchenPuddle" + (i + 1), t, new Vector3(-2 + 1.5f * i, 0.02f, -0.5f), new Vector3(1.4f, 0.04f, 1.4f), Color.cyan, false);
            puddle.SetActive(false);
            kitchen.FloorPieces[i] = new WetFloorShower { Floor = puddle, Delay = 0.5f };
        }

        GameObject tapBox = Box("KitchenTap", t, new Vector3(-2, 1.5f, 1.2f), new Vector3(0.4f, 0.4f, 0.4f), Color.white);
        // Off stops the water and hides the puddles; on starts it and shows them, through the
        // kitchen script.
        StateToggler tap = Clickable(tapBox, "kitchen-tap",
            State("off", kitchen.HideWetFloor, Particles(water, false)),
            State("on", kitchen.ShowWetFloor, Particles(water, true)));

        GameObject mopBox = Box("KitchenMop", t, new Vector3(3, 1, 0.5f), new Vector3(0.3f, 2, 0.3f), Brown);
        // Mopping moves the mop to (0, 1, -0.5) tilted 30 degrees, hides the puddles and goes on
        // to the next level.
        StateToggler mop = Clickable(mopBox, "kitchen-mop",
            State("standing", null, Move(mopBox.transform, new Vector3(3, 1, 0.5f), Vector3.zero)),
            State("mopping", () => { kitchen.HideWetFloor(); GoTo(next); },
                Move(mopBox.transform, new Vector3(0, 1, -0.5f), new Vector3(0, 0, 30), 0.5f)));

        level.States.AddRange(Flips(tap, "off", "on"));
        // The mop can act only while the tap is on.
        level.States.Add(Flip(mop, "standing", "mopping", null, When(tap, "on", "The floor is dry. Nothing to mop yet.")));
        // Solve order: turn the camera, turn on the tap with a 1.8 delay, then mop.
        level.SolveSteps.Add(new AutoTrigger { Description = "look around", RotateCameraCW = true });
        level.SolveSteps.Add(Step(tap, 1.8f));
        level.SolveSteps.Add(Step(mop));
        // A reset dries the floor.
        level.OnLevelReset.AddListener(kitchen.HideWetFloor);
    }

    static void Gardens(Level level, Level next)
    {
        Transform t = level.transform;
        Box("GardensLawn", t, new Vector3(0, -0.1f, 0), new Vector3(12, 0.2f, 6), Leaf, false);

        // Frame 0 with three apples, 1 blossoming, 2 the summer tree.
        GameObject treeObject = Empty("GardensTree", t, new Vector3(-2.5f, 0, 0));
        // A 5 x 6 x 1 grid over three frames: rows 0 to 2 hold a trunk at x = 2, and rows 3 to 5 a
        // full 5 x 3 canopy. In frame 0, canopy cells (1, 3), (3, 4) and (2, 5) are apples, so
        // that frame has 18 active voxels of 30.
        Volume volume = Voxels(treeObject, 5, 6, 1, 1, 3, (frame, x, y, z) =>
        {
            if (y < 3)
            {
                return x == 2 ? Brown : (Color?)null;
            }
            if (frame == 0 && ((x == 1 && y == 3) || (x == 3 && y == 4) || (x == 2 && y == 5)))
            {
                return Apple;
            }
            return frame == 1 ? new Color(1f, 0.7f, 0.8f, 1f) : frame == 2 ? new Color(0.3f, 0.8f, 0.3f, 1f) : Leaf;
        });
        // With centre (2.5, 3, 0.5) and size (5, 6, 1), the collider spans local (0, 0, 0) to (5,
        // 6, 1), the whole grid.
        BoxCollider treeCollider = treeObject.AddComponent<BoxCollider>();
        treeCollider.center = new Vector3(2.5f, 3, 0.5f);
        treeCollider.size = new Vector3(5, 6, 1);

        LevelGardens gardens = level.gameObject.AddComponent<LevelGardens>();
        gardens.GardensVolume = volume;
        gardens.ApplesColor = Apple;

        // No TogglerTrigger is added to the tree; its summer state is set by the gardens'
        // all-apples event below, and that state moves on to the next level.
        StateToggler tree = Toggler(treeObject, "gardens-tree",
            State("apples", () => volume.SetFrame(0)),
            State("summer", () => { gardens.ShowSummerTree(); GoTo(next); }));

        GameObject clockBox = Box("GardensClock", t, new Vector3(3.5f, 3, 1), new Vector3(0.8f, 0.8f, 0.2f), Color.white);
        StateToggler clock = Clickable(clockBox, "gardens-clock",
            State("hanging", null, Move(clockBox.transform, new Vector3(3.5f, 3, 1), Vector3.zero)),
            State("fall", null, Move(clockBox.transform, new Vector3(3.5f, 0.4f, 1), new Vector3(0, 0, 90), 0.4f)));

        // The leg starts two units below the lawn, until its "visible" state raises it to 0.4.
        GameObject legBox = Box("GardensWristLeg", t, new Vector3(5, -2, -1), new Vector3(0.3f, 0.8f, 0.3f), Grey);
        StateToggler leg = Clickable(legBox, "gardens-leg",
            State("hidden", null, Move(legBox.transform, new Vector3(5, -2, -1), Vector3.zero)),
            State("visible", null, Move(legBox.transform, new Vector3(5, 0.4f, -1), Vector3.zero)),
            State("found", () => context.SecretLevel.SetFindLeg(true),
                Move(legBox.transform, new Vector3(5, 0.4f, -1), new Vector3(0, 0, 90)),
                Message(legBox, "A wrist leg! Someone must be missing it.")));

        GameObject plant = Empty("GardensPlant", t, new Vector3(-4.5f, 0, -1));
        GameObject stem = Box("GardensPlantStem", plant.transform, new Vector3(0, 0.5f, 0), new Vector3(0.2f, 1, 0.2f), Leaf);
        GameObject top = Box("GardensPlantTop", plant.transform, new Vector3(0, 1.2f, 0), new Vector3(0.5f, 0.4f, 0.5f), Color.magenta, false);
        PlantGrower grower = plant.AddComponent<PlantGrower>();
        grower.Stem = stem;
        grower.Top = top;
        // The stem itself is the click target, and only its height changes, from 1 to 2.5.
        StateToggler plantToggler = Clickable(stem, "gardens-plant",
            State("small", null, Resize(stem.transform, new Vector3(0.2f, 1, 0.2f))),
            State("grown", null, Resize(stem.transform, new Vector3(0.2f, 2.5f, 0.2f))));

        gardens.ClockToggler = clock;
        gardens.TreeToggler = tree;
        gardens.WritsLegToggler = leg;
        gardens.OnPickedAllApples.AddListener(() => tree.SetState("summer"));

        level.States.Add(Flip(tree, "apples", "summer"));
        level.States.AddRange(Flips(clock, "hanging", "fall"));
        // Only visible to found is a click rule; hidden to visible is left to UpdateWritsLegState,
        // which the rule below holds with no toggler and no conditions.
        level.States.Add(Flip(leg, "visible", "found"));
        level.States.AddRange(Flips(plantToggler, "small", "grown"));
        level.States.Add(Rule(null, gardens.UpdateWritsLegState));
        level.SolveSteps.Add(Step(tree));
        // A reset restores the apples.
        level.OnLevelReset.AddListener(gardens.ResetApples);
    }

    static LevelColours Colours(Level level, Level next)
    {
        Transform t = level.transform;
        // LevelColours first: its Awake picks the password the machines read.
        LevelColours colours = level.gameObject.AddComponent<LevelColours>();
        LevelColoursSecret secret = level.gameObject.AddComponent<LevelColoursSecret>();
        // One password, "rgb", which is also the default, with its note text.
        colours.DefaultPassword = "rgb";
        colours.Passwords = new ColourPassword[] {
            new ColourPassword("rgb", "Red, green, blue.") };
        colours.IndicatorMaterial = MaterialOf(Box("ColoursIndicator", t, new Vector3(0, 4, 1.5f), new Vector3(1.5f, 1, 0.2f), Color.black, false));
        Material target = MaterialOf(Box("ColoursTarget", t, new Vector3(0, 5.2f, 1.5f), new Vector3(1.5f, 1, 0.2f), Color.black, false));
        // The target panel's material takes each colour the colours script combines.
        colours.OnCombinedColourSelected.AddListener(c => target.color = c);
        // The note starts with no message; the colours script's password-text event fills it in.
        GameTagTrigger note = TagTrigger(Box("ColoursNote", t, new Vector3(-4.5f, 1, 0), new Vector3(0.6f, 0.8f, 0.1f), Color.white), "");
        MakeInteractable(note.gameObject);
        colours.OnPasswordHUDTextSelected.AddListener(note.SetMessage);
        // The secret combination: all three machines green.
        secret.Password = "ggg";

        // Starting colour per machine, in index order 0 to 2.
        string[] starts = { "blue", "blue", "red" };
        LevelColoursMachine[] machines = new LevelColoursMachine[3];
        StateToggler[] valves = new StateToggler[3];
        List<StateCondition> allLit = new List<StateCondition>();
        for (int i = 0; i < 3; i++)
        {
            string n = (i + 1).ToString();
            // Machines stand 3 apart, at x = -3, 0 and 3.
            float x = -3 + 3 * i;
            GameObject body = Box("ColoursMachine" + n, t, new Vector3(x, 2, 1), new Vector3(1.5f, 2, 1), Grey, false);
            GameObject valveBox = Box("ColoursValve" + n, t, new Vector3(x, 1, -0.5f), new Vector3(0.8f, 0.8f, 0.2f), Color.red);
            TextMesh letter = WorldText("ColoursLetter" + n, t, new Vector3(x, 3.3f, 0.4f), Color.white);

            LevelColoursMachine machine = body.AddComponent<LevelColoursMachine>();
            machine.MainMachine = colours;
            machine.SecretMachine = secret;
            // Each machine gets its own list of three colours, in the order red, green, blue.
            machine.Colours = new MachineColour[] {
                new MachineColour { Id = "red", Color = Color.red }, new MachineColour { Id = "green", Color = Color.green },
                new MachineColour { Id = "blue", Color = Color.blue } };
            machine.StartingColourId = starts[i];
            // The body's own material shows the machine's colour.
            machine.IndicatorMaterial = MaterialOf(body);
            machine.ColourChangeDuration = 0.5f;
            machine.ColourChangeCurve = Curve();
            machine.Valve = valveBox.transform;
            machine.RotationAxes = new Vector3(0, 0, 1);
            machine.OnTargetLetterSet.AddListener(s => letter.text = s);
            machines[i] = machine;

            Light light = Lamp("ColoursLamp" + n, t, new Vector3(x, 3.5f, 0.4f), 0);
            StateToggler lamp = Toggler(light.gameObject, "colours-lamp" + n,
                State("off", null, Shine(light, 0, 0.01f)), State("on", null, Shine(light, 1, 0.01f)));
            // Each machine's lamp follows whether that machine matches, switching in 0.01.
            machine.OnColourMatch.AddListener(c => lamp.SetState("on"));
            machine.OnColourMismatch.AddListener(c => lamp.SetState("off"));
            allLit.Add(When(lamp, "on"));

            // The valve has a single state; its rule sets it back to idle with audio and advances
            // the machine, so each click is one colour step.
            StateToggler valve = Clickable(valveBox, "colours-valve" + n, State("idle", null));
            valves[i] = valve;
            // valve and machine are declared inside the loop, so each rule captures its own pair.
            level.States.Add(Rule(valve, () => { valve.SetStateWithAudio("idle"); machine.NextColour(); }));
        }
        colours.ColourMachines = machines;
        secret.ColourMachines = machines;

        Light secretLight = Lamp("ColoursSecretLamp", t, new Vector3(0, 6.5f, 1.5f), 0);
        StateToggler secretLamp = Toggler(secretLight.gameObject, "colours-secret",
            State("off", null, Shine(secretLight, 0)),
            State("on", null, Shine(secretLight, 2), Message(secretLight.gameObject, "The machine hums a secret tune.")));
        // The secret lamp follows the secret machine's match and mismatch events.
        secret.OnMatch.AddListener(() => secretLamp.SetState("on"));
        secret.OnMismatch.AddListener(() => secretLamp.SetState("off"));

        // All three lamps lit: every colour matches.
        level.States.Add(Rule(null, () => GoTo(next), allLit.ToArray()));
        // Solve clicks per valve, counting forward through the list red, green, blue with
        // wraparound from the starts blue, blue, red: valve 1 needs 1 (to red), valve 2 needs 2
        // (to red, then green), and valve 3 needs 2 (to green, then blue).
        int[] clicks = { 1, 2, 2 };
        for (int i = 0; i < 3; i++)
        {
            for (int c = 0; c < clicks[i]; c++)
            {
                level.SolveSteps.Add(Step(valves[i]));
            }
        }
        return colours;
    }

    static void Factory(Level level, Level next, LevelColours colours)
    {
        Transform t = level.transform;
        LevelFactory factory = level.gameObject.AddComponent<LevelFactory>();
        // One output material, shared by the converter field and the factory script.
        Material output = new Material();
        output.name = "FactoryOutput";
        output.color = Grey;
        factory.OutputMaterial = output;
        factory.MachineLockCurve = Curve();
        // The factory's machine colour follows the colour combined in the colours level.
        colours.OnCombinedColourSelected.AddListener(factory.SetMachineColour);

        GameObject converter = Empty("FactoryConverter", t, new Vector3(0, 2, 0));
        factory.MachineTop = Box("FactoryConverterTop", converter.transform, new Vector3(0, 0.8f, 0), new Vector3(1.2f, 0.4f, 1.2f), Grey, false).transform;
        factory.MachineBottom = Box("FactoryConverterBottom", converter.transform, new Vector3(0, -0.8f, 0), new Vector3(1.2f, 0.4f, 1.2f), Grey, false).transform;
        // A trigger field at the converter's centre that starts disabled; the factory script holds
        // it as the machine's part collider.
        GameObject field = Empty("FactoryConverterField", t, new Vector3(0, 2, 0));
        BoxCollider fieldCollider = field.AddComponent<BoxCollider>();
        fieldCollider.size = new Vector3(1, 1.5f, 1);
        fieldCollider.isTrigger = true;
        fieldCollider.enabled = false;
        LevelFactoryMachine machine = field.AddComponent<LevelFactoryMachine>();
        machine.OutputMaterial = output;
        // Objects tagged "Finish", here the two crates, are the ones given the output material.
        machine.TagToApplyMaterialTo = "Finish";
        factory.MachinePartsColliders = new BoxCollider[] { fieldCollider };

        StateToggler[] parts = new StateToggler[2];
        string[] sides = { "Left", "Right" };
        for (int i = 0; i < 2; i++)
        {
            float side = i == 0 ? -1 : 1;
            // The left part starts at x = -4 and the right at 4; in place, each sits at x = -1 or
            // 1 at height 2 beside the converter, turned 90 degrees.
            Vector3 outPosition = new Vector3(4 * side, 0.5f, -1.5f);
            GameObject part = Box("FactoryPart" + sides[i], t, outPosition, new Vector3(0.8f, 0.8f, 0.8f), Color.yellow);
            parts[i] = Clickable(part, "factory-part-" + sides[i].ToLower(),
                State("out", null, Move(part.transform, outPosition, Vector3.zero)),
                State("in place", null, Move(part.transform, new Vector3(side, 2, 0), new Vector3(0, 90, 0), 0.5f)));
            level.States.Add(Flip(parts[i], "out", "in place"));
        }
        factory.MachineTogglers = parts;

        LevelFactoryPressurePlate plate = Box("FactoryPlate", t, Vector3.zero, new Vector3(2, 0.3f, 2), Grey).AddComponent<LevelFactoryPressurePlate>();
        plate.OnAllCollisionsDone.AddListener(() => GoTo(next));
        List<ObjectStateChange> hold = new List<ObjectStateChange>();
        List<ObjectStateChange> drop = new List<ObjectStateChange>();
        for (int i = 0; i < 2; i++)
        {
            // Crates start above the converter, at x = -0.2 and 0.2 and heights 5.5 and 6.5.
            Vector3 start = new Vector3(-0.2f + 0.4f * i, 5.5f + i, 0);
            GameObject crate = Box("FactoryCrate" + (i + 1), t, start, new Vector3(0.35f, 0.35f, 0.35f), Brown);
            crate.tag = "Finish";
            Rigidbody body = crate.AddComponent<Rigidbody>();
            // Held kinematic without gravity until the lever's down state frees them.
            body.isKinematic = true;
            body.useGravity = false;
            // The plate waits for both crates.
            plate.ObjectsNeededToCollide.Add(crate);
            hold.Add(Body(body, false));
            // The up state also puts each crate back at its start within 0.1.
            hold.Add(Move(crate.transform, start, Vector3.zero, 0.1f));
            drop.Add(Body(body, true));
        }

        GameObject leverBox = Box("FactoryLever", t, new Vector3(3, 1, -1.5f), new Vector3(0.3f, 1.2f, 0.3f), Color.red);
        // A zero position leaves the lever in place; down tilts it -45 degrees about z.
        hold.Add(Move(leverBox.transform, Vector3.zero, Vector3.zero));
        drop.Add(Move(leverBox.transform, Vector3.zero, new Vector3(0, 0, -45)));
        StateToggler lever = Clickable(leverBox, "factory-lever", State("up", null, hold.ToArray()), State("down", null, drop.ToArray()));
        // The lever goes down only with both parts in place, and then LockMachine runs.
        level.States.Add(Flip(lever, "up", "down", factory.LockMachine,
            When(parts[0], "in place", "The converter is missing a part."), When(parts[1], "in place", "The converter is missing a part.")));

        level.SolveSteps.Add(Step(parts[0]));
        level.SolveSteps.Add(Step(parts[1]));
        // The lever step waits 3 and comes after both parts.
        level.SolveSteps.Add(Step(lever, 3));
    }

    static void Hallway(Level level, Level next)
    {
        Transform t = level.transform;
        VoxelBuilder[] floors = new VoxelBuilder[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject floor = Empty("HallwayFloor" + (i + 1), t, new Vector3(-3 + 2 * i, 0, -1));
            // A 4 x 1 x 4 checkerboard of half-unit voxels, white where x + z is even; each floor
            // starts inactive.
            Voxels(floor, 4, 1, 4, 0.5f, 1, (f, x, y, z) => (x + z) % 2 == 0 ? Color.white : Color.black);
            floors[i] = floor.AddComponent<VoxelBuilder>();
            floors[i].BuildDuration = 0.5f;
            floor.SetActive(false);
        }

        StateToggler[] levers = new StateToggler[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject leverBox = Box("HallwayLever" + (i + 1), t, new Vector3(-4 + 2 * i, 2.5f, 2), new Vector3(0.3f, 1, 0.3f), Color.red);
            // Down turns the lever 40 degrees about z in 0.15; a zero position leaves it in place.
            levers[i] = Clickable(leverBox, "hallway-lever" + (i + 1),
                State("up", null, Move(leverBox.transform, Vector3.zero, Vector3.zero, 0.15f)),
                State("down", null, Move(leverBox.transform, Vector3.zero, new Vector3(0, 0, 40), 0.15f)));
        }

        // Combinations first: the hallway's Awake picks one.
        AddCombination(level.gameObject, "Pull lever 1 and lever 4.", new[] { floors[0], floors[1] }, null, null, new[] { floors[2] }, null);
        // After the clue come the floor lists for levers 1 to 5, in order; null means none.
        AddCombination(level.gameObject, "Pull levers 2, 3 and 5.", null, new[] { floors[0] }, new[] { floors[1] }, null, new[] { floors[2] });
        AddCombination(level.gameObject, "Pull levers 3 and 5.", null, null, new[] { floors[0], floors[2] }, null, new[] { floors[1] });

        LevelGamesHallway hallway = level.gameObject.AddComponent<LevelGamesHallway>();
        GameObject hint = Box("HallwayHint", t, new Vector3(-5, 1, 0), new Vector3(0.8f, 0.6f, 0.1f), Color.white);
        MakeInteractable(hint);
        hallway.PasswordHint = TagTrigger(hint, "");
        hallway.Lever1 = levers[0];
        hallway.Lever2 = levers[1];
        hallway.Lever3 = levers[2];
        hallway.Lever4 = levers[3];
        hallway.Lever5 = levers[4];
        hallway.OnSequenceSuccess.AddListener(() => GoTo(next));

        foreach (StateToggler lever in levers)
        {
            StateToggler l = lever;
            // l copies the loop variable so each closure holds its own lever; both directions pass
            // it to hallway.Toggle.
            level.States.Add(Flip(l, "up", "down", () => hallway.Toggle(l)));
            level.States.Add(Flip(l, "down", "up", () => hallway.Toggle(l)));
            // Each lever is one solve step.
            level.SolveSteps.Add(Step(l));
        }
        // A reset hides all three floors.
        level.OnLevelReset.AddListener(() =>
        {
            foreach (VoxelBuilder floor in floors)
            {
                floor.Hide();
            }
        });
    }

    static void AddCombination(GameObject host, string clue, VoxelBuilder[] l1, VoxelBuilder[] l2, VoxelBuilder[] l3, VoxelBuilder[] l4, VoxelBuilder[] l5)
    {
        LevelGamesHallwayCombination combination = host.AddComponent<LevelGamesHallwayCombination>();
        combination.CombinationClue = clue;
        // A null list becomes an empty array.
        combination.Lever1Floors = l1 ?? new VoxelBuilder[0];
        combination.Lever2Floors = l2 ?? new VoxelBuilder[0];
        combination.Lever3Floors = l3 ?? new VoxelBuilder[0];
        combination.Lever4Floors = l4 ?? new VoxelBuilder[0];
        combination.Lever5Floors = l5 ?? new VoxelBuilder[0];
    }

    static void Invaders(Level level, Level next)
    {
        Transform t = level.transform;
        LevelInvaders invaders = level.gameObject.AddComponent<LevelInvaders>();
        Box("InvadersScreen", t, new Vector3(0, 3, 2), new Vector3(10, 6, 0.2f), Color.black, false);
        for (int i = 0; i < 3; i++)
        {
            // Bodies at x = -3.75, -0.75 and 2.25, the middle one 0.5 higher.
            GameObject body = Empty("InvaderBody" + (i + 1), t, new Vector3(-3.75f + 3 * i, 3 + 0.5f * (i % 2), 1));
            // A two-frame 3 x 2 sprite: the top row is always green, while the bottom row has x =
            // 0 and 2 in frame 0 and only x = 1 in frame 1.
            Voxels(body, 3, 2, 1, 0.5f, 2, (f, x, y, z) => (y == 1 || (x != 1) == (f == 0)) ? Color.green : (Color?)null);
            BasicAnimator animator = body.AddComponent<BasicAnimator>();
            animator.Interval = 0.5f;
            animator.PlayOnAwake = true;
            // The click target is a child of the body, centred on the 1.5 x 1 x 0.5 span of its
            // half-unit grid, so it moves with the body.
            GameObject target = Box("Invader" + (i + 1), body.transform, new Vector3(0.75f, 0.5f, 0.25f), new Vector3(1.5f, 1, 0.5f), Color.green);
            MakeInteractable(target);
            invaders.SpaceInvaders.Add(body);
        }

        GameObject shot = Box("InvadersShot", context.Prefabs, Vector3.zero, Vector3.one * 0.2f, Color.yellow);
        GameObject debris = Box("InvadersDebris", context.Prefabs, Vector3.zero, Vector3.one * 0.15f, Color.green);
        Box("InvadersCannonBase", t, new Vector3(0, 0.25f, -1), new Vector3(1, 0.5f, 0.6f), Grey, false);
        // Shots go straight along +z with force 600 and no gravity; debris scatters between the
        // two given forces, with gravity.
        invaders.Cannon = Emitter("InvadersCannon", t, new Vector3(0, 0.6f, -1), shot, 0.4f, 0.4f, new Vector3(0, 0, 600), new Vector3(0, 0, 600), false);
        invaders.SpaceInvadersParticlesEmitter = Emitter("InvadersExplosion", t, new Vector3(0, 3, 1), debris, 0.5f, 1f,
            new Vector3(-100, -100, -100), new Vector3(100, 200, 100), true);
        invaders.ParticlesPerInvader = 5;
        invaders.OnAllInvadersDestroyed.AddListener(() => GoTo(next));
        level.OnLevelReset.AddListener(invaders.Reset);

        // Auto-solve only.
        StateToggler coin = Toggler(Box("InvadersCoinSlot", t, new Vector3(4, 0.5f, -1), new Vector3(0.4f, 0.6f, 0.2f), Color.yellow, false), "invaders-coin",
            State("idle", null), State("won", () => GoTo(next)));
        // The coin toggler has no trigger; only its flip rule and solve step lead from idle to
        // won, which goes to the next level.
        level.States.Add(Flip(coin, "idle", "won"));
        level.SolveSteps.Add(Step(coin));
    }

    static void Office(Level level, Level next)
    {
        Transform t = level.transform;
        Box("OfficeDesk", t, new Vector3(0, 0.5f, 1), new Vector3(4, 1, 1.5f), Brown, false);
        Light ceiling = Lamp("OfficeCeilingLight", t, new Vector3(0, 5, 0), 1);
        // The ceiling light flickers from awake.
        ceiling.gameObject.AddComponent<LightFlicker>().StartOnAwake = true;

        GameObject computerBox = Box("OfficeComputer", t, new Vector3(0, 1.5f, 1.2f), new Vector3(1.2f, 0.9f, 0.2f), Grey);
        Light screen = Lamp("OfficeScreenLight", t, new Vector3(0, 1.5f, 0.8f), 0);
        PasswordGenerator generator = level.gameObject.AddComponent<PasswordGenerator>();
        // A four-digit numeric password; the keypad is placed from the computer.
        generator.PasswordLength = 4;
        generator.PasswordType = PasswordType.Numeric;
        generator.keypad = context.Keypad;
        generator.OriginForKeypad = computerBox.transform;

        StateToggler computer = Clickable(computerBox, "office-computer", State("off", null, Shine(screen, 0)), State("on", null, Shine(screen, 1)));
        generator.OnSuccess.AddListener(() => GoTo(next));
        // A failed entry turns the computer back off.
        generator.OnFailure.AddListener(() => computer.SetState("off"));

        GameObject noteBox = Box("OfficeNote", t, new Vector3(-1.5f, 1.05f, 0.6f), new Vector3(0.5f, 0.1f, 0.4f), Color.yellow);
        MakeInteractable(noteBox);
        GameTagTrigger note = TagTrigger(noteBox, "");
        TextMesh noteText = WorldText("OfficeNoteText", t, new Vector3(-1.5f, 1.2f, 0.6f), Color.black);
        // Each generated password goes both into the note's tag message and onto its 3D text.
        generator.OnGenerated.AddListener(password =>
        {
            note.SetMessage("A sticky note: " + password);
            noteText.text = password;
        });

        Box("OfficeShelf", t, new Vector3(3.5f, 2, 1.8f), new Vector3(1.5f, 4, 0.6f), Brown, false);
        GameObject tomeBox = Box("OfficeTome", t, new Vector3(3.5f, 2.5f, 1.4f), new Vector3(0.3f, 0.6f, 0.4f), Color.red);
        StateToggler tome = Clickable(tomeBox, "office-tome",
            State("in", () => context.SecretLevel.SetPullTome(false), Move(tomeBox.transform, new Vector3(3.5f, 2.5f, 1.4f), Vector3.zero)),
            State("pulled", () => context.SecretLevel.SetPullTome(true),
                Move(tomeBox.transform, new Vector3(3.5f, 2.5f, 1.1f), new Vector3(-20, 0, 0)),
                Message(tomeBox, "Click. Something opened somewhere.")));

        // The computer's rule has no conditions, so each click sets it on with audio and shows the
        // keypad.
        level.States.Add(Rule(computer, () => { computer.SetStateWithAudio("on"); generator.ShowKeypad(); }));
        level.States.AddRange(Flips(tome, "in", "pulled"));
        level.SolveSteps.Add(Step(computer, 1));
        // The last step has the keypad solved.
        level.SolveSteps.Add(new AutoTrigger { Description = "keypad", SolveKeypad = true });
    }

    static void Vents(Level level, Level secretDestination)
    {
        Transform t = level.transform;
        LevelVents vents = level.gameObject.AddComponent<LevelVents>();
        // The vents script is given the shared secret-level record to check.
        vents.secretLevel = context.SecretLevel;
        Box("VentsShaft", t, new Vector3(0, 2, 2), new Vector3(3, 3, 2), Grey, false);

        GameObject grateBox = Box("VentsGrate", t, new Vector3(0, 2, 0.9f), new Vector3(2, 2, 0.1f), Color.white);
        StateToggler grate = Clickable(grateBox, "vents-grate",
            State("closed", null, Move(grateBox.transform, new Vector3(0, 2, 0.9f), Vector3.zero)),
            State("open", vents.CheckSecretLevel, Move(grateBox.transform, new Vector3(0, 0.3f, 0), new Vector3(90, 0, 0), 0.5f)));

        GameObject noteObject = Empty("VentsEcho", t, new Vector3(0, 2, 1));
        // The echo toggler changes only through those events: found goes back to the colours
        // level, and nothing shows a message.
        StateToggler note = Toggler(noteObject, "vents-echo",
            State("quiet", null),
            State("found", () => GoTo(secretDestination), Message(grateBox, "A secret passage! It leads back to the colour machine.")),
            State("nothing", null, Message(grateBox, "Only dust. Something is still missing.")));
        vents.OnSecretFound.AddListener(() => note.SetState("found"));
        vents.OnSecretNotFound.AddListener(() => note.SetState("nothing"));

        level.States.AddRange(Flips(grate, "closed", "open"));
        level.SolveSteps.Add(Step(grate));
    }
}
