// Stand-in for Unity's UnityEngine.Rigidbody and ForceMode: velocity, gravity and queued forces integrated by
// Physics.Simulate each fixed step (no collision response; torque treats the inertia as the mass).
using System;

namespace UnityEngine;

/// <summary>
/// ForceMode has only Force and VelocityChange in this stub; Unity's ForceMode also has Impulse and
/// Acceleration.
/// </summary>
public enum ForceMode
{
    Force = 0,
    VelocityChange = 2
}

public class Rigidbody : Component
{
    // Unity's defaults for angularDrag and maxAngularVelocity.
    private const float AngularDrag = 0.05f;
    private const float MaxAngularVelocity = 7f;

    [field: NonSerialized] public Vector3 velocity { get; set; }
    [field: NonSerialized] public Vector3 angularVelocity { get; set; }
    [field: SerializeField] public float mass { get; set; } = 1f;
    [field: SerializeField] public bool isKinematic { get; set; }
    [field: SerializeField] public bool useGravity { get; set; } = true;

    [NonSerialized] private Vector3 pendingAcceleration;
    [NonSerialized] private Vector3 pendingAngularAcceleration;

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
    {
        if (!isKinematic)
        {
            velocity = Apply(velocity, force, mode, ref pendingAcceleration);
        }
    }

    public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
    {
        AddForce(transform.rotation * force, mode);
    }

    public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
    {
        if (!isKinematic)
        {
            angularVelocity = ClampSpin(Apply(angularVelocity, torque, mode, ref pendingAngularAcceleration));
        }
    }

    private Vector3 Apply(Vector3 rate, Vector3 amount, ForceMode mode, ref Vector3 pending)
    {
        float m = mass > 0f ? mass : 1f;
        switch (mode)
        {
            case ForceMode.Force:
                pending += amount / m;
                break;
            case ForceMode.VelocityChange:
                return rate + amount;
        }
        return rate;
    }

    private static Vector3 ClampSpin(Vector3 w)
    {
        float mag = w.magnitude;
        return mag > MaxAngularVelocity ? w * (MaxAngularVelocity / mag) : w;
    }

    internal void Integrate(float step)
    {
        Vector3 a = pendingAcceleration;
        Vector3 aa = pendingAngularAcceleration;
        pendingAcceleration = pendingAngularAcceleration = Vector3.zero;
        if (isKinematic)
        {
            return;
        }
        velocity += (useGravity ? a + Physics.gravity : a) * step;
        angularVelocity = ClampSpin((angularVelocity + aa * step) * Math.Max(0f, 1f - AngularDrag * step));
        transform.position += velocity * step;
        float spin = angularVelocity.magnitude;
        if (spin > 0f)
        {
            transform.rotation = Quaternion.AngleAxis(spin * step * Mathf.Rad2Deg, angularVelocity / spin) * transform.rotation;
        }
    }
}
