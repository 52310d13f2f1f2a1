using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using PicaVoxel;

/// <summary>
/// Builds the Volume on its object in row by row, bottom up, and takes it away top down.
/// </summary>
public class VoxelBuilder : MonoBehaviour
{
    public float BuildDuration = 1f;

    [Header("Events")]
    public UnityEvent OnShown = new UnityEvent();
    public UnityEvent OnHidden = new UnityEvent();

    public bool IsVisible { get; private set; }

    private Volume volume;
    private List<PicaVoxelPoint>[] rows = new List<PicaVoxelPoint>[0];
    private bool isInitialised;

    // Rows built so far, as a fraction; rowsOn is how many rows are currently turned on.
    private float progress;
    private int rowsOn;

    private bool isAnimating;
    private bool startedThisFrame;
    private bool isChangingActiveState;

    /// <summary>
    /// The voxels that are on when the object wakes are its shape.
    /// </summary>
    void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (isInitialised)
        {
            return;
        }
        isInitialised = true;

        volume = GetComponent<Volume>();
        if (volume == null)
        {
            Debug.LogWarning("VoxelBuilder has no Volume on " + gameObject.name);
            return;
        }

        rows = new List<PicaVoxelPoint>[volume.YSize];
        for (int y = 0; y < volume.YSize; y++)
        {
            rows[y] = new List<PicaVoxelPoint>();
            for (int x = 0; x < volume.XSize; x++)
            {
                for (int z = 0; z < volume.ZSize; z++)
                {
                    Voxel? voxel = volume.GetVoxelAtArrayPosition(x, y, z);
                    if (voxel.HasValue && voxel.Value.Active)
                    {
                        rows[y].Add(new PicaVoxelPoint(x, y, z));
                    }
                }
            }
        }

        progress = rows.Length;
        rowsOn = rows.Length;
    }

    /// <summary>
    /// Activated by someone else while not visible, it builds itself in. A build or take-away
    /// interrupted by a deactivation simply carries on.
    /// </summary>
    void OnEnable()
    {
        if (!isChangingActiveState && !IsVisible && !isAnimating)
        {
            Show();
        }
    }

    public void Show()
    {
        if (IsVisible && !isAnimating && gameObject.activeSelf)
        {
            return;
        }

        IsVisible = true;

        // A hidden object, or one just activated by someone else, starts empty; one being taken
        // away turns back from where it is.
        bool startEmpty = !gameObject.activeSelf || !isAnimating;
        if (!gameObject.activeSelf)
        {
            SetActive(true);
        }

        Init();

        if (startEmpty)
        {
            progress = 0;
        }

        ApplyRows();
        StartAnimation();
    }

    public void Hide()
    {
        if (!IsVisible && !isAnimating && !gameObject.activeSelf)
        {
            return;
        }

        IsVisible = false;
        Init();

        if (!gameObject.activeInHierarchy)
        {
            // Nothing runs on an inactive object, so it is taken away at once.
            progress = 0;
            ApplyRows();
            isAnimating = false;
            SetActive(false);
            OnHidden.Invoke();
            return;
        }

        StartAnimation();
    }

    private void StartAnimation()
    {
        isAnimating = true;
        startedThisFrame = true;
    }

    void LateUpdate()
    {
        if (!isAnimating)
        {
            return;
        }

        float target = IsVisible ? rows.Length : 0;

        if (startedThisFrame)
        {
            startedThisFrame = false;
        }
        else if (BuildDuration <= 0)
        {
            progress = target;
        }
        else
        {
            progress = Mathf.MoveTowards(progress, target, Time.deltaTime * rows.Length / BuildDuration);
        }

        ApplyRows();

        if (progress == target)
        {
            isAnimating = false;

            if (IsVisible)
            {
                OnShown.Invoke();
            }
            else
            {
                SetActive(false);
                OnHidden.Invoke();
            }
        }
    }

    /// <summary>
    /// Turns the shape's rows on below the progress and off above it.
    /// </summary>
    private void ApplyRows()
    {
        int targetRowsOn = Mathf.Clamp(Mathf.FloorToInt(progress), 0, rows.Length);

        if (volume == null)
        {
            rowsOn = targetRowsOn;
            return;
        }

        while (rowsOn < targetRowsOn)
        {
            SetRowState(rowsOn, VoxelState.Active);
            rowsOn++;
        }

        while (rowsOn > targetRowsOn)
        {
            rowsOn--;
            SetRowState(rowsOn, VoxelState.Inactive);
        }
    }

    private void SetRowState(int y, VoxelState state)
    {
        List<PicaVoxelPoint> row = rows[y];
        for (int i = 0; i < row.Count; i++)
        {
            volume.SetVoxelStateAtArrayPosition(row[i], state);
        }
    }

    private void SetActive(bool active)
    {
        isChangingActiveState = true;
        gameObject.SetActive(active);
        isChangingActiveState = false;
    }
}
