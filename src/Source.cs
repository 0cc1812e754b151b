/*
 * Inventory slot icon. Pressing it selects item_id in the inventory, and Start cuts that block's
 * texture out of the world's tool atlas to use as the Image sprite.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class Source : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] int item_id=0;
    
    
    public Inventory inv;
    [SerializeField] LoadWorld world;
    public void OnPointerDown(PointerEventData data){
        inv.setItem(item_id);
    }

    void Start(){

        
        int id = world.blocktypes[item_id].GetTextureID(6);
        // Turns the atlas index into a row offset (x) and a column offset (y), each scaled to the
        // normalized tile size.
        float x = id / VoxelData.TextureAtlasSizeInBlocks;
        float y = id - (x * VoxelData.TextureAtlasSizeInBlocks);
        y *= VoxelData.NormalizedBlockTextureSize;
        x *= VoxelData.NormalizedBlockTextureSize;
        // Flips the row so it counts from the bottom edge, as the pixel Rect given to
        // Sprite.Create does.
        x = 1f - x - VoxelData.NormalizedBlockTextureSize;
        transform.GetComponent<UnityEngine.UI.Image>().sprite = (Sprite.Create(world.ToolTex,new Rect((int)(y * world.ToolTex.width), (int)(x * world.ToolTex.height), (int)(VoxelData.NormalizedBlockTextureSize * world.ToolTex.width), (int)(VoxelData.NormalizedBlockTextureSize * world.ToolTex.height)),new Vector2(.5f,.5f),50));
       
    }
}
