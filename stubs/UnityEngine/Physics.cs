// Stand-in for UnityEngine's physics: collider boxes, raycasts against them, rigidbodies moved by velocity and forces
// and pushed out of the solid colliders they overlap, with OnCollisionEnter/Stay/Exit to both sides (no gravity;
// trigger contacts are the host's to send).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The collider's box in its own object's space.
        internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }

        // World axis-aligned box around the local box's eight corners.
        public Bounds bounds
        {
            get
            {
                Bounds b = LocalBox();
                Vector3 e = b.extents;
                Vector3 mn = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 mx = -mn;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 c = b.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    Vector3 p = transform.TransformPoint(c);
                    mn = Vector3.Min(mn, p);
                    mx = Vector3.Max(mx, p);
                }
                return Bounds.FromMinMax(mn, mx);
            }
        }
    }

    public class BoxCollider : Collider
    {
        /// <summary>
        /// center and size are internal here, while Unity's BoxCollider exposes both publicly, so
        /// code outside the stub can't set them.
        /// </summary>
        internal Vector3 center = Vector3.zero;
        internal Vector3 size = Vector3.one;

        internal override Bounds LocalBox() { return new Bounds(center, size); }
    }

    /// <summary>
    /// Unlike Unity, where BoxCollider2D is a 2D collider with a box, this is a bare Behaviour: it
    /// has no size, is not a Collider and takes no part in raycasts or contacts.
    /// </summary>
    public class BoxCollider2D : Behaviour
    {
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float height = 2f;
        /// <summary>
        /// radius is internal here but public in Unity's CapsuleCollider.
        /// </summary>
        internal float radius = 0.5f;

        // Upright capsule (Unity's default Y direction).
        internal override Bounds LocalBox()
        {
            float d = radius * 2f;
            return new Bounds(center, new Vector3(d, Math.Max(height, d), d));
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override Bounds LocalBox()
        {
            if (sharedMesh == null || sharedMesh.vertices.Length == 0)
                return new Bounds(Vector3.zero, Vector3.one);
            Vector3 mn = sharedMesh.vertices[0], mx = mn;
            foreach (Vector3 v in sharedMesh.vertices)
            {
                mn = Vector3.Min(mn, v);
                mx = Vector3.Max(mx, v);
            }
            return Bounds.FromMinMax(mn, mx);
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        /// <summary>
        /// distance is internal here, while Unity's RaycastHit exposes it publicly, along with
        /// members such as normal that this struct lacks.
        /// </summary>
        internal float distance;

        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector3 point { get { return m_Point; } }
    }

    public static class Physics
    {
        internal const int IgnoreRaycastLayer = 1 << 2;
        internal const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Cast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Cast(origin, direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, out hitInfo, maxDistance, layerMask);
        }

        // Nearest enabled collider (triggers included, as Unity's default) on an active object in the
        // mask whose box the ray enters within maxDistance; colliders around the origin are skipped.
        internal static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f)
                return false;
            Ray ray = new Ray(origin, direction);
            bool found = false;
            foreach (Collider c in EngineHost.ActiveComponents<Collider>())
            {
                if (c == null || !c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                float d;
                bool inside;
                if (!c.bounds.IntersectRay(ray, out d, out inside) || d > maxDistance)
                    continue;
                if (!found || d < hitInfo.distance)
                {
                    found = true;
                    hitInfo.m_Collider = c;
                    hitInfo.distance = d;
                    hitInfo.m_Point = ray.GetPoint(d);
                }
            }
            return found;
        }
    }

    public class Collision
    {
        /// <summary>
        /// collider is internal here but public in Unity's Collision, and no contact points or
        /// relative velocity are recorded.
        /// </summary>
        internal Collider collider;

        internal Collision(Collider other) { collider = other; }

        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        public float drag;
        public bool isKinematic;
        /// <summary>
        /// mass is internal here, while Unity's Rigidbody.mass is public.
        /// </summary>
        internal float mass = 1f;
        internal bool sleeping;
        internal Vector3 pendingForce;
        internal List<Collider> contacts = new List<Collider>();
        // Unity's default contact offset: boxes this close touch.
        internal const float ContactOffset = 0.01f;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; if (value.sqrMagnitude > 0f) sleeping = false; }
        }

        // ForceMode.Force: the forces of a frame change the velocity by force / mass * deltaTime.
        public void AddForce(Vector3 force)
        {
            pendingForce += force;
            sleeping = false;
        }

        public void AddRelativeForce(Vector3 force)
        {
            AddForce(transform.rotation * force);
        }

        public void Sleep()
        {
            sleeping = true;
            m_Velocity = Vector3.zero;
            pendingForce = Vector3.zero;
        }

        public void WakeUp() { sleeping = false; }

        // No gravity: Player_Jump moves the player by hand and CsPlayer pulls itself down while
        // falling.
        internal override void OnEngineFrame()
        {
            float dt = Time.deltaTime;
            Vector3 force = pendingForce;
            pendingForce = Vector3.zero;
            if (isKinematic || sleeping)
                return;
            m_Velocity += force / mass * dt;
            m_Velocity *= Math.Max(0f, 1f - drag * dt);
            transform.position += m_Velocity * dt;
            Collide();
        }

        // The body's solid colliders leave the other solid colliders they overlap along the shallowest axis (the
        // velocity into them is dropped). Both sides hear OnCollisionExit from the ones apart now, then
        // OnCollisionEnter from the new ones touching (within ContactOffset) and OnCollisionStay from the others.
        void Collide()
        {
            List<Collider> touching = new List<Collider>(), mine = new List<Collider>();
            foreach (Collider other in EngineHost.ActiveComponents<Collider>())
            {
                if (!other.enabled || other.isTrigger || IsMine(other.transform))
                    continue;
                foreach (Component k in gameObject.m_listComponent.ToArray())
                {
                    Collider c = k as Collider;
                    if (c == null || !c.enabled || c.isTrigger || touching.Contains(other))
                        continue;
                    Bounds a = c.bounds, b = other.bounds;
                    Vector3 o = Vector3.Min(a.max, b.max) - Vector3.Max(a.min, b.min);
                    if (o.x < -ContactOffset || o.y < -ContactOffset || o.z < -ContactOffset)
                        continue;
                    touching.Add(other);
                    mine.Add(c);
                    float d = Math.Min(o.x, Math.Min(o.y, o.z));
                    if (d <= 0f)
                        continue;
                    Vector3 n = d == o.x ? Vector3.right : (d == o.y ? Vector3.up : Vector3.forward);
                    if (Vector3.Dot(a.center - b.center, n) < 0f) n = -n;
                    transform.position += n * d;
                    if (Vector3.Dot(m_Velocity, n) < 0f) m_Velocity -= n * Vector3.Dot(m_Velocity, n);
                }
            }
            foreach (Collider gone in contacts)
                if (!touching.Contains(gone) && !IsNull(gone))
                    Contact("OnCollisionExit", gone, GetComponent<Collider>());
            for (int i = 0; i < touching.Count; i++)
                Contact(contacts.Contains(touching[i]) ? "OnCollisionStay" : "OnCollisionEnter", touching[i], mine[i]);
            contacts = touching;
        }

        void Contact(string message, Collider other, Collider mine)
        {
            gameObject.SendMessage(message, new Collision(other), false);
            other.gameObject.SendMessage(message, new Collision(mine), false);
        }

        bool IsMine(Transform t)
        {
            for (; t != null; t = t.m_pParent)
                if (t == transform) return true;
            return false;
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only these names are known, each with a fixed number; unlike Unity, which reads the
        /// project's layer settings, any other name gives -1 here.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                case "Collider": return 8;
                case "UIObject": return 9;
                case "Player": return 10;
                default: return -1;
            }
        }
    }

    public enum PrimitiveType
    {
        Cube = 3
    }
}
