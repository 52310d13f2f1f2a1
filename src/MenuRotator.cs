/*
 * Tilts WhatToRotate toward the pointer while it lies inside BoundingObject's rectangle, and back
 * to its starting rotation when it leaves, easing part of the way each frame.
 */
using UnityEngine;

public class MenuRotator : MonoBehaviour {

    public RectTransform BoundingObject;
    public Vector2 MaxRotation;
    public float RotationSpeed = 1.0f;
    public Transform WhatToRotate;

    Quaternion startingRotation;
    Quaternion targetRotation;

    void Awake() {
        this.targetRotation = this.startingRotation = this.WhatToRotate.localRotation;
    }

    void Update() {
        this.CheckPlayerMousePosition();
        // Lerping from the current rotation by RotationSpeed times deltaTime gives an exponential
        // ease-out rather than a move of fixed length.
        this.WhatToRotate.transform.localRotation = Quaternion.Lerp(this.WhatToRotate.transform.localRotation, this.targetRotation, this.RotationSpeed * Time.deltaTime);
    }

    void CheckPlayerMousePosition() {
        Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        Vector3[] worldCorners = new Vector3[4];
        this.BoundingObject.GetWorldCorners(worldCorners);

        Vector3 bottomLeftCorner = worldCorners[0];
        Vector3 topRightCorner = worldCorners[2];
        float minX = bottomLeftCorner.x;
        float maxY = topRightCorner.y;
        float width = topRightCorner.x - bottomLeftCorner.x;
        // Height is bottom minus top, so it is negative, and percentY runs from 0 at the top edge
        // to 1 at the bottom. Example: with corners at y 0 and 100, a pointer at y 25 gives
        // (25-100)/-100 = 0.75.
        float height = bottomLeftCorner.y - topRightCorner.y;

        float percentX = (mousePosition.x - minX) / width;
        float percentY = (mousePosition.y - maxY) / height;
        if (percentX < 0 || percentX > 1 || percentY < 0 || percentY > 1) {
            this.targetRotation = this.startingRotation;
        }
        else {
            // Centres the mapping: the middle of the rectangle gives no tilt, and an edge gives
            // half of MaxRotation either way.
            percentX = (percentX - 0.5f) * this.MaxRotation.x;
            percentY = -(percentY - 0.5f) * this.MaxRotation.y;

            Vector3 euler = this.startingRotation.eulerAngles;
            this.targetRotation = Quaternion.Euler(euler.x - percentY, euler.y + percentX, euler.z + percentY);
        }
    }
}
