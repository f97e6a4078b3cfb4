// Plain stand-in of the Unity engine: Camera (orthographic), colliders and ray casts against their bounds; 2D enter callbacks.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        /// <summary>
        /// Every camera is treated as orthographic and its rotation is ignored, so these
        /// conversions only match an unrotated camera looking along +z. Unity's Camera also handles
        /// perspective and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                               c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                               ((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 w = ScreenToWorldPoint(p);
            // The ray starts at the camera's own z, not at the near clip plane, and always points
            // along world +z, not along the camera's forward.
            return new Ray(new Vector3(w.x, w.y, transform.position.z), Vector3.forward);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        /// <summary>
        /// The size comes only from lossyScale, so a rotated collider keeps an unrotated box
        /// instead of Unity's box around the rotated shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 size = Vector3.Scale(LocalSize, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(LocalCenter), size);
            }
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        internal override Vector3 LocalSize { get { return size; } }
        internal override Vector3 LocalCenter { get { return center; } }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        internal virtual Vector2 LocalSize { get { return Vector2.one; } }
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 size = new Vector3(LocalSize.x * Mathf.Abs(s.x), LocalSize.y * Mathf.Abs(s.y), 0f);
                Vector3 c = transform.TransformPoint(offset);
                return new Bounds(new Vector3(c.x, c.y, 0f), size);
            }
        }
        internal Rigidbody2D body { get { return GetComponentInParent<Rigidbody2D>(); } }
        public bool OverlapPoint(Vector2 p)
        {
            Bounds b = bounds;
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize { get { return size; } }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// The circle is tested as the square around it, so points near its corners count as
        /// inside, unlike Unity.
        /// </summary>
        internal override Vector2 LocalSize { get { return Vector2.one * radius * 2f; } }
    }
    /// <summary>
    /// Its points are not modelled, so it acts as a unit box at its offset.
    /// </summary>
    public class PolygonCollider2D : Collider2D { }

    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public Vector2 velocity { get; set; }
        /// <summary>
        /// AddForce does nothing, and velocity is never applied to the transform, so bodies do not
        /// move as Unity's physics would move them.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) { collider = other; }
        public Collider2D collider { get; }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders()
        {
            return GameObject.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default(RaycastHit);
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders())
            {
                if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && d < best)
                {
                    best = d;
                    hit = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
                }
            }
            return hit.collider != null;
        }

        // The object whose 3D or 2D collider is under a screen point (used for OnMouse* and by the host).
        internal static GameObject PickObject(Vector3 screen)
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            if (Raycast(cam.ScreenPointToRay(screen), out RaycastHit hit)) return hit.collider.gameObject;
            RaycastHit2D h2 = Physics2D.Raycast(cam.ScreenToWorldPoint(screen), Vector2.zero);
            return h2.collider != null ? h2.collider.gameObject : null;
        }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Colliders()
        {
            return GameObject.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance);
            return all.Length > 0 ? all[0] : default(RaycastHit2D);
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders())
            {
                Bounds b = c.bounds;
                b.extents = new Vector3(b.extents.x, b.extents.y, 1f);
                float d;
                if (c.OverlapPoint(origin)) d = 0f;
                else if (direction == Vector2.zero) continue;
                else if (!b.IntersectRay(new Ray(new Vector3(origin.x, origin.y, 0f), new Vector3(direction.x, direction.y, 0f)), out d) || d > distance) continue;
                hits.Add(new RaycastHit2D { collider = c, distance = d, point = origin + direction.normalized * d });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static Collider2D OverlapPoint(Vector2 point) { return Colliders().FirstOrDefault(c => c.OverlapPoint(point)); }

        // Enter callbacks when two enabled colliders start to overlap and one of them has a Rigidbody2D.
        internal static void DetectContacts()
        {
            // Only Enter messages come from here. There are no Stay or Exit messages, and
            // overlapping colliders are never pushed apart.
            var list = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < list.Count; i++)
                for (int j = i + 1; j < list.Count; j++)
                {
                    Collider2D a = list[i], b = list[j];
                    if (a.gameObject == b.gameObject || (a.body == null && b.body == null)) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    var key = (a, b);
                    now.Add(key);
                    if (contacts.Contains(key)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    Notify(a, b, trigger);
                    Notify(b, a, trigger);
                }
            contacts.Clear();
            contacts.UnionWith(now);
        }
        static void Notify(Collider2D self, Collider2D other, bool trigger)
        {
            if (self == null || other == null) return;
            foreach (MonoBehaviour mb in self.GetComponents<MonoBehaviour>().ToList())
            {
                // Disabled scripts are skipped, whereas Unity also sends collision and trigger
                // messages to disabled MonoBehaviours.
                if (!mb.isActiveAndEnabled) continue;
                if (trigger) Engine.Send(mb, "OnTriggerEnter2D", other);
                else Engine.Send(mb, "OnCollisionEnter2D", new Collision2D(other));
            }
        }
    }
}
