// Stand-in for Unity's UnityEngine.Time: frame clock advanced by EngineHost.Step.
namespace UnityEngine;

public static class Time
{
    internal static double timeAsDouble;

    public static float time { get { return (float)timeAsDouble; } }
    public static float deltaTime { get; internal set; }
    public static float fixedDeltaTime { get; set; } = 0.02f;

    internal static void Reset()
    {
        timeAsDouble = 0;
        deltaTime = 0f;
        fixedDeltaTime = 0.02f;
    }
}
