/*
 * Shows a message on a game object once, through the GameTags singleton, and finishes immediately.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectStateHUDMessage : ObjectStateChange
{
  public GameObject GameObject;
  public Vector3 DisplayOffset;
  [Multiline]
  public string Message;

  public override void ActivateMethod(bool isInstant)
  {
    if (GameTags.singleton != null && GameObject != null)
    {
      GameTags.singleton.ShowGameTag(GameObject, Message, DisplayOffset);
    }

    IsRunning = false;
  }
}
