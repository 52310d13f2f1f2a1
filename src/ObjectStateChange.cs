/*
 * Base for one change in a state: Activate marks it running and then calls the subclass hook,
 * which can clear IsRunning at once for changes that finish immediately.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectStateChange
{
  public string Id = string.Empty;
  public bool IsRunning { get; protected set; }

  public void Activate(bool isInstant)
  {
    IsRunning = true;
    ActivateMethod(isInstant);
  }

  public void Update(float timeRunning)
  {
    UpdateMethod(timeRunning);
  }

  public void FixedUpdate(float timeRunning)
  {
    FixedUpdateMethod(timeRunning);
  }

  public virtual void ActivateMethod(bool isInstant) { }
  public virtual void UpdateMethod(float timeRunning) { }
  public virtual void FixedUpdateMethod(float timeRunning) { }
}
