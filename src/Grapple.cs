/*
 * On a left click, casts a ray from the camera against the ground layers, or a sphere cast of the
 * given radius when the thin ray misses. It then looks up the block behind the hit surface in the
 * hit chunk, and reports a target hit for ID 13 or starts a grapple for ID 8. A grapple is a
 * SpringJoint from this object to the hit point; releasing the button or pressing Space destroys
 * it. LateUpdate draws the rope while a joint exists.
 */
using UnityEngine;

public class Grapple : MonoBehaviour
{
    public LoadWorld loadworld;

    private LineRenderer lr;
    private Vector3 grapplePoint;
    public LayerMask ground;
    public Transform gunTip, camera, player;
    public float maxDistance = 100f;
    public float radius = 2f;
    private SpringJoint joint;
    private Vector3 currentGrapplePosition;

    void Awake()
    {
        lr = GetComponent<LineRenderer>();
        // The player field is overwritten with this object's own transform, so the joint is added
        // to the object carrying this component.
        player = transform;
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            if (Physics.Raycast(camera.position, camera.forward, out hit, maxDistance, ground))
            {
                var Chunkscript = hit.transform.GetComponent<Chunk>();
                // Stepping a tenth of a unit back along the normal puts the sample point inside
                // the hit block rather than on its face, e.g. a top face at y = 5 is sampled at y
                // = 4.9.
                Vector3 lookingatblock = hit.point - (hit.normal / 10);

                byte blockHit = Chunkscript.Checkvoxel(lookingatblock).BlockID;
                if (blockHit == 13)
                {
                    loadworld.HitTarget();
                }
                else if(blockHit == 8)
                {
                    StartGrapple(hit.point);
                }
            }
            else if (Physics.SphereCast(camera.position, radius, camera.forward,out hit, maxDistance, ground))
            {
                var Chunkscript = hit.transform.GetComponent<Chunk>();
                Vector3 lookingatblock = hit.point - (hit.normal / 10);

                byte blockHit = Chunkscript.Checkvoxel(lookingatblock).BlockID;
                if (blockHit == 13)
                {
                    loadworld.HitTarget();
                }
                else if(blockHit == 8)
                {
                    StartGrapple(hit.point);
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            StopGrapple();
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            StopGrapple();
        }
    }


    void LateUpdate()
    {
        DrawRope();
    }

    void StartGrapple(Vector3 hit)
    {
        grapplePoint = hit;
        // A joint whose release was skipped is destroyed so that it stops pulling.
        Destroy(joint);
        joint = player.gameObject.AddComponent<SpringJoint>();
        // With no connected body set, the connected anchor is read as a world-space point, which
        // is why auto-configure is turned off.
        joint.autoConfigureConnectedAnchor = false;
        joint.connectedAnchor = grapplePoint;

        // Example: 20 units away gives a max distance of 12 and a min of 2, so the spring pulls
        // the player in to 60% of the start distance.
        float distanceFromPoint = Vector3.Distance(player.position, grapplePoint);

        // the distance grapple will try to keep from grapple point. 
        joint.maxDistance = distanceFromPoint * 0.6f;
        joint.minDistance = distanceFromPoint * 0.1f;

        joint.spring = 5f;
        joint.damper = 2f;
        joint.massScale = 7f;

        lr.positionCount = 2; //when it grapples the line renderer goes from 0 points to 2
        currentGrapplePosition = gunTip.position;//the rope starts at the gun tip
    }


    public void StopGrapple()
    {
        lr.positionCount = 0;//no points, so the line is hidden
        Destroy(joint);//destroys the joint
    }

    void DrawRope()
    {
        if (!joint) 
            return;

        // The rope end closes 8 times deltaTime of the remaining gap each frame, so the rope
        // appears to shoot out from the gun tip.
        currentGrapplePosition = Vector3.Lerp(currentGrapplePosition, grapplePoint, Time.deltaTime * 8f);

        lr.SetPosition(0, gunTip.position);
        lr.SetPosition(1, currentGrapplePosition);
    }

    public bool IsGrappling()
    {
        return joint != null;
    }
}
