/*
 * Drives a rigidbody player through a voxel level. Update reads input, sphere-casts down into
 * chunks to detect ground, and sets drag, target speed, jumps and gravity, while FixedUpdate
 * applies movement forces from the direction Update computed. Block IDs under or touching the
 * player trigger checkpoints, death, finish, launch pads, ladders, boost and vanishing clouds. Die
 * and Finish pause time and restore removed clouds, while Respawn, StartPosition and Build undo
 * the pause and reset physics, cursor and menus. State is shared with WallRun, Grapple and
 * LoadWorld through their fields.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{

    [SerializeField] private LoadWorld world;
    
    /// <summary>
    /// Position Respawn teleports to. resetMovement and StartPosition set it to the world's start
    /// block, and standing on block 4 moves it above that block.
    /// </summary>
    private Vector3 respawn;

    /// <summary>
    /// Guards the block 10 launch pad so an ongoing collision does not re-apply the impulse each
    /// physics step; this class sets it false only in Start.
    /// </summary>
    public bool justlaunched;  //hopefully fixes bug where player doesnt got slidetime

    [Header("Movement")]
    public float moveSpeed = 6f;
    /// <summary>
    /// Scales the movement force in the air, and also on ice and while grounded and grappling in
    /// MovePlayer.
    /// </summary>
    [SerializeField] private float airMultiplier = .4f;

    private Transform orientation;

    //SPRINTING
    [Header("Sprinting")]
    [SerializeField] private float walkSpeed = 6f;
    /// <summary>
    /// Targets that ControlSpeed eases moveSpeed toward, with acceleration * deltaTime as the Lerp
    /// factor; at 60 fps and 10 that closes about a sixth of the gap per frame.
    /// </summary>
    [SerializeField] private float sprintSpeed = 12f, wallRunSpeed = 18f, acceleration = 10f;
    WallRun Wallrunscript;

    /// <summary>
    /// True while the latest layer 8 contact was block 9; ControlSpeed then aims for 1.5 times each
    /// target speed.
    /// </summary>
    private bool boostblock;

    //JUMPING

    [Header("Jumping")]
    [SerializeField] private float jumpForce = 5f;
    /// <summary>
    /// Delay after a ground jump during which the ground check may not restore firstjump, so the
    /// frames before leaving the ground grant no second ground jump.
    /// </summary>
    public float not_jump_time = 0.1f;
    public bool dont_reset_firstjump;
    /// <summary>
    /// The air jump, refilled while grounded, wall running or on a ladder, and usable only when
    /// world.doublejumpON is set.
    /// </summary>
    public bool doubleJumps = true;

    //KEYBINDS
    [Header("Keybinds")]
    [SerializeField] private KeyCode jumpKey = KeyCode.Space; 
    [SerializeField] private KeyCode sprintKey = KeyCode.LeftShift, slideKey = KeyCode.LeftControl;

    //SLIDING
    [Header("Sliding")]
    [SerializeField] private bool isSliding;
    [SerializeField] private float slideForce;
    [SerializeField] private float slideDrag, iceDrag;

    /// <summary>
    /// Set when the block under the ground check has ID 18; selects iceDrag and the reduced ice
    /// force.
    /// </summary>
    bool StandingOnIce = false;

    float horizontalMovement, verticalMovement;

    //ISGROUNDED
    [Header("Ground Detection")]
    [SerializeField] private Transform groundCheck;
    [SerializeField] private LayerMask groundMask; 
    public bool isGrounded;
    [Header("Drag")]
    [SerializeField] private float groundDrag = 6f;
    [SerializeField] private float airDrag = 2f, groundDistance = 0.2f;
    Vector3 moveDirection, slopeMoveDirection;
    Rigidbody rb;

    /// <summary>
    /// OnSlope writes slopeHit, and Update reuses its normal to project moveDirection; hit holds
    /// the latest ground sphere cast.
    /// </summary>
    RaycastHit slopeHit, hit;

    MenuFunctions menuFunctions;

    GameObject deathmenu, crosshair , FinishMenu;

    [SerializeField] private Transform camera;

    private Grapple grapple;

    public float launchpadforce;

    private bool touchingladder;

    /// <summary>
    /// Casts 1 unit down from the player's pivot; any surface whose normal is not exactly straight
    /// up counts as a slope, and no hit counts as flat.
    /// </summary>
    private bool OnSlope()
    {
        if (Physics.Raycast(transform.position, Vector3.down, out slopeHit, 1f))
        {
            if(slopeHit.normal != Vector3.up)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Cloud blocks the player has made vanish; ReAddClouds puts each back as block 11 and empties
    /// the list.
    /// </summary>
    List<TempBlock> removedClouds = new List<TempBlock>();

    /// <summary>
    /// Delay handed to Chunk.RemoveCloud for each touched cloud.
    /// </summary>
    public float cloudtimer = 3;


    /// <summary>
    /// Pairs a removed cloud's floored block position with the chunk it came from, so it can be
    /// restored in that chunk.
    /// </summary>
    public class TempBlock
    {
        public Vector3 position;
        public Chunk chunk;

        public void init(Vector3 pos, Chunk removedFrom)
        {
            position = pos;
            chunk = removedFrom;
        }
    }

    private void Start()
    {
        justlaunched = false;
        // Gravity is global to the physics scene; 30 downward instead of Unity's default 9.81.
        Physics.gravity = new Vector3(0, -1, 0) * 30;
        menuFunctions = transform.GetComponentInParent<MenuFunctions>();
        // Menus and crosshair are found by child index 0, 1 and 3 under the parent's fourth child,
        // so reordering that hierarchy breaks these lookups.
        deathmenu = transform.parent.GetChild(3).GetChild(0).gameObject;
        crosshair = transform.parent.GetChild(3).GetChild(1).gameObject;
        FinishMenu = transform.parent.GetChild(3).GetChild(3).gameObject;
        orientation = transform.GetChild(1);
        grapple = transform.GetComponent<Grapple>();
        Wallrunscript = transform.GetComponent<WallRun>();
        rb = transform.GetComponent<Rigidbody>();
        // Keeps the physics engine from tipping the player over.
        rb.freezeRotation = true;
        // Key bindings changed in the settings.
        if (PlayerPrefs.HasKey("jumpKey")) jumpKey = (KeyCode)PlayerPrefs.GetInt("jumpKey");
        if (PlayerPrefs.HasKey("sprintKey")) sprintKey = (KeyCode)PlayerPrefs.GetInt("sprintKey");
        if (PlayerPrefs.HasKey("slideKey")) slideKey = (KeyCode)PlayerPrefs.GetInt("slideKey");
    }

    /// <summary>
    /// Repeats every lookup from Start, so it works whether or not Start has run, then zeroes
    /// velocities and input direction; unlike StartPosition it does not move the player.
    /// </summary>
    public void resetMovement()
    {
        respawn = world.startblockpos;
        menuFunctions = transform.GetComponentInParent<MenuFunctions>();
        deathmenu = transform.parent.GetChild(3).GetChild(0).gameObject;
        crosshair = transform.parent.GetChild(3).GetChild(1).gameObject;
        FinishMenu = transform.parent.GetChild(3).GetChild(3).gameObject;
        orientation = transform.GetChild(1);
        grapple = transform.GetComponent<Grapple>();
        Wallrunscript = transform.GetComponent<WallRun>();
        rb = transform.GetComponent<Rigidbody>();
        rb.freezeRotation = true;

        rb.velocity = new Vector3(0, 0, 0);
        rb.angularVelocity = new Vector3(0, 0, 0);
        moveDirection = new Vector3(0, 0, 0);
    }
    private void Update()
    {
        //gravity
        if (touchingladder)
        {
            // Ladders switch off gravity; holding jump then pushes up with acceleration 5.
            Physics.gravity = Vector3.zero;
        }
        else if (!Wallrunscript.isWallRunning)
        {
            // During a wall run gravity is left as it is, so any value set elsewhere persists.
            Physics.gravity = new Vector3(0, -30, 0);
        }

        //sprinting
        sprinting = Input.GetKey(sprintKey);

        // Falling more than two chunk sizes below y 0 counts as death.
        if (transform.position.y < -(2 *VoxelData.ChunkSize))
        {
            Die();
        }

            //Ground checking
        if (Time.timeScale == 1)
        {
            // Ground checks run only at timeScale 1, so while Die or Finish has paused the game no
            // block effects retrigger.
            if (Physics.SphereCast(groundCheck.position, 0.15f, Vector3.down, out hit, groundDistance, groundMask))
            {
                Chunk chunk = hit.transform.GetComponent<Chunk>();
                // Stepping one normal back from the contact lands inside the hit block; a top face
                // at y 5 with normal up gives y 4.
                Vector3 hitpoint = hit.point - hit.normal;
                byte blockID = chunk.Checkvoxel(hitpoint).BlockID;
                // Block 0 counts as ground, as does any type flagged ground.
                if (world.blocktypes[blockID].ground || blockID == 0)
                {
                    // While dont_reset_firstjump is set after a jump, touching ground does not
                    // refill the first jump.
                    if (!dont_reset_firstjump)
                    {
                        firstjump = true;
                    }
                    isGrounded = true;
                }
                else
                {
                    isGrounded = false;
                }
                // Checkpoint block: floors to the block corner, then adds 0.5 to centre it and 2
                // to stand above it; hitpoint (3.7, 4.2, -1.3) gives respawn (3.5, 6, -1.5).
                if (blockID == 4)
                {
                    hitpoint.x = Mathf.FloorToInt(hitpoint.x);
                    hitpoint.y = Mathf.FloorToInt(hitpoint.y);
                    hitpoint.z = Mathf.FloorToInt(hitpoint.z);
                    respawn = hitpoint + new Vector3(0.5f, 2, 0.5f);
                }
                // Block 2 kills from below; block 3 kills on any contact in OnCollisionStay.
                if (blockID == 2)
                {
                    Die();
                }
                if (blockID == 18)
                {
                    StandingOnIce = true;
                }
                else
                {
                    StandingOnIce = false;
                }
            }
            else if (grapple.IsGrappling())
            {
                // With no ground below, grappling counts as grounded and restores the first jump.
                isGrounded = true;
                firstjump = true;
            }
            else
            {
                isGrounded = false;
                StandingOnIce = false;
            }
            if (isGrounded || Wallrunscript.isWallRunning || touchingladder)
            {
                doubleJumps = true;
            }
            // Sliding needs the key held and ground; pressing the key squashes the player to 0.35
            // high and starts SlideBoost, which waits for ground itself.
            isSliding = Input.GetKey(slideKey) && isGrounded;
            if (Input.GetKeyDown(slideKey))
            {
                StartCoroutine(SlideBoost());
                transform.localScale = new Vector3(.75f, .35f, .75f);
            }
            if (Input.GetKeyUp(slideKey))
            {
                transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            }
        }

        MyInput();
        ControlDrag();
        ControlSpeed();
        // A press first spends firstjump and blocks its refill for not_jump_time; once that is
        // spent, it spends the double jump if the world allows it. Neither works on a ladder.
        if (Input.GetKeyDown(jumpKey) && !touchingladder)
        {
            if(firstjump==true)
            {
                Jump();
                firstjump = false;
                dont_reset_firstjump = true;
                // Invoke looks the method up by its name string, so renaming DonResetJump silently
                // stops the refill block from ending.
                Invoke("DonResetJump", not_jump_time);
            }
            else if (doubleJumps == true&&world.doublejumpON)
            {
                Jump();
                doubleJumps = false;
            }
        }
        if (Input.GetKey(jumpKey) && touchingladder)
        {  
            rb.AddForce(Vector3.up * 5, ForceMode.Acceleration);
        }
        // Projects input onto the surface last seen by OnSlope; MovePlayer uses this on slopes.
        slopeMoveDirection = Vector3.ProjectOnPlane(moveDirection, slopeHit.normal);

    }



    /// <summary>
    /// Ground jump available; set by the ground check or grappling, cleared by jumping and by
    /// launch pads.
    /// </summary>
    public bool firstjump;

    public bool sprinting = false;
    private void DonResetJump()
    {
        dont_reset_firstjump = false;
    }

    private void MyInput()
    {
        horizontalMovement = Input.GetAxisRaw("Horizontal");
        verticalMovement = Input.GetAxisRaw("Vertical");

        // Raw keyboard axes are -1, 0 or 1, so a diagonal has length about 1.41; MovePlayer
        // normalizes before scaling.
        moveDirection = orientation.forward * verticalMovement + orientation.right * horizontalMovement;
    }

    void Jump()
    {
        // Jumping does nothing during a wall run. Vertical velocity is zeroed first, so each jump
        // gets the same lift whatever the fall speed.
        if (Wallrunscript.isWallRunning == false) 
        { 
            rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
            rb.AddForce(transform.up * jumpForce, ForceMode.Impulse);
        }
    }
    /// <summary>
    /// In the air without a wall run no branch matches, so moveSpeed keeps its last value; on a
    /// boost block, sprint aims at 18 and wall run at 27 with the defaults.
    /// </summary>
    void ControlSpeed()
    {
        if (boostblock)
        {
            if (Wallrunscript.isWallRunning)
            {
                moveSpeed = Mathf.Lerp(moveSpeed, wallRunSpeed*1.5f, acceleration * Time.deltaTime);
            }
            else if (Input.GetKey(sprintKey) && isGrounded)
            {
                moveSpeed = Mathf.Lerp(moveSpeed, sprintSpeed * 1.5f, acceleration * Time.deltaTime);
            }
            else if (!Input.GetKey(sprintKey) && isGrounded)
            {
                moveSpeed = Mathf.Lerp(moveSpeed,walkSpeed * 1.5f, acceleration * Time.deltaTime);
            }
        }
        else
        {
            if (Wallrunscript.isWallRunning)
            {
                moveSpeed = Mathf.Lerp(moveSpeed, wallRunSpeed, acceleration * Time.deltaTime);
            }
            else if (Input.GetKey(sprintKey) && isGrounded)
            {
                moveSpeed = Mathf.Lerp(moveSpeed, sprintSpeed, acceleration * Time.deltaTime);
            }
            else if (!Input.GetKey(sprintKey) && isGrounded)
            {
                moveSpeed = Mathf.Lerp(moveSpeed, walkSpeed, acceleration * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Drag priority: sliding or grappling use slideDrag, then grounded picks iceDrag or
    /// groundDrag, otherwise airDrag.
    /// </summary>
    void ControlDrag()
    {
        if (isSliding)
        {
            rb.drag = slideDrag;
        }
        else if (grapple.IsGrappling()) 
        {
            rb.drag = slideDrag;
        }
        else if(isGrounded)
        {
            if (StandingOnIce)
            {
                rb.drag = iceDrag;
            }
            else { rb.drag = groundDrag; }
            
        }
        else
        {
            rb.drag = airDrag;
        }
    }

    /// <summary>
    /// Forces are applied in the physics step using the direction, speed and flags that Update last
    /// set.
    /// </summary>
    private void FixedUpdate()
    {
        MovePlayer();
    }

    /// <summary>
    /// All forces use ForceMode.Acceleration, so mass has no effect. With moveSpeed 6 and
    /// airMultiplier 0.4, grapple gives 6 / 1.5 * 0.4 = 1.6, ice 6 / 3 * 0.4 = 0.8 and flat ground
    /// 6.
    /// </summary>
    private void MovePlayer()
    {
        if (!isSliding)
        {
            if (isGrounded)
            {

                if (grapple.IsGrappling())
                {
                    rb.AddForce(moveDirection.normalized * moveSpeed / 1.5f * airMultiplier, ForceMode.Acceleration);
                }
                else if (StandingOnIce)
                {
                    rb.AddForce(moveDirection.normalized * moveSpeed / 3 * airMultiplier, ForceMode.Acceleration);
                }
                else if (!OnSlope())
                {
                    rb.AddForce(moveDirection.normalized * moveSpeed, ForceMode.Acceleration);
                }
                else if (OnSlope())
                {
                    rb.AddForce(slopeMoveDirection.normalized * moveSpeed, ForceMode.Acceleration);
                }
            }
            else
            {
                rb.AddForce(moveDirection.normalized * moveSpeed * airMultiplier, ForceMode.Acceleration);
            }
        }
        else if (isGrounded && OnSlope())
        {
            // While sliding, input adds force only on slopes; on flat ground the slide relies on
            // SlideBoost's impulse and slideDrag.
            rb.AddForce(slopeMoveDirection.normalized * moveSpeed, ForceMode.Acceleration);
        }
    }
    /// <summary>
    /// Waits frame by frame until grounded, then gives one slideForce impulse along the input; with
    /// no input held the normalized direction is zero and nothing is pushed.
    /// </summary>
    private IEnumerator SlideBoost()
    {
        while (!isGrounded)
        {
            yield return null; // Wait until the player is grounded
        }

        rb.AddForce(moveDirection.normalized * slideForce, ForceMode.Impulse);
    }

    /// <summary>
    /// Full restart of a run: clears wall contact and grapple, teleports to the start block, zeroes
    /// the timer and unpauses. Starting from playmode 0 switches to 1.
    /// </summary>
    public void StartPosition()
    {
        world.targetmode = true;
        world.HitTarget();
        Wallrunscript.wallLeft = false;
        Wallrunscript.wallRight = false; 
        Wallrunscript.wallRunStickForce = 0;
        StartCoroutine(Wallrunscript.noStickforce());
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        isSliding = false;
        grapple.StopGrapple();
        transform.position = world.startblockpos;
        respawn = world.startblockpos; 
        moveDirection = new Vector3(0,0,0);
        rb.velocity = new Vector3(0, 0, 0);
        rb.angularVelocity = new Vector3(0, 0, 0);
        deathmenu.SetActive(false);
        FinishMenu.SetActive(false);
        crosshair.SetActive(true);
        Physics.gravity = new Vector3(0, -1, 0) * 30;
        world.timer = 0;
        if (world.playmode == 0)
        {
            world.playmode = 1;
        }
        Time.timeScale = 1;

    }

    /// <summary>
    /// Returns to the last checkpoint and unpauses, but leaves the timer, the finish menu and
    /// playmode unchanged.
    /// </summary>
    public void Respawn()
    {
        Wallrunscript.wallLeft = false;
        Wallrunscript.wallRight = false;
        Wallrunscript.wallRunStickForce = 0;
        StartCoroutine(Wallrunscript.noStickforce());
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        isSliding= false;
        grapple.StopGrapple();
        transform.position = respawn;
        moveDirection = new Vector3(0, 0, 0);
        rb.velocity = new Vector3(0, 0, 0);
        rb.angularVelocity = new Vector3(0, 0, 0);
        deathmenu.SetActive(false);
        crosshair.SetActive(true);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Leaves play via menuFunctions.SwitchPlayer and sets playmode 0, unpausing so building runs
    /// at normal time.
    /// </summary>
    public void Build()
    {
        Time.timeScale = 1;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        crosshair.SetActive(true);
        FinishMenu.SetActive(false);
        menuFunctions.SwitchPlayer();
        world.playmode = 0;
        try
        {
            deathmenu.SetActive(false);
        }
        catch
        {
            Debug.LogError("Cant find deathmenu for some reason");
        }
    }

    /// <summary>
    /// Restores clouds, pauses with timeScale 0, frees the cursor and shows the death menu; Respawn
    /// or StartPosition resumes.
    /// </summary>
    void Die()
    {
        ReAddClouds();
        world.targetmode = true;
        world.HitTarget();
        Time.timeScale = 0;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        deathmenu.SetActive(true); 
        crosshair.SetActive(false);
    }

    /// <summary>
    /// Runs every physics step while touching a layer 8 collider. It takes the middle contact,
    /// steps half a normal back into the touched block and floors it; contact (2.0, 5.0, 3.4) with
    /// normal up gives (2, 4, 3).
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.layer == 8)
        {
            var contact = collision.contacts[collision.contactCount / 2];
            Vector3 blockpos = contact.point - (contact.normal/2);
            blockpos.x = Mathf.FloorToInt(blockpos.x);
            blockpos.y = Mathf.FloorToInt(blockpos.y);
            blockpos.z = Mathf.FloorToInt(blockpos.z);
            Chunk chunk = collision.transform.GetComponent<Chunk>();
            
            // Block 6 at the raw contact point skips all block effects and only clears the boost.
            if (chunk.Checkvoxel(contact.point).BlockID!= 6)
            {

                if (chunk != null)
                {
                    byte blockID = chunk.Checkvoxel(blockpos).BlockID;
                    if (blockID == 3)
                    {
                        Die();
                    }
                    if (blockID == 5)
                    {
                        Finish();
                    }
                    // Launch pad: impulse along the contact normal times launchpadforce; clearing
                    // firstjump stops a ground jump from following it.
                    if (blockID == 10 && !justlaunched)
                    {
                        justlaunched = true;
                        StartCoroutine(Wallrunscript.justlaunched());
                        rb.AddForce(contact.normal * launchpadforce, ForceMode.Impulse);
                        firstjump = false;
                    }
                    // Cloud: schedules its removal after cloudtimer and records the block so
                    // ReAddClouds can restore it.
                    if (blockID == 11)
                    {
                        if (removedClouds.Count >= 0)
                        {
                            removedClouds.Add(new TempBlock());
                            StartCoroutine(chunk.RemoveCloud(blockpos, cloudtimer));
                            removedClouds[removedClouds.Count - 1].init(blockpos, chunk);
                        }
                        else
                        {
                            removedClouds.Add(new TempBlock());
                            StartCoroutine(chunk.RemoveCloud(blockpos, cloudtimer));
                            removedClouds[removedClouds.Count - 1].init(blockpos, chunk);
                        }


                    }




                    // Ladder and boost reflect only the block in the latest processed contact;
                    // OnCollisionExit also clears both.
                    if (blockID == 12)
                    {
                        touchingladder = true;
                    }
                    else
                    {
                        touchingladder = false;
                    }

                    if (blockID == 9)
                    {
                        boostblock = true;
                    }
                    else
                    {
                        boostblock = false;
                    }
                    


                }
            }
            else
            {
                boostblock = false;
                print("touching slideblock");
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.collider.gameObject.layer == 8)
        {
            boostblock = false;
            touchingladder = false;
        }
    }

    /// <summary>
    /// For each entry, restores block 11 and calls StopAllCoroutines, which halts pending cloud
    /// removals and the WallRun coroutines started from this component; the list is then replaced.
    /// </summary>
    public void ReAddClouds()
    {
        for(int i = 0;i < removedClouds.Count; i++)
        {
            removedClouds[i].chunk.addblock(removedClouds[i].position,11,0);
            StopAllCoroutines();
        }

        removedClouds = new List<TempBlock>();
    }

    /// <summary>
    /// Acts only at timeScale 1, so further finish contacts while paused do nothing. playmode 1
    /// keeps the best time in world.besttime, with -1 meaning none; playmode 0 returns to building;
    /// other modes store it in PlayerPrefs under the world name plus HighScore.
    /// </summary>
    public void Finish()
    {
        ReAddClouds();
        world.HitTarget();
        world.targetmode = true;
        if (Time.timeScale == 1)
        {
            if (world.playmode == 1)
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
                Time.timeScale = 0;
                world.playmode = 0;
                crosshair.SetActive(false);
                FinishMenu.SetActive(true);
                if (world.timer < world.besttime || world.besttime == -1)
                {
                    print("new best time");
                    world.besttime = world.timer;
                }

                // Shows time and best to one decimal, e.g. 12.34 becomes 12.3, as "12.3/10.1".
                FinishMenu.transform.GetChild(3).GetComponent<TMP_Text>().text = (Mathf.Round(world.timer*10)/10)+ "/" + (Mathf.Round(world.besttime * 10) / 10);
            }
            else if (world.playmode == 0)
            {
                deathmenu.SetActive(false);
                crosshair.SetActive(true);
                FinishMenu.SetActive(false);
                menuFunctions.SwitchPlayer();
            }
            else
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
                Time.timeScale = 0;
                crosshair.SetActive(false);
                FinishMenu.SetActive(true);
                if (PlayerPrefs.HasKey(world.worldname + "HighScore"))
                {
                    if (PlayerPrefs.GetFloat(world.worldname + "HighScore") > world.timer)
                    {
                        print("new best time");
                        PlayerPrefs.SetFloat(world.worldname + "HighScore", world.timer);
                    }
                }
                else
                {
                    PlayerPrefs.SetFloat(world.worldname + "HighScore", world.timer);
                }
                FinishMenu.transform.GetChild(3).GetComponent<TMP_Text>().text = (Mathf.Round(world.timer * 10) / 10) + "/" + (Mathf.Round(PlayerPrefs.GetFloat(world.worldname + "HighScore") * 10) / 10);
            }
        }
    }
}
