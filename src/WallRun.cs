using System.Collections;
using UnityEngine;

/// <summary>
/// Lets the player body run along a wall in the air: lowered gravity, a force that holds it to
/// the wall, a camera tilt toward the wall and a wider field of view. Sits on the player body next
/// to PlayerMovement; child 1 is the orientation.
/// </summary>
public class WallRun : MonoBehaviour
{
    [Header("Detection")]
    [SerializeField] private float wallDistance = .7f;
    // Layer 8 holds the chunks, so only blocks count as walls.
    private int wallMask = 1 << 8;

    [Header("Wall Running")]
    [SerializeField] private float wallRunGravity = 3f;
    [SerializeField] private float wallRunJumpForce = 8f;
    // The value that noStickforce gives wallRunStickForce back.
    [SerializeField] private float stickForce = 20f;
    public float wallRunStickForce = 20f;
    // Respawn and StartPosition take the stick force away for this long.
    [SerializeField] private float noStickTime = .5f;
    // A launch pad can fire again after this long.
    [SerializeField] private float launchCooldown = .5f;
    // After a jump off the wall the run can't start again for this long, so it doesn't pull the
    // body straight back.
    [SerializeField] private float wallJumpCooldown = .3f;

    [Header("Camera")]
    [SerializeField] private float fov = 90f;
    [SerializeField] private float wallRunfov = 110f;
    [SerializeField] private float wallRunfovTime = 20f;
    [SerializeField] private float camTilt = 15f;
    [SerializeField] private float camTiltTime = 20f;

    public float tilt;

    public bool isWallRunning;
    public bool wallLeft;
    public bool wallRight;

    private RaycastHit leftWallHit;
    private RaycastHit rightWallHit;
    private float wallJumpTimer;

    private Transform orientation;
    private Rigidbody rb;
    private PlayerMovement pm;
    private Camera cam;
    private KeyCode jumpKey = KeyCode.Space;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        pm = GetComponent<PlayerMovement>();
        orientation = transform.GetChild(1);
        // The camera holder is the Player root's child 2, its camera child 0.
        cam = transform.parent.GetChild(2).GetChild(0).GetComponent<Camera>();
        // The same jump key as PlayerMovement, which may be rebound in the settings.
        if (PlayerPrefs.HasKey("jumpKey"))
        {
            jumpKey = (KeyCode)PlayerPrefs.GetInt("jumpKey");
        }
    }

    void CheckWall()
    {
        wallLeft = Physics.Raycast(transform.position, -orientation.right, out leftWallHit, wallDistance, wallMask);
        wallRight = Physics.Raycast(transform.position, orientation.right, out rightWallHit, wallDistance, wallMask);
    }

    void Update()
    {
        // Nothing moves while the game is paused or a menu is open.
        if (Time.timeScale == 0)
        {
            return;
        }
        CheckWall();
        if (wallJumpTimer > 0)
        {
            wallJumpTimer -= Time.deltaTime;
        }

        if ((wallLeft || wallRight) && !pm.isGrounded && Input.GetAxisRaw("Vertical") > 0 && wallJumpTimer <= 0)
        {
            StartWallRun();
        }
        else
        {
            StopWallRun();
        }
    }

    void StartWallRun()
    {
        isWallRunning = true;
        // PlayerMovement leaves gravity alone while the run lasts and sets -30 again after it.
        Physics.gravity = new Vector3(0, -wallRunGravity, 0);

        Vector3 wallNormal = wallLeft ? leftWallHit.normal : rightWallHit.normal;
        rb.AddForce(-wallNormal * wallRunStickForce, ForceMode.Force);

        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, wallRunfov, wallRunfovTime * Time.deltaTime);
        // A positive roll leans the view to the left, so the view leans toward the wall.
        if (wallLeft)
        {
            tilt = Mathf.Lerp(tilt, camTilt, camTiltTime * Time.deltaTime);
        }
        else
        {
            tilt = Mathf.Lerp(tilt, -camTilt, camTiltTime * Time.deltaTime);
        }

        if (Input.GetKeyDown(jumpKey))
        {
            // Up and away from the wall, from no vertical speed, like PlayerMovement's jump.
            Vector3 wallRunJumpDirection = transform.up + wallNormal;
            rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
            rb.AddForce(wallRunJumpDirection * wallRunJumpForce, ForceMode.Impulse);
            // The run ends next frame; isWallRunning stays true in this one, so PlayerMovement
            // doesn't spend a jump of its own on the same key press.
            wallJumpTimer = wallJumpCooldown;
        }
    }

    void StopWallRun()
    {
        isWallRunning = false;
        // PlayerLook eases the field of view back only in build mode, so it is done here too.
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, fov, wallRunfovTime * Time.deltaTime);
        tilt = Mathf.Lerp(tilt, 0, camTiltTime * Time.deltaTime);
    }

    /// <summary>
    /// Started by Respawn and StartPosition after they set wallRunStickForce to 0, so a fresh start
    /// isn't pulled to a wall at once.
    /// </summary>
    public IEnumerator noStickforce()
    {
        yield return new WaitForSeconds(noStickTime);
        wallRunStickForce = stickForce;
    }

    /// <summary>
    /// Started by PlayerMovement when a launch pad fires; lets a pad fire again after the wait.
    /// </summary>
    public IEnumerator justlaunched()
    {
        yield return new WaitForSeconds(launchCooldown);
        GetComponent<PlayerMovement>().justlaunched = false;
    }
}
