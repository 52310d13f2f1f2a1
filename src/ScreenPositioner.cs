/*
 * Places this object at a camera viewport point plus a world offset, once at Awake and again every
 * LateUpdate while UpdateOnUpdate is set. ViewportAnchor.z is the distance in front of the camera.
 */
using UnityEngine;

public class ScreenPositioner : MonoBehaviour {

    public Camera CameraToPositionTo;
    public bool UpdateOnUpdate = false;
    public Vector3 ViewportAnchor = Vector3.zero;
    public Vector3 WorldOffset = Vector3.zero;

    void Awake() {
        this.UpdatePosition();
    }

    void LateUpdate() {
        if (this.UpdateOnUpdate) {
            this.UpdatePosition();
        }
    }

    public void UpdatePosition() {
        this.transform.position = this.CameraToPositionTo.ViewportToWorldPoint(this.ViewportAnchor) + this.WorldOffset;
    }
}
