// Stand-in for the Unity engine: ray and sphere casts against the active mesh and box colliders of
// the loaded scenes (front faces only, by layer mask), and bodies whose forces change their velocity.
// There is no rigid-body simulation or collision detection; collision messages come from the host.
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (GameObject go in Engine.Objects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.components.OfType<Collider>())
                {
                    if (c.enabled && c.Cast(origin, dir, best, out float t, out Vector3 normal))
                    {
                        best = t;
                        found = true;
                        hitInfo = new RaycastHit { point = origin + dir * t, normal = normal, distance = t, collider = c };
                    }
                }
            }
            return found;
        }

        /// <summary>A ray along the sphere's centre line.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        internal abstract bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal);
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
        {
            t = maxDistance; normal = default;
            if (sharedMesh == null) return false;
            Vector3[] v = sharedMesh.vertices.Select(transform.TransformPoint).ToArray();
            int[] tris = sharedMesh.triangles;
            bool found = false;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = v[tris[i]], e1 = v[tris[i + 1]] - a, e2 = v[tris[i + 2]] - a;
                Vector3 n = Vector3.Cross(e1, e2);
                // Clockwise triangles face the viewer; a ray from behind passes through.
                if (Vector3.Dot(n, dir) >= 0) continue;
                Vector3 p = Vector3.Cross(dir, e2);
                float det = Vector3.Dot(e1, p);
                Vector3 s = origin - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0 || u > 1) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(dir, q) / det;
                if (w < 0 || u + w > 1) continue;
                float d = Vector3.Dot(e2, q) / det;
                if (d < 0 || d > t) continue;
                t = d; normal = n.normalized; found = true;
            }
            return found;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
        {
            t = 0; normal = default;
            Vector3 o = transform.InverseTransformPoint(origin), d = transform.InverseTransformPoint(origin + dir) - o;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float c = i == 0 ? center.x : i == 1 ? center.y : center.z, h = (i == 0 ? size.x : i == 1 ? size.y : size.z) / 2;
                if (Mathf.Abs(di) < 1e-9f) { if (oi < c - h || oi > c + h) return false; continue; }
                float t1 = (c - h - oi) / di, t2 = (c + h - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > enter) { enter = t1; axis = i; }
                exit = Mathf.Min(exit, t2);
            }
            // A ray that starts inside the box does not hit it.
            if (enter < 0 || enter > exit || enter > maxDistance) return false;
            t = enter;
            float sign = -Mathf.Sign(axis == 0 ? d.x : axis == 1 ? d.y : d.z);
            normal = transform.rotation * (axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign));
            return true;
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag;
        public bool freezeRotation;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // The velocity changes at once here. Unity's AddForce only queues the force, and the
            // velocity changes at the next physics step.
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public class SpringJoint : Component
    {
        public bool autoConfigureConnectedAnchor = true;
        public Vector3 connectedAnchor;
        public float maxDistance, minDistance, spring, damper, massScale = 1f;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public ContactPoint(Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }
    }

    /// <summary>Made by the host, which sends it as OnCollisionStay or OnCollisionExit.</summary>
    public class Collision
    {
        public Collision(GameObject other, params ContactPoint[] contacts)
        {
            gameObject = other;
            this.contacts = contacts;
        }
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        /// <summary>
        /// Returns the first Collider on the other object. Unity gives the particular collider that
        /// was touched, which can differ when the object has several.
        /// </summary>
        public Collider collider => gameObject.GetComponent<Collider>();
        public ContactPoint[] contacts { get; }
        public int contactCount => contacts.Length;
    }

    /// <summary>Nothing is drawn: a mesh keeps its arrays.</summary>
    public class Mesh : Object
    {
        /// <summary>
        /// Plain fields, so reading vertices gives the stored array itself. Unity's Mesh.vertices
        /// and the other arrays return copies, and edits reach the mesh only when assigned back.
        /// </summary>
        public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public void RecalculateNormals()
        {
            normals = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 n = Vector3.Cross(vertices[triangles[i + 1]] - vertices[triangles[i]], vertices[triangles[i + 2]] - vertices[triangles[i]]);
                for (int j = 0; j < 3; j++) normals[triangles[i + j]] += n;
            }
            for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
        }
    }
    public class MeshFilter : Component { public Mesh mesh; }
    public class MeshRenderer : Component { }
}
