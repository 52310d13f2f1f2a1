// Stand-in for Unity's UnityEngine.Collider and BoxCollider: an oriented box (transform position, rotation and
// lossyScale with center and size) that rays hit and whose world bounds the physics step compares.
using System;

namespace UnityEngine;

public class Collider : Component
{
    [field: SerializeField] public bool enabled { get; set; } = true;
    [field: SerializeField] public bool isTrigger { get; set; }

    public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

    public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default(RaycastHit);
        return enabled && RaycastShape(ray, ref hitInfo, maxDistance);
    }

    /// <summary>
    /// A collider that does not override this is never hit by a ray in this stub, while in Unity
    /// every collider shape can be hit.
    /// </summary>
    internal virtual bool RaycastShape(Ray ray, ref RaycastHit hitInfo, float maxDistance)
    {
        return false;
    }

    internal virtual bool GetWorldBounds(out Vector3 min, out Vector3 max)
    {
        min = max = Vector3.zero;
        return false;
    }
}

public class BoxCollider : Collider
{
    [field: SerializeField] public Vector3 center { get; set; } = Vector3.zero;
    [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

    // Slab test in the box's local space; a ray that starts inside the box does not hit it (as Unity).
    internal override bool RaycastShape(Ray ray, ref RaycastHit hitInfo, float maxDistance)
    {
        Vector3 s = transform.lossyScale;
        if (s.x == 0f || s.y == 0f || s.z == 0f)
        {
            return false;
        }
        Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
        Vector3 d = Quaternion.Inverse(transform.rotation) * ray.direction;
        float[] lo = { o.x, o.y, o.z };
        float[] ld = { d.x / s.x, d.y / s.y, d.z / s.z };
        float[] half = { Math.Abs(size.x) / 2f, Math.Abs(size.y) / 2f, Math.Abs(size.z) / 2f };
        float tEnter = float.NegativeInfinity;
        float tExit = float.PositiveInfinity;
        for (int i = 0; i < 3; i++)
        {
            if (ld[i] == 0f)
            {
                if (lo[i] < -half[i] || lo[i] > half[i])
                {
                    return false;
                }
                continue;
            }
            float t1 = (-half[i] - lo[i]) / ld[i];
            float t2 = (half[i] - lo[i]) / ld[i];
            tEnter = Math.Max(tEnter, Math.Min(t1, t2));
            tExit = Math.Min(tExit, Math.Max(t1, t2));
        }
        if (float.IsNegativeInfinity(tEnter) || tEnter > tExit || tEnter < 0f || tEnter > maxDistance)
        {
            return false;
        }
        // Only collider, distance and point are filled in, while Unity's hit also reports the
        // surface normal.
        hitInfo.collider = this;
        hitInfo.distance = tEnter;
        hitInfo.point = ray.origin + ray.direction * tEnter;
        return true;
    }

    internal override bool GetWorldBounds(out Vector3 min, out Vector3 max)
    {
        Vector3 s = transform.lossyScale;
        Quaternion r = transform.rotation;
        Vector3 c = transform.position + r * Vector3.Scale(center, s);
        Vector3 ax = r * new Vector3(size.x * s.x / 2f, 0f, 0f);
        Vector3 ay = r * new Vector3(0f, size.y * s.y / 2f, 0f);
        Vector3 az = r * new Vector3(0f, 0f, size.z * s.z / 2f);
        Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
            Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
            Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
        min = c - e;
        max = c + e;
        return true;
    }
}
