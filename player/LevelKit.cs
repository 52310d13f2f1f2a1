// Helpers that build scene objects as the scene files would hold them: blank boxes for art, options,
// togglers with their states, rules, solve steps, voxel volumes and particle emitters.
using System;
using System.Collections.Generic;
using PicaVoxel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds scene objects in code with the fields a level needs already set. Empty, Box and their
/// relatives create and parent objects. Toggler and Clickable attach state togglers, whose states
/// State assembles from the change helpers Move, Resize, Shine, Body, Particles and Message. When,
/// Rule, Flip and Flips make the rules that switch those states, and Step makes the auto-solve
/// entries that a Level made by NewLevel collects. Each call creates its own material, curve and
/// arrays, so no two objects share them.
/// </summary>
public static class LevelKit
{
    /// <summary>
    /// Height above an object where tags, HUD messages and condition errors are shown: 1.5 units
    /// up.
    /// </summary>
    public static readonly Vector3 TagOffset = new Vector3(0, 1.5f, 0);

    public static int UILayer
    {
        // Looked up by layer name on each read.
        get { return LayerMask.NameToLayer("UI"); }
    }

    public static AnimationCurve Curve()
    {
        // Eases in and out from (0, 0) to (1, 1); each call makes a new curve, so no two changes
        // share one.
        return AnimationCurve.EaseInOut(0, 0, 1, 1);
    }

    public static GameObject Empty(string name, Transform parent, Vector3 localPosition)
    {
        GameObject gameObject = new GameObject(name);
        // Parents without keeping the world position, so localPosition is relative to the parent.
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    public static Material Mat(Color color)
    {
        // A fresh material per call, so changing one object's colour leaves every other object
        // alone.
        Material material = new Material();
        material.color = color;
        return material;
    }

    /// <summary>A blank box: scaled to size, with its own material and, optionally, a box collider.</summary>
    public static GameObject Box(string name, Transform parent, Vector3 localPosition, Vector3 size, Color color, bool collider = true, int layer = 0)
    {
        GameObject box = Empty(name, parent, localPosition);
        box.layer = layer;
        // The size goes into localScale, so any child of a box is scaled with it.
        box.transform.localScale = size;
        box.AddComponent<MeshRenderer>().sharedMaterial = Mat(color);
        if (collider)
        {
            // A collider is added by default; pass false for none.
            box.AddComponent<BoxCollider>();
        }
        return box;
    }

    public static Material MaterialOf(GameObject gameObject)
    {
        // Needs a MeshRenderer, as objects from Box and WorldText have; on an object without one,
        // GetComponent yields null and reading sharedMaterial throws.
        return gameObject.GetComponent<MeshRenderer>().sharedMaterial;
    }

    /// <summary>A UI-layer box clicked through MenuOptionsClicker.</summary>
    public static MenuOption Option(string name, Transform parent, Vector3 localPosition, Vector3 size)
    {
        // Placed on the UI layer and blue at rest; OverColor and the tweens show hovering, and a
        // grey material is used when disabled.
        MenuOption option = Box(name, parent, localPosition, size, new Color(0.25f, 0.45f, 0.8f), true, UILayer).AddComponent<MenuOption>();
        option.OverColor = new Color(1f, 0.8f, 0.2f);
        option.DisabledMaterial = Mat(new Color(0.3f, 0.3f, 0.3f));
        // The listeners capture option, so each option tweens only itself: toward 1 on over and
        // back to 0 on out.
        option.OnOver.AddListener(() => option.TweenMaterial(1f));
        option.OnOut.AddListener(() => option.TweenMaterial(0f));
        return option;
    }

    public static Text Label(string name, Transform parent, Vector3 screenPosition, string text)
    {
        GameObject gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.SetParent(parent, false);
        // Sets the world position rather than localPosition, taking the given screen point as it
        // is; with raycastTarget off, the label is kept out of UI raycasts.
        gameObject.transform.position = screenPosition;
        Text label = gameObject.AddComponent<Text>();
        label.text = text;
        label.raycastTarget = false;
        return label;
    }

    /// <summary>A 3D text, drawn (as in Unity) through its MeshRenderer's material.</summary>
    public static TextMesh WorldText(string name, Transform parent, Vector3 localPosition, Color color)
    {
        GameObject gameObject = Empty(name, parent, localPosition);
        gameObject.AddComponent<MeshRenderer>().sharedMaterial = Mat(color);
        return gameObject.AddComponent<TextMesh>();
    }

    public static Light Lamp(string name, Transform parent, Vector3 localPosition, float intensity)
    {
        Light light = Empty(name, parent, localPosition).AddComponent<Light>();
        light.intensity = intensity;
        return light;
    }

    public static StateToggler Toggler(GameObject gameObject, string id, params ObjectState[] states)
    {
        StateToggler toggler = gameObject.AddComponent<StateToggler>();
        toggler.Id = id;
        // States keep the order given; index 0 is the first one listed, as lamp.States[1] in
        // Levels relies on.
        toggler.States = states;
        return toggler;
    }

    /// <summary>A toggler the player clicks: Interactable layer and a TogglerTrigger.</summary>
    public static StateToggler Clickable(GameObject gameObject, string id, params ObjectState[] states)
    {
        StateToggler toggler = Toggler(gameObject, id, states);
        MakeInteractable(gameObject);
        // The trigger points back at the toggler so that a click on this object reaches it.
        gameObject.AddComponent<TogglerTrigger>().Toggler = toggler;
        return toggler;
    }

    public static void MakeInteractable(GameObject gameObject)
    {
        gameObject.layer = LayerMask.NameToLayer("Interactable");
        // An existing collider, such as the one Box adds, is kept; only an object without one gets
        // a new BoxCollider.
        if (gameObject.GetComponent<Collider>() == null)
        {
            gameObject.AddComponent<BoxCollider>();
        }
    }

    public static GameTagTrigger TagTrigger(GameObject gameObject, string message)
    {
        GameTagTrigger trigger = gameObject.AddComponent<GameTagTrigger>();
        trigger.message = message;
        trigger.DisplayOffset = TagOffset;
        return trigger;
    }

    /// <summary>A state with its changes sorted by kind; a HUD message becomes the state's message.</summary>
    public static ObjectState State(string id, UnityAction customFunction, params ObjectStateChange[] changes)
    {
        ObjectState state = new ObjectState();
        state.Id = id;
        // A null action leaves CustomFunction without a listener.
        if (customFunction != null)
        {
            state.CustomFunction.AddListener(customFunction);
        }
        // Changes are split by their runtime type, and a change of any other kind is dropped.
        state.Transforms = OfKind<ObjectStateTransform>(changes);
        state.Lights = OfKind<ObjectStateLight>(changes);
        state.Physics = OfKind<ObjectStatePhysics>(changes);
        state.Particles = OfKind<ObjectStateParticles>(changes);
        ObjectStateHUDMessage[] messages = OfKind<ObjectStateHUDMessage>(changes);
        if (messages.Length > 0)
        {
            // Only the first HUD message is kept; any later ones are ignored.
            state.HUDMessage = messages[0];
        }
        return state;
    }

    static T[] OfKind<T>(ObjectStateChange[] changes) where T : ObjectStateChange
    {
        // FindAll keeps the matching changes and ConvertAll casts them; the result is an empty
        // array when none match.
        return Array.ConvertAll(Array.FindAll(changes, c => c is T), c => (T)c);
    }

    /// <summary>Position (a zero one leaves it alone) and rotation, eased over the duration.</summary>
    public static ObjectStateTransform Move(Transform transform, Vector3 position, Vector3 rotation, float duration = 0.3f)
    {
        // Scale is left unset, so Move never changes size; Resize below sets only Scale.
        return new ObjectStateTransform { Transform = transform, Position = position, Rotation = rotation, Duration = duration, Curve = Curve() };
    }

    public static ObjectStateTransform Resize(Transform transform, Vector3 scale, float duration = 0.5f)
    {
        return new ObjectStateTransform { Transform = transform, Scale = scale, Duration = duration, Curve = Curve() };
    }

    public static ObjectStateLight Shine(Light light, float intensity, float duration = 0.2f)
    {
        return new ObjectStateLight { Light = light, Intensity = intensity, Duration = duration, Curve = Curve() };
    }

    public static ObjectStatePhysics Body(Rigidbody body, bool isFree)
    {
        // Free means non-kinematic with gravity, so the body falls; not free means kinematic
        // without gravity, so it stays put.
        return new ObjectStatePhysics { RigidBody = body, IsKinematic = !isFree, UseGravity = isFree };
    }

    public static ObjectStateParticles Particles(PrefabParticleEmitter emitter, bool isOn)
    {
        return new ObjectStateParticles { Emitter = emitter, IsOn = isOn };
    }

    public static ObjectStateHUDMessage Message(GameObject gameObject, string message)
    {
        return new ObjectStateHUDMessage { GameObject = gameObject, Message = message, DisplayOffset = TagOffset };
    }

    public static StateCondition When(StateToggler toggler, string state, string errorMessage = "")
    {
        return new StateCondition { Object = toggler, State = state, ErrorMessage = errorMessage, ErrorOffset = TagOffset };
    }

    public static StateChanger Rule(StateToggler toggler, UnityAction action, params StateCondition[] conditions)
    {
        // toggler may be null, as Levels passes for rules that belong to no object.
        StateChanger rule = new StateChanger();
        rule.Object = toggler;
        rule.Conditions.AddRange(conditions);
        rule.OnRun.AddListener(action);
        return rule;
    }

    /// <summary>In state from (and the conditions hold), a click sets state to with its audio, then runs also.</summary>
    public static StateChanger Flip(StateToggler toggler, string from, string to, UnityAction also = null, params StateCondition[] conditions)
    {
        // The from-state condition comes first, then the extra ones; the bedroom door's flip with
        // its lamp check ends up with two conditions.
        StateChanger rule = Rule(toggler, () => toggler.SetStateWithAudio(to), When(toggler, from));
        rule.Conditions.AddRange(conditions);
        if (also != null)
        {
            rule.OnRun.AddListener(also);
        }
        return rule;
    }

    public static StateChanger[] Flips(StateToggler toggler, string a, string b)
    {
        // One rule per direction: a to b and b to a.
        return new[] { Flip(toggler, a, b), Flip(toggler, b, a) };
    }

    public static AutoTrigger Step(StateToggler toggler, float delay = 0)
    {
        // Description is the toggler's id; delay is stored as given.
        return new AutoTrigger { Description = toggler.Id, Object = toggler, Delay = delay };
    }

    /// <summary>A level 60 units along +x per index, with its music for the crossfade.</summary>
    public static Level NewLevel(Transform root, int index, string id, string displayName)
    {
        // x is 60 times the index, so index 3 sits at x = 180.
        GameObject gameObject = Empty("Level " + displayName, root, new Vector3(60 * index, 0, 0));
        // A looping music source at volume 0.8 is added, but nothing here plays it.
        AudioSource music = gameObject.AddComponent<AudioSource>();
        music.loop = true;
        music.volume = 0.8f;
        Level level = gameObject.AddComponent<Level>();
        level.LevelId = id;
        level.DisplayName = displayName;
        // An empty rule list for the builders to add to.
        level.States = new List<StateChanger>();
        return level;
    }

    public static PrefabParticleEmitter Emitter(string name, Transform parent, Vector3 localPosition, GameObject prefab, float minLifetime, float maxLifetime, Vector3 minForce, Vector3 maxForce, bool useGravity)
    {
        PrefabParticleEmitter emitter = Empty(name, parent, localPosition).AddComponent<PrefabParticleEmitter>();
        // One prefab per emitter; particles don't collide, and MaxAlive is set to 5.
        emitter.Prefabs = new GameObject[] { prefab };
        emitter.MinLifetime = minLifetime;
        emitter.MaxLifetime = maxLifetime;
        emitter.MinForce = minForce;
        emitter.MaxForce = maxForce;
        emitter.UseGravity = useGravity;
        emitter.ParticlesCollide = false;
        emitter.MaxAlive = 5;
        return emitter;
    }

    /// <summary>A voxel volume whose voxels, frame by frame, come from paint (null leaves a voxel empty).</summary>
    public static Volume Voxels(GameObject gameObject, int xSize, int ySize, int zSize, float voxelSize, int frames, Func<int, int, int, int, Color?> paint)
    {
        Volume volume = gameObject.AddComponent<Volume>();
        volume.XSize = xSize;
        volume.YSize = ySize;
        volume.ZSize = zSize;
        volume.VoxelSize = voxelSize;
        volume.NumFrames = frames;
        // Frames are filled from last to first, so frame 0 is the one set last.
        for (int frame = frames - 1; frame >= 0; frame--)
        {
            volume.SetFrame(frame);
            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    for (int z = 0; z < zSize; z++)
                    {
                        // paint is given the frame and cell; a null result skips the cell, which
                        // stays empty.
                        Color? color = paint(frame, x, y, z);
                        if (color.HasValue)
                        {
                            volume.SetVoxelAtArrayPosition(new PicaVoxelPoint(x, y, z), new Voxel { State = VoxelState.Active, Color = color.Value });
                        }
                    }
                }
            }
        }
        return volume;
    }

    /// <summary>A one-voxel-deep, one-colour volume whose '#' cells (top row first) are voxels.</summary>
    public static Volume Voxels(GameObject gameObject, float voxelSize, Color color, params string[] rows)
    {
        // Width comes from the first row and height from the row count, with y counting up from
        // the bottom row, so rows {"#.", "##"} give voxels at (0, 0), (1, 0) and (0, 1).
        return Voxels(gameObject, rows[0].Length, rows.Length, 1, voxelSize, 1, (f, x, y, z) => rows[rows.Length - 1 - y][x] == '#' ? color : (Color?)null);
    }
}
