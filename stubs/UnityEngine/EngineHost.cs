// Stand-in for Unity's player loop and scene loading: the (non-Unity) API a host or a test uses to run the scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class EngineHost
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static int deferDepth;
    internal static int? pendingScene;
    private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
    private static readonly List<(Object target, double at)> pendingDestroys = new List<(Object, double)>();
    private static double fixedAccumulator;

    public static bool QuitRequested { get; set; }

    public static void RegisterScene(int buildIndex, Action build)
    {
        scenes[buildIndex] = build;
    }

    internal static void QueueDestroy(Object target, double at)
    {
        pendingDestroys.Add((target, at));
    }

    public static void LoadScene(int buildIndex)
    {
        Action build;
        if (!scenes.TryGetValue(buildIndex, out build))
        {
            throw new ArgumentException("Scene with build index " + buildIndex + " is not registered.");
        }
        Application.isPlaying = true;
        pendingScene = null;
        DestroyRoots(false);
        deferDepth++;
        try
        {
            build();
        }
        finally
        {
            deferDepth--;
        }
        foreach (GameObject go in objects.ToArray())
        {
            if (go.transform.parent == null)
            {
                go.RefreshTree();
            }
        }
    }

    private static MonoBehaviour[] Behaviours()
    {
        return objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray();
    }

    private static void Broadcast(string message)
    {
        foreach (MonoBehaviour mb in Behaviours().Where(mb => mb.IsLive).ToArray())
        {
            mb.Tick(message);
        }
    }

    public static void Step(float deltaTime)
    {
        Application.isPlaying = true;
        Time.timeAsDouble += deltaTime;
        fixedAccumulator += deltaTime;
        // The number of fixed steps in one Step has no cap, while Unity bounds the catch-up
        // through Time.maximumDeltaTime.
        while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
        {
            fixedAccumulator -= Time.fixedDeltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            Broadcast("FixedUpdate");
            Physics.Simulate(Time.fixedDeltaTime);
        }
        Time.deltaTime = deltaTime;
        Broadcast("Update");
        foreach (MonoBehaviour mb in Behaviours())
        {
            mb.RunCoroutines();
        }
        Broadcast("LateUpdate");
        Input.EndFrame();
        foreach ((Object target, double at) in pendingDestroys.ToArray())
        {
            if (at <= Time.timeAsDouble + 1e-5)
            {
                pendingDestroys.Remove((target, at));
                Object.DestroyImmediate(target);
            }
        }
        if (pendingScene.HasValue)
        {
            LoadScene(pendingScene.Value);
        }
    }

    // Destroys every root object with its children; a scene load keeps those marked DontDestroyOnLoad.
    private static void DestroyRoots(bool includeDontDestroyOnLoad)
    {
        foreach (GameObject go in objects.ToArray())
        {
            if (go.transform.parent == null && (includeDontDestroyOnLoad || !go.dontDestroyOnLoad))
            {
                go.DestroyNow();
            }
        }
    }

    public static void Reset()
    {
        DestroyRoots(true);
        objects.Clear();
        scenes.Clear();
        pendingDestroys.Clear();
        pendingScene = null;
        deferDepth = 0;
        fixedAccumulator = 0;
        QuitRequested = false;
        Application.isPlaying = false;
        Time.Reset();
        Input.ResetAll();
        Physics.ClearContacts();
        UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.ResetAll();
    }
}
