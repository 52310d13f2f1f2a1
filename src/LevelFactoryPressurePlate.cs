/*
 * Fires OnAllCollisionsDone once, when every object in ObjectsNeededToCollide has touched this
 * plate at least once. Repeat collisions and objects not in the list are ignored.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class LevelFactoryPressurePlate : MonoBehaviour
{
    private bool didReportCollision;

    [Header("Events")]
    public UnityEvent OnAllCollisionsDone = new UnityEvent();
    public List<GameObject> ObjectsNeededToCollide = new List<GameObject>();
    private List<GameObject> objectsCollided = new List<GameObject>();

    void OnCollisionEnter(Collision collision)
    {
        if (!didReportCollision)
        {
            GameObject gameObjectCollided = collision.gameObject;

            if (!objectsCollided.Contains(gameObjectCollided) && ObjectsNeededToCollide.Contains(gameObjectCollided))
            {
                objectsCollided.Add(gameObjectCollided);
                CheckCollisions();
            }
        }
    }

    void CheckCollisions()
    {
        // Compares counts: only listed, distinct objects are added, so equal counts mean each
        // required object has arrived.
        if (!didReportCollision && objectsCollided.Count == ObjectsNeededToCollide.Count)
        {
            didReportCollision = true;

            OnAllCollisionsDone.Invoke();
        }
    }
}
