/*
 * Places the camera each LateUpdate on an orbit around a focus point, Distance away, tilted by
 * Pitch and turned by one of four quarter-turn orientations. Rotate starts a timed yaw tween along
 * RotationCurve. OnLevelShown starts a timed slide of the focus from where the camera looked to
 * the new level, along that level's transition curve, and exposes its progress as
 * LevelMoveProgress. Both tweens add no time on the frame they start. After a move reaches 1,
 * CameraSet runs on the following LateUpdate, and the statics set in Awake let other scripts reach
 * this camera.
 */
using UnityEngine;

/// <summary>
/// Orbits the shown level from four sides, zooms, and moves to each level LevelChanger shows.
/// </summary>
public class CameraControl : MonoBehaviour
{
    public static CameraControl singleton;
    public static Camera MainCamera;

    public Camera Camera;
    public Level Level;

    /// <summary>
    /// Only ZoomBy keeps this within MinDistance and MaxDistance; a value set directly is used
    /// unclamped.
    /// </summary>
    public float Distance = 20f;
    public float MinDistance = 8f;
    public float MaxDistance = 40f;
    public float Pitch = 30f;
    public float ZoomSpeed = 1f;

    public float Duration = 0.5f;
    public AnimationCurve RotationCurve = new AnimationCurve();
    public CameraControlOrientations Orientation;

    /// <summary>
    /// Added to Distance by GetRaycastDistance, so a ray from the camera reaches RaycastDepth past
    /// the focus.
    /// </summary>
    public float RaycastDepth = 10f;

    public CameraOrientationChange OnOrientationChange = new CameraOrientationChange();

    public bool IsRotating { get; private set; }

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
    /// <summary>
    /// Set when a move finishes and cleared by CameraSet's run or by a new level being shown.
    /// </summary>
    private bool cameraSetPending;

    /// <summary>
    /// The last focus placed, so a new move can start from where the camera looks even in the
    /// middle of another move.
    /// </summary>
    private Vector3 focus;
    private bool hasFocus;

    void Awake()
    {
        singleton = this;
        // 1 means no move is under way before any level is shown.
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
        // One frame after the move ends, so each level's Update sees the progress reach 1.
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
            // Ending here is seamless: UpdateCamera then uses Orientation's yaw, which equals
            // rotationToYaw modulo 360, for example West at 270 turned clockwise ends at 360 and
            // North at 0.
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
            // For example, moveDuration 2 and moveElapsed 0.5 give 0.25; a zero duration jumps
            // straight to 1.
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

    private void Rotate(bool isClockwise)
    {
        if (IsRotating)
        {
            return;
        }
        // Read before Orientation changes: turning North counterclockwise goes from 0 to -90, and
        // West's 270 is the same angle.
        rotationFromYaw = (int)Orientation * 90f;
        rotationToYaw = rotationFromYaw + (isClockwise ? 90f : -90f);
        rotationElapsed = 0;
        rotationStartedThisFrame = true;
        IsRotating = true;
        // Adding 3 steps back by one without a negative result from %.
        Orientation = (CameraControlOrientations)(((int)Orientation + (isClockwise ? 1 : 3)) % 4);
        // Listeners hear of the new orientation at the start of the turn, not at its end.
        OnOrientationChange.Invoke(Orientation, isClockwise);
    }

    public void ZoomBy(float amount)
    {
        // A positive amount moves closer: Distance 20, amount 2, ZoomSpeed 1 gives 18, then
        // clamped to the range.
        Distance = Mathf.Clamp(Distance - amount * ZoomSpeed, MinDistance, MaxDistance);
    }

    public float GetRaycastDistance()
    {
        return Distance + RaycastDepth;
    }

    /// <summary>
    /// Wired to LevelChanger.OnLevelShown; the first level is shown at once.
    /// </summary>
    public void OnLevelShown(Level previousLevel)
    {
        Level = LevelChanger.CurrentLevel;
        // Drops a CameraSet still pending from a move that has just ended.
        cameraSetPending = false;
        if (Level == null)
        {
            Debug.LogWarning("CameraControl has no level to show");
            return;
        }
        // With no previous level there is nothing to slide from, so the camera is placed and set
        // at once.
        if (previousLevel == null)
        {
            isMoving = false;
            LevelMoveProgress = 1f;
            UpdateCamera();
            CameraSet();
            return;
        }
        // Using the last focus means a move that interrupts another starts from the point reached,
        // without a jump.
        moveFrom = hasFocus ? focus : previousLevel.transform.position;
        moveDuration = Level.GetTransitionDuration();
        moveCurve = Level.GetTransitionCurve();
        moveElapsed = 0;
        moveStartedThisFrame = true;
        isMoving = true;
        LevelMoveProgress = 0;
        // Placed now at progress 0, so the camera is correct before the first LateUpdate of the
        // move.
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
            // Unclamped, so a curve that overshoots 0 or 1 carries the focus past either end.
            focus = Vector3.LerpUnclamped(moveFrom, Level.transform.position, Tweener.Evaluate(moveCurve, LevelMoveProgress));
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
            yaw = Mathf.LerpUnclamped(rotationFromYaw, rotationToYaw, Tweener.Evaluate(RotationCurve, t));
        }
        Quaternion rotation = Quaternion.Euler(Pitch, yaw, 0);
        // With Pitch 30, yaw 0 and Distance 20, the offset is (0, 10, -17.32): above and behind
        // the focus, looking down at it.
        transform.position = focus + rotation * (Vector3.back * Distance);
        transform.rotation = rotation;
    }
}
