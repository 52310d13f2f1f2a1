/*
 * Records, per height y, the voxels that are on at wake-up, then switches whole rows on or off as
 * a fractional progress moves between 0 and the row count. Show activates the object and animates
 * progress up; Hide animates it down and deactivates the object at 0. OnShown fires once a build
 * finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using PicaVoxel;

/// <summary>
/// Builds its Volume in row by row, bottom up, and takes it away top down.
/// </summary>
public class VoxelBuilder : MonoBehaviour
{
    public float BuildDuration = 1f;

    public UnityEvent OnShown = new UnityEvent();

    public bool IsVisible { get; private set; }

    private Volume volume;
    /// <summary>
    /// Empty until Init, so without a Volume every row count is 0.
    /// </summary>
    private List<PicaVoxelPoint>[] rows = new List<PicaVoxelPoint>[0];
    private bool isInitialised;

    // Rows built so far, as a fraction, and rows turned on.
    private float progress;
    /// <summary>
    /// The bottom rowsOn rows are on and every row above is off; ApplyRows only switches the rows
    /// between this count and the target.
    /// </summary>
    private int rowsOn;

    private bool isAnimating;
    private bool startedThisFrame;
    /// <summary>
    /// Set around this script's own activation so OnEnable does not start a build on top of it.
    /// </summary>
    private bool isChangingActiveState;

    // The voxels on at wake-up are the shape.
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
        // Starts full, matching the voxels already on.
        progress = rows.Length;
        rowsOn = rows.Length;
    }

    // Activated by someone else while hidden, it builds itself in.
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
        // One being taken away turns back from where it is; others start empty.
        bool startEmpty = !gameObject.activeSelf || !isAnimating;
        if (!gameObject.activeSelf)
        {
            SetActive(true);
        }
        Init();
        if (startEmpty)
        {
            // Applied right away, so every row is switched off before the first visible frame of
            // the build.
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
        // LateUpdate never runs on an object inactive in the hierarchy, so it is emptied and
        // deactivated at once.
        if (!gameObject.activeInHierarchy)
        {
            progress = 0;
            ApplyRows();
            isAnimating = false;
            SetActive(false);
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
            // Speed is rows.Length / BuildDuration rows per second: 10 rows over 2 seconds climb 5
            // rows a second, about 0.083 per frame at 60 frames a second.
            progress = Mathf.MoveTowards(progress, target, Time.deltaTime * rows.Length / BuildDuration);
        }
        ApplyRows();
        // MoveTowards lands exactly on its target, so this exact comparison ends the animation.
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
            }
        }
    }

    private void ApplyRows()
    {
        // Only whole rows count: a progress of 3.7 keeps 3 rows on.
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
            // Decrements first because row index rowsOn - 1 is the top row that is on, so rows go
            // off from the top down.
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
