using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class TweenerProgressEvent : UnityEvent<float> { }

[Serializable]
public class TweenerEvents
{
    public UnityEvent OnStart = new UnityEvent();
    public UnityEvent OnStartReverse = new UnityEvent();
    public TweenerProgressEvent OnProgressUpdate = new TweenerProgressEvent();
    public UnityEvent OnEnd = new UnityEvent();
}

/// <summary>
/// Runs a progress from 0 to 1 over Duration along Curve. A reverse runs the curve backward, reported
/// from 0 at the reverse's start, so listeners lerp from the pose they are in back to the one they
/// came from.
/// </summary>
public class Tweener : MonoBehaviour
{
    public float Duration = 1f;
    public AnimationCurve Curve = new AnimationCurve();
    public TweenerEvents Events = new TweenerEvents();

    private bool isPlaying;
    private bool isReverse;
    private float elapsed;
    private bool startedThisFrame;

    public void Play()
    {
        StartTween(false);
        Events.OnStart.Invoke();
    }

    public void PlayReverse()
    {
        StartTween(true);
        Events.OnStartReverse.Invoke();
    }

    private void StartTween(bool reverse)
    {
        isReverse = reverse;
        elapsed = 0;
        startedThisFrame = true;
        isPlaying = true;
    }

    void LateUpdate()
    {
        if (!isPlaying)
        {
            return;
        }
        if (startedThisFrame)
        {
            startedThisFrame = false;
        }
        else
        {
            elapsed += Time.deltaTime;
        }
        float t = Duration > 0 ? Mathf.Clamp01(elapsed / Duration) : 1f;
        bool isFinished = t >= 1;
        if (isFinished)
        {
            isPlaying = false;
        }
        Events.OnProgressUpdate.Invoke(isReverse ? 1f - Evaluate(Curve, 1f - t) : Evaluate(Curve, t));
        if (isFinished && !isReverse)
        {
            Events.OnEnd.Invoke();
        }
    }

    /// <summary>
    /// A missing or empty curve is linear.
    /// </summary>
    public static float Evaluate(AnimationCurve curve, float t)
    {
        return curve == null || curve.length == 0 ? t : curve.Evaluate(t);
    }
}
