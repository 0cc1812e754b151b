/*
 * Moves the builder freely in three dimensions along the orientation transform's axes, scaling the
 * Horizontal, UpDown and Vertical axes by frame time and a speed.
 */
using UnityEngine;

public class BuildingMovement : MonoBehaviour
{
    public float speed;
    private Vector3 input;
    public Transform orientation;
    private Vector3 moveDirection;

    void Update()
    {
        // Speed changes only on the press and release of Left Shift, so the Inspector value holds
        // until Shift is first pressed.
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            speed = 15f;
        }
        if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            speed = 7f;
        }
        input.x = Input.GetAxis("Horizontal") * Time.deltaTime * speed;
        input.y = Input.GetAxis("UpDown") * Time.deltaTime * speed;
        input.z = Input.GetAxis("Vertical") * Time.deltaTime * speed;
        moveDirection = orientation.forward * input.z + orientation.right * input.x + orientation.up * input.y;

        transform.Translate(moveDirection);
    }
}
