// Stand-in for Unity's UnityEngine.KeyCode: the keys the scripts use, with Unity's values and key names.
using System.Collections.Generic;

namespace UnityEngine;

public enum KeyCode
{
    None = 0,
    Return = 13,
    Escape = 27,
    Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
    UpArrow = 273,
    DownArrow = 274,
    RightArrow = 275,
    LeftArrow = 276,
    Mouse0 = 323,
    Mouse1 = 324,
    Mouse2 = 325
}

// Maps Unity's key names ("a", "1", "[1]", "escape", "left", "mouse 0", ...) to key codes.
public static class KeyNames
{
    private static Dictionary<string, KeyCode> byName;

    public static bool TryGet(string name, out KeyCode key)
    {
        if (byName == null)
        {
            var d = new Dictionary<string, KeyCode>
            {
                ["return"] = KeyCode.Return,
                ["escape"] = KeyCode.Escape, ["space"] = KeyCode.Space, ["up"] = KeyCode.UpArrow,
                ["down"] = KeyCode.DownArrow, ["right"] = KeyCode.RightArrow, ["left"] = KeyCode.LeftArrow,
                ["mouse 0"] = KeyCode.Mouse0, ["mouse 1"] = KeyCode.Mouse1, ["mouse 2"] = KeyCode.Mouse2
            };
            for (int i = 0; i < 10; i++)
            {
                d[i.ToString()] = KeyCode.Alpha0 + i;
                d["[" + i + "]"] = KeyCode.Keypad0 + i;
            }
            for (char c = 'a'; c <= 'z'; c++)
            {
                d[c.ToString()] = (KeyCode)c;
            }
            byName = d;
        }
        return byName.TryGetValue(name ?? "", out key);
    }
}
