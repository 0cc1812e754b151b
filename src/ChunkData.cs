/*
 * Holds one save record: either a chunk's voxel array or the player's state (position, start
 * block, high score, double-jump flag and toolbar). The second constructor flattens the vectors
 * into three-float arrays.
 */
using UnityEngine;

[System.Serializable]
public class ChunkData
{
    public VoxelState[,,] Blocks;
    public float[] PlayerPosition;
    public float[] StartBlock;
    public float Highscore;
    public bool doubleJump;
    public int[] toolBar = new int[9];
    public ChunkData(Chunk chunkScript)
    {
        // Stores the same array reference, not a copy, so later edits to the chunk show up here.
        Blocks = chunkScript.voxelMap;
    }
    public ChunkData(Vector3 playerposition , Vector3 start, float HighScore, bool doublejump , int[] toolbar)
    {
        Highscore = HighScore;
        PlayerPosition = new float[3] { playerposition.x, playerposition.y, playerposition.z };
        StartBlock = new float[3] { start.x, start.y , start.z };
        doubleJump = doublejump;
        // Replaces the default nine-slot array with the caller's array, whatever its length.
        toolBar = toolbar;
    }
}
