/*
 * Runs a shooting sequence: when the player's click lands on a listed invader, the cannon turns to
 * it and fires, and after the cannon's particle lifetime the invader is hidden and an explosion
 * takes its place. PlayerController sets its click flag in Update, and LateUpdate here reads it
 * later in the same frame. Each invader is recorded when shot, and Reset puts every invader back
 * on its first frame, visible and animating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LevelInvaders : MonoBehaviour {
    public List<GameObject> SpaceInvaders = new List<GameObject>();
    public PrefabParticleEmitter Cannon;
    public PrefabParticleEmitter SpaceInvadersParticlesEmitter;
    public int ParticlesPerInvader = 10;
    
    [Header("Events")]
    public UnityEvent OnInvaderDestroyed = new UnityEvent();
    public UnityEvent OnAllInvadersDestroyed = new UnityEvent();

    private WaitForSeconds invadersDestroyDelay;
    private List<GameObject> InvadersDestroyed = new List<GameObject>();

    void Awake() {
        // Sized for every invader exploding at once, e.g. 5 invaders at 10 particles each allows
        // 50 live particles.
        SpaceInvadersParticlesEmitter.SetMaxAlive(SpaceInvaders.Count * ParticlesPerInvader);
        // The explosion waits as long as a cannon shot lives, so the invader vanishes only once
        // the shot fired at it has expired.
        invadersDestroyDelay = new WaitForSeconds(Cannon.MaxLifetime);
    }

    public void Reset() {
        InvadersDestroyed = new List<GameObject>();
        SpaceInvadersParticlesEmitter.DestroyAllParticles();
        
        for (int i = 0; i < SpaceInvaders.Count; i++) {
            var volume = SpaceInvaders[i].GetComponent<PicaVoxel.Volume>();
            var animator = SpaceInvaders[i].GetComponent<PicaVoxel.BasicAnimator>();

            volume.SetFrame(0);
            animator.Reset();
            SpaceInvaders[i].SetActive(true);
            animator.Play();
        }
    }

    void Update() {}

    void LateUpdate() {
        if (PlayerController.singleton.DidHitInteractable && InvadersDestroyed.Count < SpaceInvaders.Count) {
            // The collider is taken to sit on a child of the invader, so its parent object is what
            // the list is compared against.
            GameObject gameObjectInvader = PlayerController.singleton.LastRaycastHit.collider.gameObject.transform.parent.gameObject;
            // Already-shot invaders are skipped, so repeat clicks during the delay fire nothing.
            if (SpaceInvaders.Contains(gameObjectInvader) && !InvadersDestroyed.Contains(gameObjectInvader)) {
                // Found and hit an Invader
                Cannon.transform.LookAt(gameObjectInvader.transform);
                Cannon.EmitParticle();
                InvadersDestroyed.Add(gameObjectInvader);
                StartCoroutine(DestroyInvaderAfter(gameObjectInvader));
            }
        }
    }

    IEnumerator DestroyInvaderAfter(GameObject gameObjectInvader) {
        yield return invadersDestroyDelay;
        // Spawn explosion particles in the Invader's place, with its orientation.
        SpaceInvadersParticlesEmitter.transform.position = gameObjectInvader.transform.position;
        SpaceInvadersParticlesEmitter.transform.rotation = gameObjectInvader.transform.rotation;
        SpaceInvadersParticlesEmitter.EmitParticles(ParticlesPerInvader);
        
        gameObjectInvader.SetActive(false);
        
        OnInvaderDestroyed.Invoke();
        CheckInvadersStatus();
    }

    void CheckInvadersStatus() {
        // Every shot invader must have exploded, so the last explosion alone fires the event.
        if (InvadersDestroyed.Count >= SpaceInvaders.Count && !SpaceInvaders.Exists(invader => invader.activeSelf)) {
            OnAllInvadersDestroyed.Invoke();
        }
    }
}
