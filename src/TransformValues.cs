/*
 * A serializable snapshot of a transform's local position, Euler rotation and scale, captured from
 * a Transform or copied from another snapshot. UpdateTransform applies a snapshot, and
 * LerpTransform blends two snapshots onto a transform, which Keypad uses for its show and hide
 * animations.
 */
using UnityEngine;

[System.Serializable]
public class TransformValues {
    public Vector3 Position;
    public Vector3 Rotation;
    public Vector3 Scale;

    public TransformValues(TransformValues toCopy) {
        this.Position = toCopy.Position;
        this.Rotation = toCopy.Rotation;
        this.Scale = toCopy.Scale;
    }

    public TransformValues(Transform transform) {
        this.Position = transform.localPosition;
        this.Rotation = transform.localRotation.eulerAngles;
        this.Scale = transform.localScale;
    }

    public void UpdateTransform(Transform transform) {
        transform.localPosition = this.Position;
        transform.localRotation = Quaternion.Euler(this.Rotation);
        transform.localScale = this.Scale;
    }

    public static void LerpTransform(Transform transform, TransformValues from, TransformValues to, float value) {
        transform.localPosition = Vector3.LerpUnclamped(from.Position, to.Position, value);
        // Rotation is blended as quaternions built from the stored Euler angles, not angle by
        // angle.
        transform.localRotation = Quaternion.LerpUnclamped(Quaternion.Euler(from.Rotation), Quaternion.Euler(to.Rotation), value);
        transform.localScale = Vector3.LerpUnclamped(from.Scale, to.Scale, value);
    }
}
