using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools MaxAlive instances of every prefab and recycles them by activating and deactivating, so
/// nothing is instantiated while emitting.
/// </summary>
public class PrefabParticleEmitter : MonoBehaviour
{
  // Particle prefabs
  public GameObject[] Prefabs = new GameObject[0];

  // Emitter parameters
  public Vector3 MinForce = Vector3.zero;
  public Vector3 MaxForce = Vector3.zero;
  public bool RunAtStartup = false;
  public int MaxAlive = 10;
  public float MinFrequency = 0.1f;
  public float MaxFrequency = 0.1f;

  // Particle parameters
  public float MinLifetime = 0.0f;
  public float MaxLifetime = 1.0f;
  public float MinScale = 1.0f;
  public float MaxScale = 1.0f;
  public bool UseGravity = true;
  public bool ParticlesCollide = true;
  public float CollideAfter = 0.0f;

  // Current state
  public bool IsRunning { get; private set; }

  /// <summary>
  /// objectsEmitted, objectsTimeRunning and objectsLifetime are parallel lists that share indices,
  /// so every add or remove must touch all three.
  /// </summary>
  private List<GameObject> objectsToEmit = new List<GameObject>();
  private List<GameObject> objectsEmitted = new List<GameObject>();
  private List<float> objectsTimeRunning = new List<float>();
  private List<float> objectsLifetime = new List<float>();

  /// <summary>
  /// Keyed by pooled instance and filled only in PrepareObjects, so lookups work only for objects
  /// from the current pool.
  /// </summary>
  private Dictionary<GameObject, Rigidbody> objectsRigidBodies = new Dictionary<GameObject, Rigidbody>();
  private Dictionary<GameObject, Collider> objectsColliders = new Dictionary<GameObject, Collider>();

  private GameObject ParticlesParent;

  private float timeSinceSpawned = 0.0f;
  private float timeToSpawn = 0.0f;
  private int numberEmitted = 0;
  /// <summary>
  /// Zero means emit until stopped.
  /// </summary>
  private int numberOfParticlesToEmit = 0;

  void Awake()
  {
    PrepareObjects();
  }

  void OnEnable()
  {
    if (RunAtStartup)
    {
      StartEmitting(0);
    }
  }

  void OnDisable()
  {
    // Disabling sends every live particle back to the pool but keeps the pool itself.
    DestroyAllParticles();
  }

  void Update()
  {
    // Make sure we are not above the max alive count
    while (objectsEmitted.Count > MaxAlive)
    {
      DestroyParticle(0);
    }

    // If running, emit particles
    if (IsRunning)
    {
      timeSinceSpawned += Time.deltaTime;

      // Emit particle
      if (timeSinceSpawned >= timeToSpawn)
      {
        EmitParticle();
        numberEmitted++;
        timeSinceSpawned = 0.0f;
        // The frequency values are seconds between spawns and at most one spawn happens per frame;
        // 0.1 gives about ten per second.
        timeToSpawn = Random.Range(MinFrequency, MaxFrequency);
      }

      // Should we stop emitting?
      if (numberOfParticlesToEmit != 0 && numberEmitted >= numberOfParticlesToEmit)
      {
        IsRunning = false;
      }
    }

    // Update particles
    for (int i = 0; i < objectsEmitted.Count; i++)
    {
      objectsTimeRunning[i] += Time.deltaTime;

      // Enable particle colliders when the elapsed time hits the timer
      if (ParticlesCollide && objectsTimeRunning[i] >= CollideAfter)
      {
        Collider collider = objectsColliders[objectsEmitted[i]];
        Rigidbody rigidBody = objectsRigidBodies[objectsEmitted[i]];

        if (collider != null)
        {
          collider.enabled = true;
        }

        if (rigidBody != null)
        {
          rigidBody.useGravity = UseGravity;
        }
      }

      // Destroy a particle after its lifetime is reached
      if (objectsTimeRunning[i] >= objectsLifetime[i])
      {
        DestroyParticle(i);
        i--;
      }
    }
  }

  public void StartEmitting(int numberToEmit = 0)
  {
    timeSinceSpawned = 0.0f;
    timeToSpawn = 0.0f;

    IsRunning = true;

    numberEmitted = 0;
    numberOfParticlesToEmit = numberToEmit;
  }

  public void StopEmitting(bool clearEmitted = false)
  {
    IsRunning = false;

    if (clearEmitted)
    {
      DestroyAllParticles();
    }
  }

  public void EmitParticles(int number)
  {
    for (int i = 0; i < number; i++)
    {
      EmitParticle();
    }
  }

  public void EmitParticle()
  {
    // Do we have objects left to emit
    if (objectsToEmit.Count > 0)
    {
      GameObject nextObject = objectsToEmit[0];
      Rigidbody body = objectsRigidBodies[nextObject];
      Collider collider = objectsColliders[nextObject];

      // Move the object to the emitted list and display it
      objectsToEmit.RemoveAt(0);

      objectsEmitted.Add(nextObject);
      objectsTimeRunning.Add(0.0f);
      objectsLifetime.Add(Random.Range(MinLifetime, MaxLifetime));

      nextObject.transform.localScale = Vector3.one * Random.Range(MinScale, MaxScale);
      nextObject.transform.position = gameObject.transform.position;
      nextObject.transform.rotation = gameObject.transform.rotation;

      // A recycled particle collides again only after CollideAfter
      if (collider != null)
      {
        collider.enabled = false;
      }

      nextObject.SetActive(true);

      // Make sure we reset velocities
      if (body != null)
      {
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;

        // Add the force
        body.AddRelativeForce(GetRandomVector(MinForce, MaxForce));
      }
    }
  }

  public void DestroyParticle(GameObject particle)
  {
    // The particle must currently be emitted.
    DestroyParticle(objectsEmitted.IndexOf(particle));
  }

  /// <summary>
  /// The index must be within the emitted list.
  /// </summary>
  public void DestroyParticle(int index)
  {
    GameObject particle = objectsEmitted[index];

    // Deactivate and move object back to the pool
    objectsToEmit.Add(particle);

    objectsEmitted.RemoveAt(index);
    objectsLifetime.RemoveAt(index);
    objectsTimeRunning.RemoveAt(index);

    if (particle != null)
    {
      particle.SetActive(false);
    }
  }

  public void DestroyAllParticles()
  {
    while (objectsEmitted.Count > 0)
    {
      DestroyParticle(0);
    }
  }

  /// <summary>
  /// Rebuilds the whole pool for the new size; live particles go back to it first.
  /// </summary>
  public void SetMaxAlive(int maxAlive)
  {
    MaxAlive = maxAlive;
    DestroyAllParticles();
    PrepareObjects();
  }

  private void PrepareObjects()
  {
    // Outside play mode no pool objects are created.
    if (!Application.isPlaying)
    {
      return;
    }

    if (ParticlesParent == null)
    {
      // The container is a root object, so particles do not move with the emitter once spawned.
      ParticlesParent = new GameObject();
      ParticlesParent.name = "Particles Container (" + gameObject.name + ")";
    }

    // Only idle pooled instances are destroyed here.
    for (int i = 0; i < objectsToEmit.Count; i++)
    {
      if (objectsToEmit[i] != null)
      {
        Object.Destroy(objectsToEmit[i]);
      }
    }

    // Reset the emitter properties
    objectsToEmit = new List<GameObject>();
    objectsRigidBodies = new Dictionary<GameObject, Rigidbody>();
    objectsColliders = new Dictionary<GameObject, Collider>();

    // Go through all the prefabs
    for (int a = 0; a < Prefabs.Length; a++)
    {
      // Check how many we need
      for (int b = 0; b < MaxAlive; b++)
      {
        GameObject particle = Object.Instantiate(Prefabs[a]);
        Rigidbody body = particle.GetComponent<Rigidbody>();
        Collider collider = particle.GetComponent<Collider>();

        // Create a rigidbody if it doesn't have one
        if (body == null)
        {
          // After this every pooled particle has a body.
          body = particle.AddComponent<Rigidbody>();
        }

        // Create a basic collider if it doesn't have one
        if (ParticlesCollide && collider == null)
        {
          collider = particle.AddComponent<BoxCollider>();
        }

        particle.transform.SetParent(ParticlesParent.transform);

        // Add it to the list and disable it
        objectsToEmit.Add(particle);

        if (body != null)
        {
          body.useGravity = UseGravity;
        }

        if (collider != null)
        {
          collider.enabled = false;
        }

        particle.SetActive(false);

        // Cache a reference to the rigidbody and collider
        objectsRigidBodies.Add(particle, body);
        objectsColliders.Add(particle, collider);
      }
    }

    // Randomize the list
    RandomizeList(objectsToEmit);
  }

  /// <summary>
  /// Swaps each slot from the end with a random slot up to it; the int overload of Random.Range
  /// excludes its upper bound, so j goes up to i.
  /// </summary>
  private static void RandomizeList(List<GameObject> list)
  {
    for (int i = list.Count - 1; i > 0; i--)
    {
      int j = Random.Range(0, i + 1);

      GameObject temp = list[i];
      list[i] = list[j];
      list[j] = temp;
    }
  }

  /// <summary>
  /// Each axis is rolled independently within its own range.
  /// </summary>
  private Vector3 GetRandomVector(Vector3 min, Vector3 max)
  {
    return new Vector3
    (
      Random.Range(min.x, max.x),
      Random.Range(min.y, max.y),
      Random.Range(min.z, max.z)
    );
  }
}
