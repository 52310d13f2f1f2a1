/*
 * Moves, rotates and scales a transform toward target local values over Duration seconds in
 * FixedUpdate, starting from the values read at activation and shaped by Curve.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectStateTransform : ObjectStateChange
{
  public Transform Transform;

  public Transform TargetTransform = null;
  public Vector3 Position = Vector3.zero;
  public Vector3 Rotation = Vector3.zero;
  public Vector3 Scale = Vector3.zero;

  public float Duration = 0.2f;
  public AnimationCurve Curve = new AnimationCurve();

  private Vector3 previousPosition = Vector3.zero;
  private Vector3 previousRotation = Vector3.zero;
  private Vector3 previousScale = Vector3.zero;

  public void Init()
  {
    // Copies the target's values once at Init, so later movement of TargetTransform is not
    // followed.
    if (TargetTransform != null)
    {
      Position = TargetTransform.localPosition;
      Rotation = TargetTransform.localRotation.eulerAngles;
      Scale = TargetTransform.localScale;
    }
  }

  public override void ActivateMethod(bool isInstant)
  {
    previousPosition = Transform.localPosition;
    previousRotation = Transform.localRotation.eulerAngles;
    previousScale = Transform.localScale;
  }

  public override void FixedUpdateMethod(float timeRunning)
  {
    float value = Curve.Evaluate(timeRunning / Duration);

    // A zero Position or Scale means leave that property alone; rotation has no such check, so a
    // zero Rotation turns the object to identity.
    if (Position != Vector3.zero)
    {
      Transform.localPosition = Vector3.LerpUnclamped(previousPosition, Position, value);
    }

    Transform.localRotation = Quaternion.LerpUnclamped(Quaternion.Euler(previousRotation), Quaternion.Euler(Rotation), value);

    if (Scale != Vector3.zero)
    {
      Transform.localScale = Vector3.LerpUnclamped(previousScale, Scale, value);
    }

    IsRunning = timeRunning < Duration;
  }
}
