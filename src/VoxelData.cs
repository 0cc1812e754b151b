using UnityEngine;

/// <summary>
/// The fixed geometry of a voxel: the unit cube's corners, its six faces and the ramp of the slope
/// block (ID 6). Unity is left-handed and draws clockwise triangles as front faces, so for a
/// triangle (a, b, c) the outward side is Vector3.Cross(b - a, c - a).
/// </summary>
public static class VoxelData
{
    public static readonly int ChunkSize = 16;
    // Kept an int, so that Chunk, Slot and Source get the atlas row by integer division.
    public static readonly int TextureAtlasSizeInBlocks = 16;
    public static float NormalizedBlockTextureSize
    {
        get { return 1f / TextureAtlasSizeInBlocks; }
    }

    public static readonly Vector3[] voxelVerts = new Vector3[8]
    {
        new Vector3(0.0f, 0.0f, 0.0f),
        new Vector3(1.0f, 0.0f, 0.0f),
        new Vector3(1.0f, 1.0f, 0.0f),
        new Vector3(0.0f, 1.0f, 0.0f),
        new Vector3(0.0f, 0.0f, 1.0f),
        new Vector3(1.0f, 0.0f, 1.0f),
        new Vector3(1.0f, 1.0f, 1.0f),
        new Vector3(0.0f, 1.0f, 1.0f),
    };

    /// <summary>
    /// The neighbour of each face, in the order of BlockType's textures: back, front, top,
    /// bottom, left, right.
    /// </summary>
    public static readonly Vector3[] faceChecks = new Vector3[6]
    {
        new Vector3(0.0f, 0.0f, -1.0f), // back
        new Vector3(0.0f, 0.0f, 1.0f),  // front
        new Vector3(0.0f, 1.0f, 0.0f),  // top
        new Vector3(0.0f, -1.0f, 0.0f), // bottom
        new Vector3(-1.0f, 0.0f, 0.0f), // left
        new Vector3(1.0f, 0.0f, 0.0f),  // right
    };

    /// <summary>
    /// Per face the corners bottom-left, top-left, bottom-right, top-right as seen from outside,
    /// the order of Chunk.AddTexture's UVs. Chunk's triangles (0, 1, 2) and (2, 1, 3) then turn
    /// clockwise seen from outside.
    /// </summary>
    public static readonly int[,] voxelTris = new int[6, 4]
    {
        {0, 3, 1, 2}, // back face (z = 0)
        {5, 6, 4, 7}, // front face (z = 1)
        {3, 7, 2, 6}, // top face (y = 1)
        {4, 0, 5, 1}, // bottom face (y = 0)
        {4, 7, 0, 3}, // left face (x = 0)
        {1, 2, 5, 6}, // right face (x = 1)
    };

    /// <summary>
    /// The ramp for each rotation that Raycast.Rightclick gives, its low edge toward the player:
    /// 0 player toward -z (low edge at z = 0), 1 toward +z (low edge at z = 1), 2 toward -x (low
    /// edge at x = 0), 3 toward +x (low edge at x = 1). Each has 8 triangles: two for the slope,
    /// two for the bottom, two for the high back side and one for each side, all clockwise seen
    /// from outside.
    /// </summary>
    public static readonly int[,,] voxelSlopeTris = new int[4, 8, 3]
    {
        {
            {0, 6, 1}, {0, 7, 6}, // slope
            {0, 1, 5}, {0, 5, 4}, // bottom
            {4, 5, 6}, {4, 6, 7}, // back (z = 1)
            {0, 4, 7},            // left side
            {1, 6, 5},            // right side
        },
        {
            {4, 5, 2}, {4, 2, 3}, // slope
            {0, 1, 5}, {0, 5, 4}, // bottom
            {0, 2, 1}, {0, 3, 2}, // back (z = 0)
            {4, 3, 0},            // left side
            {5, 1, 2},            // right side
        },
        {
            {0, 4, 6}, {0, 6, 2}, // slope
            {0, 1, 5}, {0, 5, 4}, // bottom
            {1, 2, 6}, {1, 6, 5}, // back (x = 1)
            {0, 2, 1},            // side at z = 0
            {4, 5, 6},            // side at z = 1
        },
        {
            {1, 7, 5}, {1, 3, 7}, // slope
            {0, 1, 5}, {0, 5, 4}, // bottom
            {0, 7, 3}, {0, 4, 7}, // back (x = 0)
            {1, 0, 3},            // side at z = 0
            {5, 7, 4},            // side at z = 1
        },
    };
}
