/*
 * Edits blocks from the builder's view. A hotbar slot from 1 to 9 is chosen by scroll wheel or
 * number keys. Each frame a ray from the camera places the highlight cube on the block under the
 * crosshair. Left click removes, right click places and middle click picks a block in the chunk
 * that was hit. Holding a button repeats its action once its timer passes resettime. Slot contents
 * come from MenuFunctions.slots and names from the world's block types, and in startblock mode
 * slots holding ID 7 are stepped over.
 */
using UnityEngine;
using TMPro;

public class Raycast : MonoBehaviour
{
    public Camera cam;
    public float range;
    public GameObject Block;
    /// <summary>
    /// One-based slot number from 1 to 9; it is always reduced by one before indexing slots.
    /// </summary>
    private int selectedblock = 1;
    private MenuFunctions mf;
    public LoadWorld world;
    public TextMeshProUGUI blockText;
    private float timer0;
    private float timer1;
    public float resettime;
    public RectTransform selectedblocksprite;
    private AudioSource source;

    // Start is called before the first frame update
    void Start()
    {
        source = GetComponent<AudioSource>();
        mf = transform.GetComponentInParent<MenuFunctions>();
        // Layer 2 is Unity's built-in Ignore Raycast layer, so the highlight cube does not stop
        // the aiming ray.
        Block.layer = 2;
        updateUI();
    }

    // Update is called once per frame
    void Update()
    {
        if (!mf.paused)
        {
            if (Input.GetAxis("Mouse ScrollWheel") > 0f)
            {
                // Scrolling up wraps 9 to 1, then in startblock mode moves one more slot if the
                // new one holds ID 7.
                if (selectedblock == 9)
                {
                    selectedblock = 1;
                }
                else
                {
                    selectedblock++;
                }
                if (world.startblock && mf.slots[selectedblock-1] == 7)
                {
                    if (selectedblock == 9)
                    {
                        selectedblock = 1;
                    }
                    else
                    {
                        selectedblock++;
                    }
                }
                updateUI();
            }
            // Scrolling down has no skip of its own; updateUI steps back past an ID 7 slot
            // instead.
            if (Input.GetAxis("Mouse ScrollWheel") < 0f)
            {
                if (selectedblock == 1)
                {
                    selectedblock = 9;
                }
                else
                {
                    selectedblock--;
                }
                updateUI();
            }
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                selectedblock = 1;
                updateUI();
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                selectedblock = 2;
                updateUI();
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                selectedblock = 3;
                updateUI();
            }
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                selectedblock = 4;
                updateUI();
            }
            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                selectedblock = 5;
                updateUI();
            }
            if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                selectedblock = 7;
                updateUI();
            }
            if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                selectedblock = 6;
                updateUI();
            }
            if (Input.GetKeyDown(KeyCode.Alpha8))
            {
                selectedblock = 8;
                updateUI();
            }
            if (Input.GetKeyDown(KeyCode.Alpha9))
            {
                selectedblock = 9;
                updateUI();
            }
            // Both 9 and 0 select the last slot.
            if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                selectedblock = 9;
                updateUI();
            }
        }
        RaycastHit hit;
        // With no layer mask the ray hits any collider in range except those on Ignore Raycast;
        // when nothing is in range the highlight is hidden.
        if (Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, range))
        {
            if (!mf.paused && !mf.inventoryenabled)
            {
                var Chunkscript = hit.transform.GetComponent<Chunk>();
                // Stepping back a thousandth along the normal lands inside the hit block, and
                // flooring gives its corner; e.g. a top-face hit at (3.2, 5.0, 7.8) becomes (3.2,
                // 4.999, 7.8), then (3, 4, 7).
                Vector3 lookingatblock = hit.point - (hit.normal / 1000);

                lookingatblock.x = Mathf.FloorToInt(lookingatblock.x);
                lookingatblock.y = Mathf.FloorToInt(lookingatblock.y);
                lookingatblock.z = Mathf.FloorToInt(lookingatblock.z);

                Block.SetActive(true);
                // Half a unit on each axis centres the highlight on the block.
                Block.transform.position = lookingatblock + new Vector3(0.5f, 0.5f, 0.5f);
                if (Input.GetMouseButtonDown(0))
                {
                    Leftclick(lookingatblock, Chunkscript);
                }
                // After the initial press, a held button repeats roughly every resettime seconds,
                // because each action resets its timer to 0.
                if (Input.GetMouseButton(0))
                {
                    if (timer0 > resettime)
                    {
                        Leftclick(lookingatblock, Chunkscript);
                    }
                    else
                    {
                        timer0 += Time.deltaTime;
                    }
                }
                if (Input.GetMouseButtonDown(1))
                {
                    Rightclick(Chunkscript, lookingatblock, hit);
                }
                if (Input.GetMouseButton(1))
                {
                    if (timer1 > resettime)
                    {
                        Rightclick(Chunkscript, lookingatblock, hit);
                    }
                    else
                    {
                        timer1 += Time.deltaTime;
                    }
                }
                if (Input.GetMouseButtonDown(2))
                {
                    Middleclick(Chunkscript, lookingatblock);
                }
            }
        }
        else
        { 
            Block.SetActive(false); 
        }
    }


    /// <summary>
    /// Picks the looked-at block: selects the first slot already holding its ID, or otherwise
    /// writes the ID into the current slot through a Slot component reached by a fixed child path
    /// from this object's parent.
    /// </summary>
    private void Middleclick(Chunk Chunkscript, Vector3 lookingatblock)
    {
        bool oldslotfound = false;
        for (int i = 0; i < mf.slots.Length; i++)
        {
            if (mf.slots[i] == Chunkscript.Checkvoxel(lookingatblock).BlockID)
            {
                selectedblock = i +1;
                updateUI();
                oldslotfound = true;
                break;
            }
        }
        if (!oldslotfound)
        {
            transform.parent.GetChild(3).GetChild(1).GetChild(3).GetChild(1).GetChild(0).GetChild(selectedblock-1).GetComponent<Slot>().ChangeItem(Chunkscript.Checkvoxel(lookingatblock).BlockID, false);
        }
    }

    private void Leftclick(Vector3 lookingatblock, Chunk Chunkscript)
    {
        // Removal plays the clip at normal pitch and placement at 1.25, so the two sound
        // different.
        source.pitch = 1;
        source.PlayOneShot(source.clip);
        timer0 = 0;
        Chunkscript.removeblock(lookingatblock);
    }

    private void Rightclick(Chunk Chunkscript, Vector3 lookingatblock, RaycastHit hit)
    {
        source.pitch = 1.25f;
        source.PlayOneShot(source.clip);
        timer1 = 0;

        Vector3 placelocation;

        // Against a block with ID 6 the spot comes from slopecast; otherwise it lies 1/1.1 of a
        // unit out along the normal, e.g. a top face at y = 5 gives 5.909, which floors to cell 5,
        // the one above the hit block.
        if (Chunkscript.Checkvoxel(lookingatblock).BlockID == 6)
        {
            placelocation = slopecast();
        }
        else
        {
            placelocation = hit.point + (hit.normal / 1.1f);
        }
        
        placelocation.x = Mathf.FloorToInt(placelocation.x);
        placelocation.y = Mathf.FloorToInt(placelocation.y);
        placelocation.z = Mathf.FloorToInt(placelocation.z);

        // Rotation 0 to 3 comes from the horizontal direction from the hit point back to this
        // object: the larger of x and z decides, and its sign picks the value, e.g. (0.8, 0, -0.3)
        // gives 3; an exact tie stays 0.
        byte rotation = 0;
        Vector3 relative = (this.transform.position - hit.point).normalized ;
        relative.y = 0;

        if (Mathf.Abs(relative.x) > Mathf.Abs(relative.z))
        {
            if (Mathf.Sign(relative.x) == -1)
            {  
                rotation = 2;
            }
            else if (Mathf.Sign(relative.x) == 1)
            {
                rotation = 3;
            }
        }
        else if (Mathf.Abs(relative.z) > Mathf.Abs(relative.x))
        {
            if (Mathf.Sign(relative.z) == -1)
            {
                rotation = 0;
            }
            else if (Mathf.Sign(relative.z) == 1)
            {
                rotation = 1;
            }
        }


        Chunkscript.addblock(placelocation, (byte)mf.slots[selectedblock-1],rotation);
        updateUI();
    }

    /// <summary>
    /// First backs off from a slot holding ID 7 in startblock mode, wrapping 1 to 9; the marker
    /// then moves 105 units per slot from -420, e.g. slot 3 sits at -210.
    /// </summary>
    public void updateUI()
    {
        if (world.startblock && mf.slots[selectedblock - 1] == 7)
        {
            if (selectedblock == 1)
            {
                selectedblock = 9;
            }
            else
            {
                selectedblock--;
            }
        } 
        blockText.text = world.blocktypes[mf.slots[selectedblock-1]].blockName;
        selectedblocksprite.localPosition = new Vector3(-420 + (selectedblock - 1) * 105, 50, 0f);
    }

    /// <summary>
    /// Moves the highlight cube to layer 8 so a second ray can hit it, returns that hit point and
    /// restores layer 2; if the ray misses, the zero vector comes back.
    /// </summary>
    private Vector3 slopecast()
    {
        Block.layer = 8;
        RaycastHit rhit;
        Physics.Raycast(cam.transform.position, cam.transform.forward, out rhit, range);
        Block.layer = 2;
        return rhit.point;
    }
}
