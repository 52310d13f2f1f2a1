// Stand-in for Unity's UnityEngine.Physics, RaycastHit and QueryTriggerInteraction: ray casts against the scene's
// colliders and a plain fixed-step integration of rigidbodies that reports starting overlaps to scripts.
using System.Collections.Generic;

namespace UnityEngine;

public enum QueryTriggerInteraction
{
    UseGlobal = 0,
    Ignore = 1,
    Collide = 2
}

public struct RaycastHit
{
    public Collider collider { get; set; }
    public Vector3 point { get; set; }
    public float distance { get; set; }
    public Transform transform { get { return collider != null ? collider.transform : null; } }
}

public static class Physics
{
    public const int DefaultRaycastLayers = ~(1 << 2);

    public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

    private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    public static bool Raycast(Ray ray, out RaycastHit hitInfo)
    {
        return Raycast(ray, out hitInfo, float.PositiveInfinity);
    }

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers,
        QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
    {
        hitInfo = default(RaycastHit);
        bool found = false;
        foreach (Collider c in Object.FindObjectsOfType<Collider>())
        {
            if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore))
            {
                continue;
            }
            if (c.Raycast(ray, out RaycastHit hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
            {
                hitInfo = hit;
                found = true;
            }
        }
        return found;
    }

    // One fixed step: integrate the rigidbodies, then report collider pairs that started to overlap.
    public static void Simulate(float step)
    {
        foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
        {
            body.Integrate(step);
        }
        var colliders = new List<Collider>();
        var bounds = new List<(Vector3 min, Vector3 max)>();
        foreach (Collider c in Object.FindObjectsOfType<Collider>())
        {
            if (c.enabled && c.GetWorldBounds(out Vector3 min, out Vector3 max))
            {
                colliders.Add(c);
                bounds.Add((min, max));
            }
        }
        var now = new HashSet<(Collider, Collider)>();
        var started = new List<(Collider, Collider)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                var (aMin, aMax) = bounds[i];
                var (bMin, bMax) = bounds[j];
                // Overlap is tested only on the colliders' world bounding boxes, so shapes whose
                // boxes touch count as touching here, unlike Unity, which tests the actual shapes.
                if (aMin.x > bMax.x || bMin.x > aMax.x || aMin.y > bMax.y || bMin.y > aMax.y || aMin.z > bMax.z || bMin.z > aMax.z)
                {
                    continue;
                }
                var pair = (colliders[i], colliders[j]);
                now.Add(pair);
                if (!touching.Contains(pair) && !touching.Contains((colliders[j], colliders[i])))
                {
                    started.Add(pair);
                }
            }
        }
        touching = now;
        foreach (var (a, b) in started)
        {
            if (a == null || b == null)
            {
                continue;
            }
            Rigidbody ra = a.attachedRigidbody;
            Rigidbody rb = b.attachedRigidbody;
            if ((ra == null && rb == null) || (ra != null && (object)ra == rb))
            {
                continue;
            }
            bool trigger = a.isTrigger || b.isTrigger;
            // Only the Enter messages are sent here, while Unity also sends the Stay and Exit
            // messages, which this stub never raises.
            string message = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
            a.gameObject.SendMessage(message, trigger ? (object)b : new Collision(b), SendMessageOptions.DontRequireReceiver);
            if (a != null && b != null)
            {
                b.gameObject.SendMessage(message, trigger ? (object)a : new Collision(a), SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public static void ClearContacts()
    {
        touching.Clear();
    }
}
