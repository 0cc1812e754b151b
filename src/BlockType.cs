using UnityEngine;

/// <summary>
/// One entry of LoadWorld.blocktypes; the index in that array is the block ID. The texture ids
/// are tiles of the block atlas, counted row by row from the top left.
/// </summary>
[System.Serializable]
public class BlockType
{
    public string blockName;
    public bool isSolid;
    public bool rendered;
    // True when standing on it counts as being on the ground (jumping, drag).
    public bool ground;

    [Header("Texture Values")]
    public int backFaceTexture;
    public int frontFaceTexture;
    public int topFaceTexture;
    public int bottomFaceTexture;
    public int leftFaceTexture;
    public int rightFaceTexture;
    // The picture of the block in the toolbar and the inventory.
    public int iconTexture;

    /// <summary>
    /// Faces 0 to 5 follow VoxelData.faceChecks (back, front, top, bottom, left, right); 6 is the
    /// icon.
    /// </summary>
    public int GetTextureID(int faceIndex)
    {
        switch (faceIndex)
        {
            case 0:
                return backFaceTexture;
            case 1:
                return frontFaceTexture;
            case 2:
                return topFaceTexture;
            case 3:
                return bottomFaceTexture;
            case 4:
                return leftFaceTexture;
            case 5:
                return rightFaceTexture;
            case 6:
                return iconTexture;
            default:
                Debug.Log("Error in GetTextureID; invalid face index");
                return 0;
        }
    }
}
