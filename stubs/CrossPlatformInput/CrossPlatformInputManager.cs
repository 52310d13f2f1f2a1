// Stand-in for Unity Standard Assets' CrossPlatformInputManager: virtual axes set by scripts, else the engine's input axes.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> virtualAxes = new Dictionary<string, float>();

        public static void SetAxis(string name, float value)
        {
            virtualAxes[name] = value;
        }

        /// Once SetAxis has set a name, its value; else UnityEngine.Input's axis of that name.
        public static float GetAxis(string name)
        {
            float value;
            if (virtualAxes.TryGetValue(name, out value))
            {
                return value;
            }

            return UnityEngine.Input.GetAxis(name);
        }

        /// Forgets every virtual axis (for tests).
        public static void ResetAll()
        {
            virtualAxes.Clear();
        }
    }
}
