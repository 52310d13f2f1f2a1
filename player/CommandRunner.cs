// Runs the scenes frame by frame on typed commands: keys, clicks and touches in, what is on screen out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using PicaVoxel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game headlessly from typed commands. Start registers the scenes and loads the menu.
/// Each Run call parses one line and turns it into scripted input: a key press, a mouse click aimed
/// at an object's projected position, or a touch swipe or pinch. That input is held across one or
/// more 1/60 s frames through Frames, and then the screen's texts are reported. Look and
/// ScreenTexts read the scene back by scanning all live objects of given component types, so their
/// output follows whatever the last frames changed. The quit flag and the engine's quit request
/// both end the session through Finished.
/// </summary>
public class CommandRunner
{
    /// <summary>
    /// Fixed step for every frame this runner steps; wait converts seconds to frames at the same 60
    /// per second.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    /// <summary>True after `quit` or once the game called Application.Quit.</summary>
    public bool Finished
    {
        get { return quit || EngineHost.QuitRequested; }
    }

    /// <summary>
    /// Set only by the quit command.
    /// </summary>
    bool quit;

    /// <summary>Registers the scenes, loads the menu scene and runs a few frames.</summary>
    public void Start()
    {
        Scenes.Register();
        EngineHost.LoadScene(Scenes.MenuScene);
        // Three frames are stepped so the menu scene has run before the first command is read.
        Frames(3);
    }

    /// <summary>Runs one command line and returns what it reports (look lines, then the texts on screen).</summary>
    public string Run(string line)
    {
        // Splits on spaces and tabs and drops empty entries, so a run of blanks between words
        // counts as one separator.
        string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }
        // rest keeps the text after the command word with its inner spacing; key and look use it
        // whole, e.g. "look Level The Bedroom" gives "Level The Bedroom".
        string rest = line.Trim().Substring(words[0].Length).Trim();
        StringBuilder output = new StringBuilder();
        switch (words[0].ToLowerInvariant())
        {
            case "click":
                Click(words, output);
                break;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(rest, true, out key))
                {
                    return "unknown key: " + rest;
                }
                // Held for one frame and released in the next, so the game sees the key down and
                // then up in separate frames.
                Input.SetKey(key, true);
                Frames(1);
                Input.SetKey(key, false);
                Frames(1);
                break;
            case "scroll":
                // A missing or unreadable amount becomes 0 through Number.
                Input.SetScroll(Number(words, 1));
                Frames(1);
                Input.SetScroll(0f);
                Frames(1);
                break;
            case "swipe":
                Swipe(Number(words, 1), Number(words, 2));
                break;
            case "pinch":
                Pinch(Number(words, 1), Number(words, 2));
                break;
            case "wait":
                // Seconds become frames at 60 per second, rounded, with at least 1: wait 0.5 gives
                // 30 frames, while wait 0.001 or wait with no number gives 1.
                Frames(Mathf.Max(1, Mathf.RoundToInt(Number(words, 1) * 60f)));
                break;
            case "look":
                Look(rest, output);
                break;
            case "quit":
                quit = true;
                // quit returns before any frame is stepped and without the screen report.
                return string.Empty;
            default:
                return "unknown command: " + words[0] + " (click NAME [x y z], key KEYCODE, scroll AMOUNT, swipe DX DY, pinch FROM TO, wait SECONDS, look [NAME], quit)";
        }
        // Every handled command ends with the screen texts, placed after any look or error lines.
        output.Append(ScreenTexts());
        return output.ToString();
    }

    /// <summary>Runs frames of 1/60 s; an exception in a frame is reported like Unity does, and the run goes on.</summary>
    public void Frames(int count)
    {
        // Stops early once the engine asks to quit, so a long wait ends on that frame.
        for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
        {
            try
            {
                EngineHost.Step(FrameTime);
            }
            catch (Exception exception)
            {
                // The step threw, so the frame's input is ended here; the error is then logged
                // with its type, message and stack, and the loop goes on with the next frame.
                Input.EndFrame();
                Debug.LogError(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
            }
        }
    }

    /// <summary>
    /// Reads the word at index as an invariant float; a missing word or one that fails to parse
    /// gives 0.
    /// </summary>
    static float Number(string[] words, int index)
    {
        float value;
        return index < words.Length && Parse(words[index], out value) ? value : 0f;
    }

    void Click(string[] words, StringBuilder output)
    {
        // A trailing "x y z" is a local point on the object.
        Vector3? local = null;
        int nameEnd = words.Length;
        float x, y, z;
        // Only a line of five or more words whose last three parse as numbers takes a point.
        // "click GardensTree 1.5 3.5 0.5" gives the name "GardensTree" and the point (1.5, 3.5,
        // 0.5), while "click Lever 2" keeps "Lever 2" as the name.
        if (words.Length >= 5 && Parse(words[words.Length - 3], out x) && Parse(words[words.Length - 2], out y) && Parse(words[words.Length - 1], out z))
        {
            local = new Vector3(x, y, z);
            nameEnd -= 3;
        }
        // The name words are rejoined with single spaces, from index 1 up to nameEnd.
        string name = string.Join(" ", words, 1, nameEnd - 1);
        GameObject target = FindActive(name);
        if (target == null)
        {
            output.AppendLine("no active object named \"" + name + "\"");
            return;
        }
        Camera camera = CameraFor(target);
        if (camera == null)
        {
            output.AppendLine("no camera draws \"" + name + "\"");
            return;
        }
        // The local point is carried into world space by the object's transform; without a point,
        // the object's pivot is aimed at.
        Vector3 world = local.HasValue ? target.transform.TransformPoint(local.Value) : target.transform.position;
        Vector3 screen = camera.WorldToScreenPoint(world);
        // Screen depth is dropped, and only x and y place the mouse; the button is then down for
        // one frame and up the next.
        Input.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    static bool Parse(string word, out float value)
    {
        // Invariant culture, so "1.5" reads the same whatever the machine's locale.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    public static GameObject FindActive(string name)
    {
        // Returns the first match in scan order; with two active objects of one name, which one
        // wins depends on that order.
        foreach (Transform transform in All<Transform>())
        {
            if (transform.gameObject.name == name && transform.gameObject.activeInHierarchy)
            {
                return transform.gameObject;
            }
        }
        return null;
    }

    /// <summary>An enabled camera on an active object whose culling mask holds the object's layer; the main camera first.</summary>
    public static Camera CameraFor(GameObject target)
    {
        // Mask bit for the target's layer, e.g. layer 5 gives 32; a camera draws the object only
        // if that bit is set in its culling mask.
        int bit = 1 << target.layer;
        Camera main = CameraControl.MainCamera;
        if (main != null && main.isActiveAndEnabled && (main.cullingMask & bit) != 0)
        {
            return main;
        }
        // Otherwise the first other enabled camera whose mask holds the layer is used.
        foreach (Camera camera in All<Camera>())
        {
            if (camera.isActiveAndEnabled && (camera.cullingMask & bit) != 0)
            {
                return camera;
            }
        }
        return null;
    }

    public static Vector2 Centre
    {
        // Half the screen size, e.g. 1920 x 1080 gives (960, 540); swipes and pinches are centred
        // here.
        get { return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f); }
    }

    public static Touch MakeTouch(Vector2 position, TouchPhase phase)
    {
        // Only position and phase are set; the other fields keep their defaults.
        Touch touch = new Touch();
        touch.position = position;
        touch.phase = phase;
        return touch;
    }

    void Swipe(float dx, float dy)
    {
        const int steps = 5;
        Vector2 start = Centre;
        // The motion is split into five equal steps: swipe 100 0 moves the touch 20 px per frame,
        // ending 100 px right of centre.
        Vector2 step = new Vector2(dx, dy) / steps;
        Input.SetTouches(MakeTouch(start, TouchPhase.Began));
        Frames(1);
        for (int i = 1; i <= steps; i++)
        {
            Input.SetTouches(MakeTouch(start + step * i, TouchPhase.Moved));
            Frames(1);
        }
        // Ends at the last moved position, then a frame with no touches so the next command starts
        // with none; eight frames in all.
        Input.SetTouches(MakeTouch(start + step * steps, TouchPhase.Ended));
        Frames(1);
        Input.SetTouches();
        Frames(1);
    }

    void Pinch(float from, float to)
    {
        const int steps = 6;
        Vector2 centre = Centre;
        // Eight iterations: i = 0 begins at distance from, 1 to 6 move by lerp, and 7 ends at to
        // because Min clamps the fraction at 1. pinch 100 400 gives 100, 150, 200 ... 400, then
        // 400 again.
        for (int i = 0; i <= steps + 1; i++)
        {
            float distance = Mathf.Lerp(from, to, Mathf.Min(i, steps) / (float)steps);
            Vector2 half = new Vector2(distance * 0.5f, 0f);
            TouchPhase phase = i == 0 ? TouchPhase.Began : (i > steps ? TouchPhase.Ended : TouchPhase.Moved);
            // Two fingers mirrored about the centre along x, distance apart.
            Input.SetTouches(MakeTouch(centre - half, phase), MakeTouch(centre + half, phase));
            Frames(1);
        }
        Input.SetTouches();
        Frames(1);
    }

    /// <summary>A line per active object that shows something (renderer, light, text, voxels), or only NAME and its children.</summary>
    public static void Look(string name, StringBuilder output)
    {
        Transform root = null;
        if (!string.IsNullOrEmpty(name))
        {
            GameObject found = FindActive(name);
            if (found == null)
            {
                output.AppendLine("no active object named \"" + name + "\"");
                return;
            }
            root = found.transform;
        }
        List<Component> shows = new List<Component>();
        // Each kind of visible component is collected; disabled ones, UI texts with no characters
        // and volumes without an active voxel are left out.
        shows.AddRange(All<Camera>().Where(c => c.enabled));
        shows.AddRange(All<Renderer>().Where(r => r.enabled));
        shows.AddRange(All<Light>().Where(l => l.enabled));
        shows.AddRange(All<Text>().Where(t => t.enabled && t.text.Length > 0));
        shows.AddRange(All<Volume>().Where(v => ActiveVoxels(v) > 0));
        // Distinct folds several components on one object into a single line.
        foreach (GameObject gameObject in shows.Select(c => c.gameObject).Distinct())
        {
            // Without a name every object is listed; with one, only that object and its
            // descendants are, the object itself included since IsUnder tests it first.
            if (root == null || IsUnder(gameObject.transform, root))
            {
                output.AppendLine(Describe(gameObject));
            }
        }
    }

    static T[] All<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>();
    }

    static bool IsUnder(Transform transform, Transform root)
    {
        // Walks up the parent chain, starting from the transform itself, until past the top.
        for (; transform != null; transform = transform.parent)
        {
            if (transform == root)
            {
                return true;
            }
        }
        return false;
    }

    static string Describe(GameObject gameObject)
    {
        Transform transform = gameObject.transform;
        StringBuilder line = new StringBuilder(gameObject.name);
        // For an object at (0, 0.4, 1.5) with world scale (3, 0.8, 2) and an opaque grey material,
        // the line reads "NAME at 0, 0.4, 1.5 size 3 x 0.8 x 2 colour (0.5, 0.5, 0.5)".
        line.Append(" at ").Append(F(transform.position, ", "));
        line.Append(" size ").Append(F(transform.lossyScale, " x "));
        Camera camera = gameObject.GetComponent<Camera>();
        if (camera != null && camera.enabled)
        {
            line.Append(" camera looking ").Append(F(transform.forward, ", "));
        }
        Renderer renderer = gameObject.GetComponent<Renderer>();
        if (renderer != null && renderer.enabled && renderer.sharedMaterial != null)
        {
            line.Append(" colour ").Append(ColourText(renderer.sharedMaterial.color));
        }
        Light light = gameObject.GetComponent<Light>();
        if (light != null && light.enabled)
        {
            line.Append(" light ").Append(F(light.intensity)).Append(' ').Append(ColourText(light.color));
        }
        TextMesh textMesh = gameObject.GetComponent<TextMesh>();
        if (textMesh != null)
        {
            line.Append(" text \"").Append(textMesh.text).Append('"');
        }
        Text text = gameObject.GetComponent<Text>();
        if (text != null && text.enabled)
        {
            line.Append(" text \"").Append(text.text).Append('"');
        }
        Volume volume = gameObject.GetComponent<Volume>();
        if (volume != null)
        {
            // Active voxels over all cells of the grid, XSize * YSize * ZSize.
            line.Append(" voxels ").Append(ActiveVoxels(volume)).Append('/').Append(volume.XSize * volume.YSize * volume.ZSize);
        }
        return line.ToString();
    }

    static int ActiveVoxels(Volume volume)
    {
        int count = 0;
        // Counts cells holding a voxel marked Active; an empty cell (null) counts as inactive.
        for (int x = 0; x < volume.XSize; x++)
        {
            for (int y = 0; y < volume.YSize; y++)
            {
                for (int z = 0; z < volume.ZSize; z++)
                {
                    Voxel? voxel = volume.GetVoxelAtArrayPosition(x, y, z);
                    if (voxel.HasValue && voxel.Value.Active)
                    {
                        count++;
                    }
                }
            }
        }
        return count;
    }

    static string F(float value)
    {
        // At most two decimals with trailing zeros dropped: 1.234 gives "1.23" and 2.5 gives
        // "2.5"; a tiny negative such as -0.001 rounds to "-0" and is shown as "0".
        string text = value.ToString("0.##", CultureInfo.InvariantCulture);
        return text == "-0" ? "0" : text;
    }

    static string F(Vector3 v, string separator)
    {
        return F(v.x) + separator + F(v.y) + separator + F(v.z);
    }

    static string ColourText(Color color)
    {
        // Alpha is shown only when below 1: opaque red gives (1, 0, 0), half-transparent red gives
        // (1, 0, 0, 0.5).
        return "(" + F(color.r) + ", " + F(color.g) + ", " + F(color.b) + (color.a < 1f ? ", " + F(color.a) : "") + ")";
    }

    /// <summary>The texts now on screen: HUD level name, active game tags, keypad screen digits.</summary>
    public static string ScreenTexts()
    {
        // Always one line that starts with "screen:" and ends with a newline, even when nothing is
        // found.
        StringBuilder line = new StringBuilder("screen:");
        LevelChanger levelChanger = UnityEngine.Object.FindObjectOfType<LevelChanger>();
        // The HUD level name counts only while its Text is active and enabled.
        if (levelChanger != null && levelChanger.HUDLevelName != null && levelChanger.HUDLevelName.isActiveAndEnabled)
        {
            line.Append(" level \"").Append(levelChanger.HUDLevelName.text).Append('"');
        }
        foreach (GameTag tag in All<GameTag>())
        {
            // Every tag with a Text is listed, whatever that text holds.
            if (tag.Text != null)
            {
                line.Append(" | tag \"").Append(tag.Text.text).Append('"');
            }
        }
        foreach (Keypad keypad in All<Keypad>())
        {
            if (keypad.Screen != null)
            {
                // The digits are the texts of all TextMesh objects under the keypad screen, joined
                // by spaces in child order.
                string digits = string.Join(" ", keypad.Screen.GetComponentsInChildren<TextMesh>().Select(t => t.text));
                line.Append(" | keypad ").Append(digits);
            }
        }
        return line.AppendLine().ToString();
    }
}
