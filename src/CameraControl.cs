using UnityEngine;

/// <summary>
/// Orbits the shown level from one of four sides, turns between sides, zooms, and moves to the
/// next level when LevelChanger shows one.
/// </summary>
public class CameraControl : MonoBehaviour
{
    public static CameraControl singleton;
    public static Camera MainCamera;

    public Camera Camera;
    public Level Level;

    [Header("Distance")]
    public float Distance = 20f;
    public float MinDistance = 8f;
    public float MaxDistance = 40f;
    public float Pitch = 30f;
    public float ZoomSpeed = 1f;

    [Header("Rotation")]
    public float Duration = 0.5f;
    public AnimationCurve RotationCurve = new AnimationCurve();
    public CameraControlOrientations Orientation;

    // How far past the camera distance a click may reach.
    public float RaycastDepth = 10f;

    [Header("Events")]
    public CameraOrientationChange OnOrientationChange = new CameraOrientationChange();

    public bool IsRotating { get; private set; }

    /// <summary>
    /// Goes from 0 to 1 over a level move and stays 1 between moves.
    /// </summary>
    public float LevelMoveProgress { get; private set; }

    private float rotationFromYaw;
    private float rotationToYaw;
    private float rotationElapsed;
    private bool rotationStartedThisFrame;

    private bool isMoving;
    private Vector3 moveFrom;
    private float moveElapsed;
    private float moveDuration;
    private AnimationCurve moveCurve;
    private bool moveStartedThisFrame;
    private bool cameraSetPending;

    private Vector3 focus;
    private bool hasFocus;

    void Awake()
    {
        singleton = this;
        LevelMoveProgress = 1f;

        if (Camera == null)
        {
            Camera = GetComponent<Camera>();
        }

        MainCamera = Camera;

        if (MainCamera == null)
        {
            Debug.LogWarning("CameraControl has no camera to drive");
        }
    }

    void Start()
    {
        UpdateCamera();
    }

    void LateUpdate()
    {
        // The camera is set one frame after the move ends, so each level's Update sees the
        // progress reach 1 and finishes its music fade before the old level is deactivated.
        if (cameraSetPending)
        {
            cameraSetPending = false;
            CameraSet();
        }

        if (IsRotating)
        {
            if (rotationStartedThisFrame)
            {
                rotationStartedThisFrame = false;
            }
            else
            {
                rotationElapsed += Time.deltaTime;
            }

            if (Duration <= 0 || rotationElapsed >= Duration)
            {
                IsRotating = false;
            }
        }

        if (isMoving)
        {
            if (moveStartedThisFrame)
            {
                moveStartedThisFrame = false;
            }
            else
            {
                moveElapsed += Time.deltaTime;
            }

            LevelMoveProgress = moveDuration > 0 ? Mathf.Clamp01(moveElapsed / moveDuration) : 1f;

            if (LevelMoveProgress >= 1)
            {
                isMoving = false;
                cameraSetPending = true;
            }
        }

        UpdateCamera();
    }

    public void RotateCW()
    {
        Rotate(true);
    }

    public void RotateCCW()
    {
        Rotate(false);
    }

    /// <summary>
    /// A turn asked for while another is running is ignored.
    /// </summary>
    private void Rotate(bool isClockwise)
    {
        if (IsRotating)
        {
            return;
        }

        rotationFromYaw = (int)Orientation * 90f;
        rotationToYaw = rotationFromYaw + (isClockwise ? 90f : -90f);
        rotationElapsed = 0;
        rotationStartedThisFrame = true;
        IsRotating = true;

        Orientation = (CameraControlOrientations)(((int)Orientation + (isClockwise ? 1 : 3)) % 4);

        OnOrientationChange.Invoke(Orientation, isClockwise);
    }

    public void ZoomBy(float amount)
    {
        Distance = Mathf.Clamp(Distance - amount * ZoomSpeed, MinDistance, MaxDistance);
    }

    /// <summary>
    /// Reaches just past the far side of the shown level, so a click can't hit a level behind it.
    /// </summary>
    public float GetRaycastDistance()
    {
        return Distance + RaycastDepth;
    }

    /// <summary>
    /// Wired to LevelChanger.OnLevelShown. The first level (no previous one) is shown at once;
    /// otherwise the camera moves there from where it is.
    /// </summary>
    public void OnLevelShown(Level previousLevel)
    {
        Level = LevelChanger.CurrentLevel;
        cameraSetPending = false;

        if (Level == null)
        {
            Debug.LogWarning("CameraControl has no level to show");
            return;
        }

        if (previousLevel == null)
        {
            isMoving = false;
            LevelMoveProgress = 1f;
            UpdateCamera();
            CameraSet();
            return;
        }

        moveFrom = hasFocus ? focus : previousLevel.transform.position;
        moveDuration = Level.GetTransitionDuration();
        moveCurve = Level.GetTransitionCurve();
        moveElapsed = 0;
        moveStartedThisFrame = true;
        isMoving = true;
        LevelMoveProgress = 0;
        UpdateCamera();
    }

    private void CameraSet()
    {
        if (Level != null)
        {
            Level.OnCameraSet.Invoke();
        }

        if (LevelChanger.singleton != null)
        {
            LevelChanger.singleton.ToggleLevelsActiveState();
        }
    }

    private void UpdateCamera()
    {
        if (Level == null)
        {
            return;
        }

        if (isMoving)
        {
            focus = Vector3.LerpUnclamped(moveFrom, Level.transform.position, Evaluate(moveCurve, LevelMoveProgress));
        }
        else
        {
            focus = Level.transform.position;
        }
        hasFocus = true;

        float yaw = (int)Orientation * 90f;
        if (IsRotating)
        {
            float t = Duration > 0 ? Mathf.Clamp01(rotationElapsed / Duration) : 1f;
            yaw = Mathf.LerpUnclamped(rotationFromYaw, rotationToYaw, Evaluate(RotationCurve, t));
        }

        Quaternion rotation = Quaternion.Euler(Pitch, yaw, 0);
        transform.position = focus + rotation * (Vector3.back * Distance);
        transform.rotation = rotation;
    }

    /// <summary>
    /// A missing or empty curve is linear.
    /// </summary>
    private static float Evaluate(AnimationCurve curve, float t)
    {
        if (curve == null || curve.length == 0)
        {
            return t;
        }

        return curve.Evaluate(t);
    }
}
