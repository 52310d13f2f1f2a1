// Stand-in for Unity's UnityEngine.AudioSource: tracks play state and play position (at 44100 samples a second of
// game time); no sound is made.
using System;

namespace UnityEngine;

public class AudioSource : Behaviour
{
    private const int SampleRate = 44100;

    [field: SerializeField] public float volume { get; set; } = 1f;
    [field: SerializeField] public bool loop { get; set; }

    [field: NonSerialized] public bool isPlaying { get; private set; }

    [NonSerialized] private int startSamples;
    [NonSerialized] private float startTime;

    public int timeSamples
    {
        get { return isPlaying ? startSamples + (int)Math.Max(0.0, (Time.time - startTime) * (double)SampleRate) : startSamples; }
        set
        {
            startSamples = Math.Max(0, value);
            startTime = Time.time;
        }
    }

    public void Play()
    {
        startSamples = 0;
        startTime = Time.time;
        isPlaying = true;
    }

    public void Stop()
    {
        isPlaying = false;
        startSamples = 0;
    }
}
