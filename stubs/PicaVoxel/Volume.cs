// Stand-in for PicaVoxel's Volume: frames of XSize x YSize x ZSize voxels, one frame shown at a time.
using UnityEngine;

namespace PicaVoxel;

public class Volume : MonoBehaviour
{
    public int XSize;
    public int YSize;
    public int ZSize;
    public float VoxelSize = 1f;
    public int NumFrames = 1;

    // Every frame's voxels, frame after frame; allocated on first use so sizes can be set after AddComponent.
    [SerializeField]
    private Voxel[] voxels;

    [SerializeField]
    private int currentFrame;

    public int CurrentFrame
    {
        get { return currentFrame; }
    }

    public void SetFrame(int frame)
    {
        if (frame < 0 || frame >= Mathf.Max(1, NumFrames))
        {
            Debug.LogWarning("Volume " + gameObject + " has no frame " + frame);
            return;
        }
        currentFrame = frame;
    }

    public Voxel? GetVoxelAtArrayPosition(int x, int y, int z)
    {
        int index = GetIndex(x, y, z);
        if (index < 0)
        {
            return null;
        }
        return voxels[index];
    }

    public Voxel? GetVoxelAtWorldPosition(Vector3 position)
    {
        PicaVoxelPoint point = WorldToArrayPosition(position);
        return GetVoxelAtArrayPosition(point.X, point.Y, point.Z);
    }

    public void SetVoxelStateAtWorldPosition(Vector3 position, VoxelState state)
    {
        SetVoxelStateAtArrayPosition(WorldToArrayPosition(position), state);
    }

    public void SetVoxelStateAtArrayPosition(PicaVoxelPoint point, VoxelState state)
    {
        int index = GetIndex(point.X, point.Y, point.Z);
        if (index >= 0)
        {
            voxels[index].State = state;
        }
    }

    public void SetVoxelAtArrayPosition(PicaVoxelPoint point, Voxel voxel)
    {
        int index = GetIndex(point.X, point.Y, point.Z);
        if (index >= 0)
        {
            voxels[index] = voxel;
        }
    }

    // Voxel (x, y, z) fills the local box [x, x + 1) * VoxelSize (likewise y and z) from the object's origin.
    private PicaVoxelPoint WorldToArrayPosition(Vector3 position)
    {
        Vector3 local = transform.InverseTransformPoint(position);
        return new PicaVoxelPoint(
            Mathf.FloorToInt(local.x / VoxelSize),
            Mathf.FloorToInt(local.y / VoxelSize),
            Mathf.FloorToInt(local.z / VoxelSize));
    }

    // Index in the current frame, or -1 outside the volume.
    private int GetIndex(int x, int y, int z)
    {
        if (x < 0 || y < 0 || z < 0 || x >= XSize || y >= YSize || z >= ZSize)
        {
            return -1;
        }
        int frameSize = XSize * YSize * ZSize;
        int length = Mathf.Max(1, NumFrames) * frameSize;
        if (voxels == null || voxels.Length != length)
        {
            voxels = new Voxel[length];
        }
        return currentFrame * frameSize + x + XSize * (y + YSize * z);
    }
}
