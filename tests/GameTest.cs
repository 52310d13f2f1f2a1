// The tests' shared start: a fresh engine and save folder, the player's scenes, and its typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for every test and calls Dispose after it, so each test gets its own
/// engine reset, save folder and log list. The assembly attribute above turns off parallel runs
/// because EngineHost, Application.persistentDataPath and Debug.Logged are static and would
/// otherwise be shared between tests.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly CommandRunner Runner = new CommandRunner();
    protected readonly List<string> Logs = new List<string>();
    /// <summary>
    /// A new GUID per instance gives each test its own folder, so one test's save file is never
    /// seen by another.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineHost.Reset();
        Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder;
        // Every logged message is kept and its LogType is ignored; Dispose unhooks the handler so
        // that later tests no longer write into this list.
        Debug.Logged += OnLogged;
    }

    void OnLogged(LogType type, string message)
    {
        Logs.Add(message);
    }

    /// <summary>The main menu, as the player starts.</summary>
    protected void StartMenu()
    {
        Runner.Start();
    }

    /// <summary>The game scene at a saved level (null: no save), as Continue loads it.</summary>
    protected void StartGame(string levelId = null)
    {
        if (levelId != null)
        {
            // The save holds only LevelId, and the id goes into the JSON text unescaped; for
            // example "kitchen" gives {"LevelId":"kitchen"}.
            File.WriteAllText(UserDataManager.GetFileName(), "{\"LevelId\":\"" + levelId + "\"}");
        }
        // The game scene is loaded directly, without passing through the menu, and three frames
        // run so that the test starts from a scene that has already been stepped.
        Scenes.Register();
        EngineHost.LoadScene(Scenes.GameScene);
        Runner.Frames(3);
    }

    /// <summary>
    /// Only the output of the last line is returned, and the earlier outputs are dropped; with no
    /// lines the result is the empty string.
    /// </summary>
    protected string Run(params string[] lines)
    {
        string output = string.Empty;
        foreach (string line in lines)
        {
            output = Runner.Run(line);
        }
        return output;
    }

    protected static GameObject Find(string name)
    {
        return CommandRunner.FindActive(name);
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// This throws NullReferenceException if Find gives null or the object has no StateToggler.
    /// </summary>
    protected static string State(string objectName)
    {
        return Find(objectName).GetComponent<StateToggler>().CurrentState;
    }

    /// <summary>
    /// The handler is unhooked first so that any messages logged during the reset do not reach this
    /// test's list; the folder is then deleted with everything in it.
    /// </summary>
    public void Dispose()
    {
        Debug.Logged -= OnLogged;
        EngineHost.Reset();
        Directory.Delete(folder, true);
    }
}
