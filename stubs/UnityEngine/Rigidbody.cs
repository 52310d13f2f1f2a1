// Stand-in for Unity's UnityEngine.Rigidbody and ForceMode: velocity, gravity and queued forces integrated by
// Physics.Simulate each fixed step (no collision response; torque treats the inertia as the mass).
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        [field: NonSerialized] public Vector3 velocity { get; set; }
        [field: NonSerialized] public Vector3 angularVelocity { get; set; }
        [field: SerializeField] public float mass { get; set; } = 1f;
        [field: SerializeField] public float drag { get; set; }
        [field: SerializeField] public float angularDrag { get; set; } = 0.05f;
        [field: SerializeField] public float maxAngularVelocity { get; set; } = 7f;
        [field: SerializeField] public bool isKinematic { get; set; }
        [field: SerializeField] public bool useGravity { get; set; } = true;

        [NonSerialized] private Vector3 pendingAcceleration;
        [NonSerialized] private Vector3 pendingAngularAcceleration;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            Vector3 v = velocity, a = pendingAcceleration;
            Apply(force, mode, ref v, ref a);
            velocity = v;
            pendingAcceleration = a;
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            Vector3 w = angularVelocity, a = pendingAngularAcceleration;
            Apply(torque, mode, ref w, ref a);
            angularVelocity = ClampSpin(w);
            pendingAngularAcceleration = a;
        }

        private void Apply(Vector3 amount, ForceMode mode, ref Vector3 rate, ref Vector3 pending)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: pending += amount / m; break;
                case ForceMode.Acceleration: pending += amount; break;
                case ForceMode.Impulse: rate += amount / m; break;
                case ForceMode.VelocityChange: rate += amount; break;
            }
        }

        private Vector3 ClampSpin(Vector3 w)
        {
            float mag = w.magnitude;
            return mag > maxAngularVelocity && mag > 0f ? w * (maxAngularVelocity / mag) : w;
        }

        internal void Integrate(float step)
        {
            Vector3 a = pendingAcceleration, aa = pendingAngularAcceleration;
            pendingAcceleration = pendingAngularAcceleration = Vector3.zero;
            if (isKinematic)
            {
                return;
            }
            Vector3 v = velocity + a * step;
            if (useGravity)
            {
                v += Physics.gravity * step;
            }
            velocity = v * Math.Max(0f, 1f - drag * step);
            angularVelocity = ClampSpin((angularVelocity + aa * step) * Math.Max(0f, 1f - angularDrag * step));
            Transform t = transform;
            t.position += velocity * step;
            float spin = angularVelocity.magnitude;
            if (spin > 0f)
            {
                t.rotation = Quaternion.AngleAxis(spin * step * (180f / MathF.PI), angularVelocity / spin) * t.rotation;
            }
        }
    }
}
