/*
 * Fades a light from its intensity at activation to Intensity over Duration seconds, shaped by
 * Curve; e.g. with a Duration of 0.2, the curve is evaluated at 0.5 after 0.1 s.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectStateLight : ObjectStateChange
{
  public Light Light;

  public float Intensity = 1.0f;

  public float Duration = 0.2f;
  public AnimationCurve Curve = new AnimationCurve();

  private float previousIntensity = 1.0f;

  public override void ActivateMethod(bool isInstant)
  {
    previousIntensity = Light.intensity;
  }

  public override void UpdateMethod(float timeRunning)
  {
    Light.intensity = Mathf.LerpUnclamped(previousIntensity, Intensity, Curve.Evaluate(timeRunning / Duration));
    IsRunning = (timeRunning < Duration);
  }
}
