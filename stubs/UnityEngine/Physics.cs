// Stand-in for Unity's UnityEngine.Physics, RaycastHit and QueryTriggerInteraction: ray casts against the scene's
// colliders and a plain fixed-step integration of rigidbodies that reports starting overlaps to scripts.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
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
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new PairComparer());

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                {
                    continue;
                }
                RaycastHit hit;
                if (c.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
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
            var mins = new List<Vector3>();
            var maxs = new List<Vector3>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                Vector3 min, max;
                if (c.enabled && c.GetWorldBounds(out min, out max))
                {
                    colliders.Add(c);
                    mins.Add(min);
                    maxs.Add(max);
                }
            }

            var now = new HashSet<(Collider, Collider)>(new PairComparer());
            var started = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Vector3 aMin = mins[i], aMax = maxs[i], bMin = mins[j], bMax = maxs[j];
                    bool overlap = aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y
                        && aMin.z <= bMax.z && bMin.z <= aMax.z;
                    if (!overlap)
                    {
                        continue;
                    }
                    var pair = (colliders[i], colliders[j]);
                    now.Add(pair);
                    if (!touching.Contains(pair))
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
                Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                if ((ra == null && rb == null) || (ra != null && (object)ra == rb))
                {
                    continue;
                }
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                    if (a != null && b != null)
                    {
                        b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    a.gameObject.SendMessage("OnCollisionEnter", new Collision(a, b), SendMessageOptions.DontRequireReceiver);
                    if (a != null && b != null)
                    {
                        b.gameObject.SendMessage("OnCollisionEnter", new Collision(b, a), SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        // Forgets remembered overlaps (for hosts/tests that start over).
        public static void ClearContacts()
        {
            touching.Clear();
        }

        private class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y)
            {
                return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2))
                    || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            }

            public int GetHashCode((Collider, Collider) p)
            {
                return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
            }
        }
    }
}
