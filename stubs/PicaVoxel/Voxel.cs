// Stand-in for PicaVoxel's Voxel, VoxelState and PicaVoxelPoint: one voxel's state and colour, and an array position.
using System;
using UnityEngine;

namespace PicaVoxel;

public enum VoxelState
{
    Inactive,
    Active,
    Hidden
}

[Serializable]
public struct Voxel
{
    public VoxelState State;
    public Color Color;

    public bool Active
    {
        get { return State == VoxelState.Active; }
    }
}

[Serializable]
public struct PicaVoxelPoint
{
    public int X;
    public int Y;
    public int Z;

    public PicaVoxelPoint(int x, int y, int z)
    {
        X = x;
        Y = y;
        Z = z;
    }
}
