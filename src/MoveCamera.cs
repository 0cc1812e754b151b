/*
 * Each LateUpdate snaps this object to cameraPosition, which MenuFunctions retargets when
 * switching between builder and player.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour
{
    public Transform cameraPosition;

    void LateUpdate()
    {
        transform.position = cameraPosition.position;
    }
}
