// Not Unity code: reads the plain ProjectSettings files (InputManager.json, TagManager.json) that sit in a
// ProjectSettings folder next to this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

public class InputAxis
{
    public string name { get; set; } = "";
    public string type { get; set; } = "KeyOrMouseButton";
    public string negativeButton { get; set; } = "";
    public string positiveButton { get; set; } = "";
    public int axis { get; set; }
    public float sensitivity { get; set; } = 1f;
}

public class ProjectSettings
{
    private static Dictionary<string, InputAxis> axes;
    private static string[] layers;

    public InputAxis[] Axes { get; set; }
    public string[] Layers { get; set; }

    public static Dictionary<string, InputAxis> AxesByName
    {
        get
        {
            if (axes == null)
            {
                axes = new Dictionary<string, InputAxis>();
                foreach (InputAxis a in Read("InputManager.json").Axes)
                {
                    axes[a.name] = a;
                }
            }
            return axes;
        }
    }

    public static string[] LayerNames
    {
        get { return layers ?? (layers = Read("TagManager.json").Layers); }
    }

    private static ProjectSettings Read(string file)
    {
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", file));
        return JsonSerializer.Deserialize<ProjectSettings>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
    }
}
