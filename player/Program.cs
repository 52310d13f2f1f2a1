// player/ does the engine's part: builds the scenes that the game's scene files would hold and runs
// them on typed commands, one a line from standard input. First argument: the persistentDataPath folder.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length > 0)
        {
            System.IO.Directory.CreateDirectory(args[0]);
            Application.persistentDataPath = args[0];
        }
        Debug.Logged += Print;

        CommandRunner runner = new CommandRunner();
        runner.Start();
        Console.Write(CommandRunner.ScreenTexts());

        string line;
        while (!runner.Finished && (line = Console.ReadLine()) != null)
        {
            Console.Write(runner.Run(line));
        }
        // Unity destroys the loaded scene's objects when the game quits, so their OnDestroy runs.
        EngineHost.Reset();
        return 0;
    }

    static void Print(LogType type, string message)
    {
        string mark = type == LogType.Warning ? "WARNING: " : (type == LogType.Log ? "" : "ERROR: ");
        Console.WriteLine(mark + message);
    }
}
