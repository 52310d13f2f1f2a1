// Stand-in for Unity's UnityEngine.Transform and RectTransform: hierarchy plus local/world pose (no shear).
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();
    private Transform parentTransform;

    internal Transform()
    {
    }

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Transform parent
    {
        get { return parentTransform; }
        set { SetParent(value, true); }
    }

    public Transform root
    {
        get { return parentTransform == null ? this : parentTransform.root; }
    }

    internal void LinkParent(Transform newParent)
    {
        if (parentTransform != null)
        {
            parentTransform.children.Remove(this);
        }
        parentTransform = newParent;
        if (newParent != null)
        {
            newParent.children.Add(this);
        }
    }

    public void SetParent(Transform newParent)
    {
        SetParent(newParent, true);
    }

    public void SetParent(Transform newParent, bool worldPositionStays)
    {
        if (newParent == parentTransform)
        {
            return;
        }
        for (Transform t = newParent; t != null; t = t.parentTransform)
        {
            if (t == this)
            {
                Debug.LogError("SetParent: cannot make a transform its own ancestor.");
                return;
            }
        }
        Vector3 worldPosition = position;
        Quaternion worldRotation = rotation;
        Vector3 worldScale = lossyScale;
        bool wasActive = gameObject.activeInHierarchy;
        LinkParent(newParent);
        if (worldPositionStays)
        {
            position = worldPosition;
            rotation = worldRotation;
            localScale = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
        }
        if (wasActive != gameObject.activeInHierarchy)
        {
            gameObject.RefreshTree();
        }
    }

    private static Vector3 Divide(Vector3 a, Vector3 b)
    {
        return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
    }

    public Vector3 position
    {
        get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
        set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
    }

    public Quaternion rotation
    {
        get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
        set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
    }

    public Vector3 lossyScale
    {
        get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
    }

    public Vector3 forward
    {
        get { return rotation * Vector3.forward; }
    }

    public Vector3 TransformPoint(Vector3 point)
    {
        return rotation * Vector3.Scale(lossyScale, point) + position;
    }

    public Vector3 InverseTransformPoint(Vector3 point)
    {
        return Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale);
    }

    public void LookAt(Transform target)
    {
        Vector3 direction = target.position - position;
        if (direction != Vector3.zero)
        {
            rotation = Quaternion.LookRotation(direction);
        }
    }
}

public sealed class RectTransform : Transform
{
    internal RectTransform()
    {
    }

    public Vector2 sizeDelta { get; set; }

    // Pivot at the centre (Unity's default).
    public void GetWorldCorners(Vector3[] fourCornersArray)
    {
        // The corners here come from sizeDelta alone, whereas in Unity sizeDelta is the
        // rectangle's size only when its anchors meet at one point.
        float x = sizeDelta.x / 2f;
        float y = sizeDelta.y / 2f;
        fourCornersArray[0] = TransformPoint(new Vector3(-x, -y, 0f));
        fourCornersArray[1] = TransformPoint(new Vector3(-x, y, 0f));
        fourCornersArray[2] = TransformPoint(new Vector3(x, y, 0f));
        fourCornersArray[3] = TransformPoint(new Vector3(x, -y, 0f));
    }
}
