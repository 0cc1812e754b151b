/*
 * Per-voxel data: a block type ID and a rotation selecting the slope table row.
 */
using UnityEngine;

[System.Serializable]
public class VoxelState
{
    public byte BlockID;
    public byte rot;
}
