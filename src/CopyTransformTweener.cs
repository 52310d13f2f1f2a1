/*
 * Moves one transform into the local pose of another as a Tweener plays, and back to its recorded
 * starting pose when the tween is reversed. Awake caches the starting parent and local pose, then
 * subscribes to the tweener's start, reverse-start and progress events. Each start event snapshots
 * the current local pose as the origin before progress updates interpolate.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Tweener))]
public class CopyTransformTweener : MonoBehaviour {
    public Tweener Tweener;
    public Transform ReferenceTransform;
    public Transform TargetTransform;
    Transform StartingParent;
    Vector3 PositionFrom = Vector3.zero;
    Quaternion RotationFrom = Quaternion.identity;
    Vector3 ScaleFrom = Vector3.zero;
    Vector3 PositionTo = Vector3.zero;
    Quaternion RotationTo = Quaternion.identity;
    Vector3 ScaleTo = Vector3.zero;
    Vector3 StartingPosition = Vector3.zero;
    Quaternion StartingRotation = Quaternion.identity;
    Vector3 StartingScale = Vector3.zero;

    /// <summary>
    /// Starting values are captured once here, so reversing returns to the pose held at Awake
    /// rather than the pose at the last forward start.
    /// </summary>
    void Awake() {
        if (Tweener == null) {
            Tweener = GetComponent<Tweener>();
        }
        if (ReferenceTransform == null) {
            ReferenceTransform = transform;
        }
        StartingParent = ReferenceTransform.parent;
        StartingPosition = ReferenceTransform.localPosition;
        StartingRotation = ReferenceTransform.localRotation;
        StartingScale = ReferenceTransform.localScale;
        Tweener.Events.OnStart.AddListener(OnTweenerStart);
        Tweener.Events.OnStartReverse.AddListener(OnTweenerStartReverse);
        Tweener.Events.OnProgressUpdate.AddListener(UpdateTransform);
    }

    /// <summary>
    /// Unclamped interpolation lets progress overshoot: from 0 to 10 at progress 1.2 gives 12.
    /// </summary>
    void UpdateTransform(float progress) {
        ReferenceTransform.localPosition = Vector3.LerpUnclamped(PositionFrom, PositionTo, progress);
        ReferenceTransform.localRotation = Quaternion.LerpUnclamped(RotationFrom, RotationTo, progress);
        ReferenceTransform.localScale = Vector3.LerpUnclamped(ScaleFrom, ScaleTo, progress);
    }

    void OnTweenerStart() {
        // Re-parenting while keeping world pose leaves the object visually still, and it makes the
        // From values read next share the target's parent space with the To values.
        ReferenceTransform.SetParent(TargetTransform.parent, true);
        PositionFrom = ReferenceTransform.localPosition;
        RotationFrom = ReferenceTransform.localRotation;
        ScaleFrom = ReferenceTransform.localScale;
        PositionTo = TargetTransform.localPosition;
        RotationTo = TargetTransform.localRotation;
        ScaleTo = TargetTransform.localScale;
    }

    void OnTweenerStartReverse() {
        // Same reasoning as the forward start: the From values end up in the original parent's
        // space, matching the stored starting values.
        ReferenceTransform.SetParent(StartingParent, true);
        PositionFrom = ReferenceTransform.localPosition;
        RotationFrom = ReferenceTransform.localRotation;
        ScaleFrom = ReferenceTransform.localScale;
        PositionTo = StartingPosition;
        RotationTo = StartingRotation;
        ScaleTo = StartingScale;
    }

}
