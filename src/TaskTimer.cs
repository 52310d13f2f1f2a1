/*
 * Counts Delay seconds in LateUpdate after StartTimer, then runs Trigger once and stops waiting.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs Trigger after waiting Delay seconds, or at once when asked.
/// </summary>
public class TaskTimer : MonoBehaviour
{
    public float Delay = 1f;
    public UnityEvent Trigger = new UnityEvent();

    public bool IsWaiting { get; private set; }

    private float elapsed;
    private bool startedThisFrame;

    public void StartTimer()
    {
        elapsed = 0;
        // No time is added on the starting frame; a second StartTimer restarts the count from
        // zero.
        startedThisFrame = true;
        IsWaiting = true;
    }

    public void RunTrigger()
    {
        IsWaiting = false;
        Trigger.Invoke();
    }

    void LateUpdate()
    {
        if (!IsWaiting)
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
        // A Delay of zero or less fires on the first LateUpdate after the start.
        if (elapsed >= Delay)
        {
            RunTrigger();
        }
    }
}
