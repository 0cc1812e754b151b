/*
 * A hotbar slot holding a block ID: clicking it gives the ID to Inventory and empties it, and
 * Inventory later drops held IDs into slots under the cursor. ChangeItem sets the icon from the
 * tool atlas and mirrors the slot row into MenuFunctions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Slot : MonoBehaviour, IPointerDownHandler
{
    public int item;
    public Inventory invscript;
    public LoadWorld world;
    public Raycast raycast;
    public MenuFunctions mf;
    public void OnPointerDown(PointerEventData data)
    {
        print("pointerdown");
        invscript.setItem(item);
        ChangeItem(0,false);
    }
    public void ChangeItem(int id, bool load)
    {
        item = id;
        int tid = world.blocktypes[id].GetTextureID(6);
        // x becomes the atlas row and y the column, scaled to 0..1; with an integer atlas size of
        // 4, tid 6 gives row 1, column 2. Row is flipped because texture rects count from the
        // bottom.
        float x = tid / VoxelData.TextureAtlasSizeInBlocks;
        float y = tid - (x * VoxelData.TextureAtlasSizeInBlocks);
        y *= VoxelData.NormalizedBlockTextureSize;
        x *= VoxelData.NormalizedBlockTextureSize;
        x = 1f - x - VoxelData.NormalizedBlockTextureSize;
        GetComponent<Image>().sprite = Sprite.Create(world.ToolTex, new Rect((int)(y * world.ToolTex.width), (int)(x * world.ToolTex.height), (int)(VoxelData.NormalizedBlockTextureSize * world.ToolTex.width), (int)(VoxelData.NormalizedBlockTextureSize * world.ToolTex.height)), new Vector2(0.5f, 0.5f), 50f);
        // Unless loading, copies the first nine sibling slots into mf.slots and refreshes the
        // Raycast UI.
        if (!load)
        {
            Transform parent = transform.parent;
            mf.slots[0] = parent.GetChild(0).GetComponent<Slot>().item;
            mf.slots[1] = parent.GetChild(1).GetComponent<Slot>().item;
            mf.slots[2] = parent.GetChild(2).GetComponent<Slot>().item;
            mf.slots[3] = parent.GetChild(3).GetComponent<Slot>().item;
            mf.slots[4] = parent.GetChild(4).GetComponent<Slot>().item;
            mf.slots[5] = parent.GetChild(5).GetComponent<Slot>().item;
            mf.slots[6] = parent.GetChild(6).GetComponent<Slot>().item;
            mf.slots[7] = parent.GetChild(7).GetComponent<Slot>().item;
            mf.slots[8] = parent.GetChild(8).GetComponent<Slot>().item;
            raycast.updateUI();

        }
    }
}
