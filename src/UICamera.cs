using UnityEngine;

/// <summary>
/// The camera that draws UI objects such as the keypad.
/// </summary>
public class UICamera : MonoBehaviour
{
    public static UICamera singleton;

    public Camera Camera;
    public GameObject Backdrop;
    public float BackdropDistance = 1f;

    public bool IsUIActive { get; private set; }

    void Awake()
    {
        singleton = this;
        if (Camera == null)
        {
            Debug.LogWarning("No camera attached to UICamera: " + gameObject);
        }
    }

    public void SetUIActive(bool isActive)
    {
        IsUIActive = isActive;
    }

    /// <summary>
    /// Shows the backdrop just behind the target, facing the camera.
    /// </summary>
    public void FocusOn(Transform target)
    {
        if (Backdrop == null)
        {
            Debug.LogWarning("No backdrop attached to UICamera: " + gameObject);
            return;
        }
        Backdrop.transform.position = target.position + Camera.transform.forward * BackdropDistance;
        Backdrop.transform.rotation = Camera.transform.rotation;
        Backdrop.SetActive(true);
    }

    public void StopFocus()
    {
        if (Backdrop != null)
        {
            Backdrop.SetActive(false);
        }
    }
}
