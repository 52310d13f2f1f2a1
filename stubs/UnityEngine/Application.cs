// Stand-in for Unity's UnityEngine.Application: isPlaying, Quit (tells the host) and persistentDataPath.
using System;
using System.IO;

namespace UnityEngine;

public static class Application
{
    private static string dataPath;

    public static bool isPlaying { get; internal set; }

    public static string persistentDataPath
    {
        get
        {
            if (dataPath == null)
            {
                string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                dataPath = Path.Combine(home, ".config", "unity3d", "game");
            }
            Directory.CreateDirectory(dataPath);
            return dataPath;
        }
        // This setter exists only here, since Unity's persistentDataPath is read-only.
        set
        {
            dataPath = value;
        }
    }

    public static void Quit()
    {
        EngineHost.QuitRequested = true;
    }
}
