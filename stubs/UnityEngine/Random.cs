// Stand-in for Unity's UnityEngine.Random: Range(int, int) excludes max, Range(float, float) includes it.
namespace UnityEngine;

public static class Random
{
    private static readonly System.Random rng = new System.Random();

    public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);

    public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

    public static float Range(float min, float max) => min + (max - min) * value;
}
