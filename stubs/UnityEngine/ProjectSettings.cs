// Not Unity code: reads the plain ProjectSettings files (InputManager.json, TagManager.json) that sit in a
// ProjectSettings folder next to this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class InputAxis
    {
        public string name { get; set; } = "";
        public string type { get; set; } = "KeyOrMouseButton";
        public string negativeButton { get; set; } = "";
        public string positiveButton { get; set; } = "";
        public int axis { get; set; }
        public float sensitivity { get; set; } = 1f;
    }

    public static class ProjectSettings
    {
        private static Dictionary<string, InputAxis> axes;
        private static string[] layers;

        public static string Folder => Path.Combine(AppContext.BaseDirectory, "ProjectSettings");

        public static Dictionary<string, InputAxis> Axes
        {
            get
            {
                if (axes == null)
                {
                    var d = new Dictionary<string, InputAxis>();
                    using (JsonDocument doc = Read("InputManager.json"))
                    {
                        foreach (JsonElement e in doc.RootElement.GetProperty("axes").EnumerateArray())
                        {
                            InputAxis a = e.Deserialize<InputAxis>();
                            d[a.name] = a;
                        }
                    }
                    axes = d;
                }
                return axes;
            }
        }

        public static string[] Layers
        {
            get
            {
                if (layers == null)
                {
                    var list = new List<string>();
                    using (JsonDocument doc = Read("TagManager.json"))
                    {
                        foreach (JsonElement e in doc.RootElement.GetProperty("layers").EnumerateArray())
                        {
                            list.Add(e.GetString() ?? "");
                        }
                    }
                    layers = list.ToArray();
                }
                return layers;
            }
        }

        private static JsonDocument Read(string file) => JsonDocument.Parse(File.ReadAllText(Path.Combine(Folder, file)));
    }
}
