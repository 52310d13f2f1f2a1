/*
 * Groups one named set of changes that start together and then play out over time. Init collects
 * the configured changes into one list, Activate resets two clocks and starts each change, and
 * Update and FixedUpdate advance those clocks and hand them to every change. The state stays
 * running until a FixedUpdate pass finds no change still running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ObjectState
{
  public string Id = string.Empty;

  public ObjectStateTransform[] Transforms = new ObjectStateTransform[0];
  public ObjectStateLight[] Lights = new ObjectStateLight[0];
  public ObjectStatePhysics[] Physics = new ObjectStatePhysics[0];
  public ObjectStateParticles[] Particles = new ObjectStateParticles[0];
  public ObjectStateHUDMessage HUDMessage = new ObjectStateHUDMessage();
  public AudioSource Audio = null;
  public bool MuteDefaultAudio = false;
  public UnityEvent CustomFunction = new UnityEvent();

  public bool IsRunning { get; private set; }

  private List<ObjectStateChange> allChanges = new List<ObjectStateChange>();

  private float timeRunning = 0.0f;
  private float fixedTimeRunning = 0.0f;

  public void Init()
  {
    if (HUDMessage.GameObject != null)
    {
      allChanges.Add(HUDMessage);
    }

    for (int i = 0; i < Transforms.Length; i++)
    {
      allChanges.Add(Transforms[i]);

      // Transform needs to cache values
      Transforms[i].Init();
    }

    for (int i = 0; i < Lights.Length; i++)
    {
      allChanges.Add(Lights[i]);
    }

    for (int i = 0; i < Physics.Length; i++)
    {
      allChanges.Add(Physics[i]);
    }

    for (int i = 0; i < Particles.Length; i++)
    {
      allChanges.Add(Particles[i]);
    }
  }

  public void Activate(bool isInstant = false)
  {
    IsRunning = true;

    // Instant activation starts the clocks far past any normal duration, so the first update
    // evaluates each curve at its end; e.g. a Duration of 0.2 gives 360 / 0.2 = 1800.
    timeRunning = (isInstant ? 360.0f : 0.0f);
    fixedTimeRunning = (isInstant ? 360.0f : 0.0f);

    if (allChanges == null)
    {
      Init();
    }

    // With no changes the state ends at once, yet CustomFunction below still fires.
    if (allChanges.Count == 0)
    {
      IsRunning = false;
    }
    else
    {
      for (int i = 0; i < allChanges.Count; i++)
      {
        allChanges[i].Activate(isInstant);
      }
    }

    CustomFunction.Invoke();
  }

  public void Update()
  {
    if (IsRunning)
    {
      timeRunning += Time.deltaTime;

      for (int i = 0; i < allChanges.Count; i++)
      {
        allChanges[i].Update(timeRunning);
      }
    }
  }

  public void FixedUpdate()
  {
    if (IsRunning)
    {
      // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step, so this clock advances
      // by the physics step.
      fixedTimeRunning += Time.deltaTime;

      bool isMoreRunning = false;

      for (int i = 0; i < allChanges.Count; i++)
      {
        allChanges[i].FixedUpdate(fixedTimeRunning);

        if (allChanges[i].IsRunning)
        {
          isMoreRunning = true;
        }
      }

      if (!isMoreRunning)
      {
        IsRunning = false;
      }
    }
  }
}
