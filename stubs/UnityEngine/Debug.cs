// Stand-in for Unity's UnityEngine.Debug: log calls go to the Logged event, or to the console when nobody listens.
using System;

namespace UnityEngine;

public enum LogType
{
    Error,
    Assert,
    Warning,
    Log,
    Exception
}

public static class Debug
{
    public static event Action<LogType, string> Logged;

    private static void Write(LogType type, object message)
    {
        string text = message == null ? "Null" : message.ToString();
        if (Logged != null)
        {
            Logged(type, text);
        }
        else
        {
            Console.WriteLine((type == LogType.Log ? "" : type == LogType.Warning ? "WARNING: " : "ERROR: ") + text);
        }
    }

    public static void Log(object message)
    {
        Write(LogType.Log, message);
    }

    public static void LogWarning(object message)
    {
        Write(LogType.Warning, message);
    }

    public static void LogError(object message)
    {
        Write(LogType.Error, message);
    }
}
