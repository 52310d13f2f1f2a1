// Stand-in for Unity Standard Assets' CrossPlatformInputManager: virtual axes set by scripts, else the engine's input axes.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput;

public static class CrossPlatformInputManager
{
    private static readonly Dictionary<string, float> virtualAxes = new Dictionary<string, float>();

    public static void SetAxis(string name, float value)
    {
        virtualAxes[name] = value;
    }

    // A name set by SetAxis to a non-zero value reads that value; at rest it reads UnityEngine.Input's axis.
    public static float GetAxis(string name)
    {
        float value;
        if (virtualAxes.TryGetValue(name, out value) && value != 0f)
        {
            return value;
        }
        return UnityEngine.Input.GetAxis(name);
    }

    public static void ResetAll()
    {
        virtualAxes.Clear();
    }
}
