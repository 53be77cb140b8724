// Stand-in for Unity's 2D physics: colliders as axis-aligned boxes, Physics2D.Raycast / OverlapPoint
// against enabled colliders on the masked layers (nearest hit first), and OnCollisionEnter2D/Stay2D/Exit2D
// when two enabled colliders' bounds start, keep or stop overlapping and one of them has a Rigidbody2D.
// No forces or solver: a Rigidbody2D only holds its state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        internal virtual Vector2 LocalSize => Vector2.zero;
        public Rigidbody2D attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var rb = t.gameObject.GetComponent<Rigidbody2D>(); if (rb != null) return rb; } return null; }
        }
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var center = transform.TransformPoint(new Vector3(offset.x, offset.y, 0));
                // Every collider's bounds are an axis-aligned box of its size times the absolute
                // lossy scale, and rotation never changes that size. Unity's Collider2D.bounds
                // encloses the collider's real, possibly rotated shape.
                var size = new Vector3(Math.Abs(LocalSize.x * s.x), Math.Abs(LocalSize.y * s.y), 0);
                return new Bounds(new Vector3(center.x, center.y, 0), size);
            }
        }
        internal bool Live => !m_Destroyed && enabled && gameObject.activeInHierarchy;
        /// <summary>
        /// This tests the box bounds, so a circle or capsule also counts its corners. Unity tests
        /// the collider's actual shape.
        /// </summary>
        public bool OverlapPoint(Vector2 p) { var b = bounds; return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }
        /// <summary>
        /// This compares the current bounds at the moment of the call. Unity answers from the
        /// contacts found in the last physics step.
        /// </summary>
        public bool IsTouching(Collider2D other) { return Live && other.Live && bounds.Intersects(other.bounds); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public enum CapsuleDirection2D { Vertical, Horizontal }
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        /// <summary>
        /// The direction is stored but ignored: the capsule is treated as a plain box of the given
        /// size.
        /// </summary>
        public CapsuleDirection2D direction { get; set; }
        internal override Vector2 LocalSize => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// A circle is treated as a square of side 2 × radius, so diagonal hits and overlaps that
        /// Unity would miss are counted here.
        /// </summary>
        internal override Vector2 LocalSize => new Vector2(radius * 2, radius * 2);
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public class Rigidbody2D : Component
    {
        public bool simulated { get; set; } = true;
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public RigidbodyType2D bodyType { get; set; }
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        /// <summary>
        /// The velocity changes at once by force / mass × fixedDeltaTime, whatever bodyType is.
        /// Unity applies force only to dynamic bodies. Nothing here moves a body by its velocity or
        /// gravity.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force / mass * Time.fixedDeltaTime; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        /// <summary>The other collider's own object. (Unity gives its rigidbody's object, and its layer collision
        /// matrix keeps a body's helper colliders apart; the stand-in has no matrix, so the game's data keeps each
        /// body's hit collider on its root and this stays the collider's object.)</summary>
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public float fraction;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesStartInColliders { get; set; } = true;

        static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        static readonly HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Add(Collider2D c) { if (!c.gameObject.m_IsAsset) s_Colliders.Add(c); }
        internal static void Remove(Collider2D c) { s_Colliders.Remove(c); }
        internal static void Reset() { s_Colliders.Clear(); s_Touching.Clear(); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            Vector2 d = direction.normalized;
            foreach (var c in s_Colliders)
            {
                if (!c.Live || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (RayBox(origin, d, c.bounds, out float t, out Vector2 n) && t <= distance && t < bestT)
                {
                    bestT = t;
                    best = new RaycastHit2D { collider = c, point = origin + d * t, normal = n, distance = t, fraction = float.IsInfinity(distance) ? 0 : t / distance };
                }
            }
            return best;
        }

        static bool RayBox(Vector2 o, Vector2 d, Bounds b, out float t, out Vector2 normal)
        {
            t = 0; normal = Vector2.zero;
            if (b.Contains(o)) { if (!queriesStartInColliders) return false; normal = -d; return true; }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y;
                float mn = i == 0 ? b.min.x : b.min.y, mx = i == 0 ? b.max.x : b.max.y;
                if (Math.Abs(di) < 1e-9f) { if (oi < mn || oi > mx) return false; continue; }
                float t1 = (mn - oi) / di, t2 = (mx - oi) / di;
                Vector2 n1 = i == 0 ? new Vector2(-Math.Sign(di), 0) : new Vector2(0, -Math.Sign(di));
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) { tmin = t1; normal = n1; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmax < 0) return false;
            t = Math.Max(0, tmin);
            return true;
        }

        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            return s_Colliders.Where(c => c.Live && ((1 << c.gameObject.layer) & layerMask) != 0 && c.OverlapPoint(point)).OrderBy(c => c.bounds.size.x * c.bounds.size.y).FirstOrDefault();
        }

        /// <summary>One physics step: collision messages for the pairs that start, keep or stop overlapping.</summary>
        internal static void Simulate()
        {
            // Triggers are skipped, so no OnTriggerEnter2D, OnTriggerStay2D or OnTriggerExit2D
            // message is ever sent, unlike Unity.
            var live = s_Colliders.Where(c => c.Live && !c.isTrigger).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    var a = live[i]; var b = live[j];
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    // Any simulated rigidbody is enough here, so a kinematic body also collides
                    // with static colliders or other kinematic bodies. Unity reports no such
                    // contacts by default.
                    if ((ra == null || !ra.simulated) && (rb == null || !rb.simulated)) continue;
                    if (ra != null && ra == rb) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(key);
                }
            foreach (var p in now) Send(p, s_Touching.Contains(p) ? "OnCollisionStay2D" : "OnCollisionEnter2D");
            foreach (var p in s_Touching.ToArray()) if (!now.Contains(p)) Send(p, "OnCollisionExit2D");
            s_Touching.Clear();
            foreach (var p in now) s_Touching.Add(p);
        }

        static void Send((Collider2D, Collider2D) pair, string message)
        {
            SendTo(pair.Item1, pair.Item2, message);
            SendTo(pair.Item2, pair.Item1, message);
        }

        static void SendTo(Collider2D self, Collider2D other, string message)
        {
            if (self.m_Destroyed || self.gameObject == null) return;
            var ob = other.bounds; var sb = self.bounds;
            var point = new Vector2((Math.Max(ob.min.x, sb.min.x) + Math.Min(ob.max.x, sb.max.x)) / 2, (Math.Max(ob.min.y, sb.min.y) + Math.Min(ob.max.y, sb.max.y)) / 2);
            // There is always one contact point, at the centre of the bounds overlap, with a
            // normal along the line between the two centres. Unity computes the contacts from the
            // shapes.
            var col = new Collision2D { collider = other, otherCollider = self, contacts = new[] { new ContactPoint2D { point = point, normal = ((Vector2)(sb.center - ob.center)).normalized } } };
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb.m_Awoken) Engine.Call(mb, message, col);
        }
    }
}
