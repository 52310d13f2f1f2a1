// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe: keyed curves evaluated by cubic Hermite, holding the
// first/last value outside the keys (an empty curve reads 0).
using System;
using System.Collections.Generic;

namespace UnityEngine;

[Serializable]
public struct Keyframe
{
    /// <summary>
    /// Only time, value and the two tangents are kept here, while Unity's Keyframe also carries
    /// inWeight, outWeight and weightedMode, so weighted tangents cannot be expressed.
    /// </summary>
    public float time;
    public float value;
    public float inTangent;
    public float outTangent;

    public Keyframe(float time, float value, float inTangent, float outTangent)
    {
        this.time = time;
        this.value = value;
        this.inTangent = inTangent;
        this.outTangent = outTangent;
    }
}

[Serializable]
public class AnimationCurve
{
    [SerializeField]
    private List<Keyframe> m_Keys = new List<Keyframe>();

    public AnimationCurve()
    {
    }

    public AnimationCurve(params Keyframe[] keys)
    {
        m_Keys = new List<Keyframe>(keys);
        m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
    }

    public int length => m_Keys.Count;

    public float Evaluate(float time)
    {
        int n = m_Keys.Count;
        if (n == 0)
        {
            return 0f;
        }
        if (time <= m_Keys[0].time)
        {
            return m_Keys[0].value;
        }
        if (time >= m_Keys[n - 1].time)
        {
            return m_Keys[n - 1].value;
        }
        int i = 1;
        while (m_Keys[i].time < time)
        {
            i++;
        }
        Keyframe k0 = m_Keys[i - 1];
        Keyframe k1 = m_Keys[i];
        float dt = k1.time - k0.time;
        float t = (time - k0.time) / dt;
        float t2 = t * t;
        float t3 = t2 * t;
        return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * dt * k0.outTangent
            + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * dt * k1.inTangent;
    }

    public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
    {
        float s = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
        return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
    }

    public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
        new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
}
