/*
 * Applies rigidbody settings and a one-time velocity change when activated, then finishes
 * immediately.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectStatePhysics : ObjectStateChange
{
  public Rigidbody RigidBody;
  public bool IsKinematic;
  public bool UseGravity;

  public Vector3 Force = Vector3.zero;
  public Vector3 Torque = Vector3.zero;

  public override void ActivateMethod(bool isInstant)
  {
    if (RigidBody)
    {
      RigidBody.isKinematic = IsKinematic;
      RigidBody.useGravity = UseGravity;
      // VelocityChange ignores mass, so Force is applied directly as a change in velocity.
      RigidBody.AddForce(Force, ForceMode.VelocityChange);
      RigidBody.AddTorque(Torque, ForceMode.VelocityChange);
    }

    IsRunning = false;
  }
}
