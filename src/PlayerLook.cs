/*
 * Turns raw mouse motion into yaw and clamped pitch, applying both plus a roll tilt to this
 * camera, and the yaw alone to the orientation transform that movement reads. Sensitivity comes
 * from PlayerPrefs.
 */
using UnityEngine;

public class PlayerLook : MonoBehaviour
{
    public int sens = 100;

    [Header("References")]
    [SerializeField]
    private WallRun wallRun;
    [SerializeField]
    private Settings settings;
    public Transform orientation;

    private Camera cam;

    private float mouseX;
    private float mouseY;

    private float xRotation;
    private float yRotation;
    private float tilt;
    private void Start()
    {
        cam = GetComponent<Camera>();
        ReadSettingsFile();
        Time.timeScale = 1f;
        //Lock the mouse
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void ReadSettingsFile()
    {
        // Without a saved value the sensitivity becomes 150, replacing the field default of 100.
        if(PlayerPrefs.HasKey("sens"))
        {
            sens = PlayerPrefs.GetInt("sens");
        } else
        {
            sens = 150;
        }
    }

    private void Update()
    {
        // Looking is frozen whenever timeScale is not exactly 1, which covers the pause screen and
        // the open inventory.
        if (Time.timeScale == 1f)
        {
            mouseX = Input.GetAxisRaw("Mouse X");
            mouseY = Input.GetAxisRaw("Mouse Y");

            // A fixed factor of 0.016 scales the raw mouse delta; with sens 150, one unit of mouse
            // movement turns 2.4 degrees.
            yRotation += mouseX * sens * 0.016f;
            xRotation -= mouseY * sens * 0.016f;

            xRotation = Mathf.Clamp(xRotation, -90f, 90f);

            // While the wall-run object is active its tilt is copied as is; otherwise tilt eases
            // to 0 and field of view to 90, at a rate of 10 per second.
            if (wallRun.gameObject.activeSelf)
            {
                transform.rotation = Quaternion.Euler(xRotation, yRotation, wallRun.tilt);
                tilt = wallRun.tilt;
            }
            else
            {
                tilt = Mathf.Lerp(tilt, 0f, 10f * Time.deltaTime);
                transform.rotation = Quaternion.Euler(xRotation, yRotation, tilt);
                cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, 90f, 10f * Time.deltaTime);
            }

            orientation.transform.rotation = Quaternion.Euler(0f, yRotation, 0f);
        }
    }
}
