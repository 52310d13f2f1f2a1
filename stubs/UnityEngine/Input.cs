// Stand-in for Unity's UnityEngine.Input: the frame's keys, mouse and touches as the host sets them, plus
// buttons and axes by name from ProjectSettings/InputManager.json.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Input
{
    private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
    private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
    private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
    private static Vector3 mouse;
    private static float scroll;
    private static Touch[] frameTouches = new Touch[0];

    public static void SetKey(KeyCode key, bool isDown)
    {
        if (isDown && held.Add(key))
        {
            down.Add(key);
        }
        else if (!isDown && held.Remove(key))
        {
            up.Add(key);
        }
    }

    public static void SetMouseButton(int button, bool isDown) => SetKey(KeyCode.Mouse0 + button, isDown);

    public static void SetMousePosition(Vector3 position) => mouse = position;

    public static void SetScroll(float delta) => scroll = delta;

    // Like Unity's mouse simulation, the mouse follows the first touch while one is down.
    public static void SetTouches(params Touch[] touches)
    {
        frameTouches = touches ?? new Touch[0];
        if (frameTouches.Length > 0)
        {
            mouse = new Vector3(frameTouches[0].position.x, frameTouches[0].position.y, 0f);
        }
    }

    public static void EndFrame()
    {
        down.Clear();
        up.Clear();
        scroll = 0f;
        frameTouches = new Touch[0];
    }

    public static void ResetAll()
    {
        EndFrame();
        held.Clear();
        mouse = Vector3.zero;
    }

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetKeyDown(string name) => down.Contains(Key(name));

    public static bool anyKey => held.Count > 0;

    public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);

    public static Vector3 mousePosition => mouse;

    public static int touchCount => frameTouches.Length;

    public static Touch GetTouch(int index)
    {
        if (index < 0 || index >= frameTouches.Length)
        {
            throw new ArgumentException("Index out of bounds.");
        }
        return frameTouches[index];
    }

    public static bool GetButtonDown(string buttonName) => ButtonKey(buttonName, down);

    /// <summary>
    /// GetAxis here returns the raw value with no smoothing, unlike Unity, which eases a key axis
    /// towards its target using the axis gravity and sensitivity.
    /// </summary>
    public static float GetAxis(string axisName) => GetAxisRaw(axisName);

    public static float GetAxisRaw(string axisName)
    {
        InputAxis a = Axis(axisName, "Axis");
        if (a.type == "MouseMovement")
        {
            // Only the scroll axis reads a value here, so the mouse X and Y movement axes always
            // give 0, unlike Unity, which reports the mouse movement for the frame.
            return a.axis == 2 ? scroll * a.sensitivity : 0f;
        }
        float result = 0f;
        if (Held(a.positiveButton))
        {
            result += 1f;
        }
        if (Held(a.negativeButton))
        {
            result -= 1f;
        }
        return result;
    }

    private static bool Held(string name) => !string.IsNullOrEmpty(name) && held.Contains(Key(name));

    private static bool ButtonKey(string buttonName, HashSet<KeyCode> set)
    {
        InputAxis a = Axis(buttonName, "Button");
        return !string.IsNullOrEmpty(a.positiveButton) && set.Contains(Key(a.positiveButton));
    }

    private static InputAxis Axis(string name, string kind)
    {
        if (name == null || !ProjectSettings.AxesByName.TryGetValue(name, out InputAxis a))
        {
            throw new ArgumentException("Input " + kind + " " + name + " is not setup.");
        }
        return a;
    }

    private static KeyCode Key(string name)
    {
        if (!KeyNames.TryGet(name, out KeyCode key))
        {
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
        return key;
    }
}
