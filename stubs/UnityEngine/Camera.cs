// Stand-in for Unity's UnityEngine.Camera: a perspective projection (vertical fieldOfView, aspect, clip planes)
// mapping between world, viewport (0..1) and screen pixels (origin bottom-left, z = depth along forward).
using System;

namespace UnityEngine;

public class Camera : Behaviour
{
    [field: SerializeField] public float fieldOfView { get; set; } = 60f;
    [field: SerializeField] public float nearClipPlane { get; set; } = 0.3f;
    [field: SerializeField] public float farClipPlane { get; set; } = 1000f;
    [field: SerializeField] public int cullingMask { get; set; } = -1;

    [SerializeField] private float fixedAspect;

    public float aspect
    {
        get { return fixedAspect > 0f ? fixedAspect : (float)Screen.width / Screen.height; }
        set { fixedAspect = value; }
    }

    private float TanHalf
    {
        get { return MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
    }

    public Vector3 WorldToViewportPoint(Vector3 position)
    {
        Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        float h = p.z * TanHalf;
        return new Vector3(p.x / (h * aspect) * 0.5f + 0.5f, p.y / h * 0.5f + 0.5f, p.z);
    }

    public Vector3 ViewportToWorldPoint(Vector3 position)
    {
        float h = position.z * TanHalf;
        Vector3 local = new Vector3((position.x * 2f - 1f) * h * aspect, (position.y * 2f - 1f) * h, position.z);
        return transform.position + transform.rotation * local;
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Vector3 v = WorldToViewportPoint(position);
        return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
    }

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
    }

    // The ray starts on the near plane and points away from the camera through the pixel.
    public Ray ScreenPointToRay(Vector3 position)
    {
        Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
        return new Ray(near, near - transform.position);
    }
}
