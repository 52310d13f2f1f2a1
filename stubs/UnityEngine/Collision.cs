// Stand-in for Unity's UnityEngine.Collision: what one side of a starting contact learns about the other side.
namespace UnityEngine
{
    public class Collision
    {
        public Collider collider { get; private set; }
        public Rigidbody rigidbody { get; private set; }
        public Vector3 relativeVelocity { get; private set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public Collision()
        {
        }

        internal Collision(Collider self, Collider other)
        {
            collider = other;
            rigidbody = other.attachedRigidbody;
            Rigidbody own = self.attachedRigidbody;
            Vector3 otherVelocity = rigidbody != null ? rigidbody.velocity : Vector3.zero;
            Vector3 ownVelocity = own != null ? own.velocity : Vector3.zero;
            relativeVelocity = ownVelocity - otherVelocity;
        }
    }
}
