// Stand-in for Unity's UnityEngine.Collision: what one side of a starting contact learns about the other side.
namespace UnityEngine;

public class Collision
{
    internal Collision(Collider other)
    {
        collider = other;
    }

    public Collider collider { get; }
    public GameObject gameObject { get { return collider.gameObject; } }
}
