using System;
using UnityEngine;

[Serializable]
public class ObjectStateParticles : ObjectStateChange
{
  public PrefabParticleEmitter Emitter;

  public bool IsOn;
  public int numberToEmit;

  /// <summary>
  /// With a count and IsOn, emit that many over time. With a count and IsOn off, burst them at
  /// once. Without a count, just start or stop.
  /// </summary>
  public override void ActivateMethod(bool isInstant)
  {
    // Handle burst emission
    if (numberToEmit != 0)
    {
      if (IsOn)
      {
        Emitter.StartEmitting(numberToEmit);
      }
      else
      {
        Emitter.EmitParticles(numberToEmit);
      }
    }
    // Handle normal emitter start/stop
    else if (IsOn)
    {
      Emitter.StartEmitting(0);
    }
    else
    {
      Emitter.StopEmitting(false);

      // Clear emitted objects if this is set instantly
      if (isInstant)
      {
        Emitter.DestroyAllParticles();
      }
    }

    IsRunning = false;
  }
}
