// Stand-in for the Unity engine (UnityEngine): plain 2D physics. Every collider is an axis-aligned
// box scaled by its object; bodies move by their velocity and gravity; contacts give the trigger and
// collision messages on enter and exit. Written for this project from Unity's documented behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();

        /// <summary>The box in local units, before the object's scale.</summary>
        internal virtual Vector2 LocalSize => Vector2.one;
        internal virtual Vector2 LocalCenter => offset;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = LocalSize;
                // The box takes only the scale and not the rotation, so an object turned 90
                // degrees keeps its unturned width and height, while Unity's bounds enclose the
                // rotated shape.
                return new Bounds(transform.TransformPoint(LocalCenter), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }

        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy && Engine.InScene(gameObject);

        /// <summary>Colliders overlapping this one, filtered as Unity's contact filter does (triggers only with useTriggers).</summary>
        public int OverlapCollider(ContactFilter2D filter, Collider2D[] results)
        {
            int n = 0;
            Bounds b = bounds;
            foreach (Collider2D c in Physics2D.All())
            {
                if (c == this || n >= results.Length) continue;
                if (c.isTrigger && !filter.useTriggers) continue;
                if (filter.useLayerMask && (filter.layerMask.value & (1 << c.gameObject.layer)) == 0) continue;
                if (Physics2D.Overlap(b, c.bounds)) results[n++] = c;
            }
            return n;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 LocalSize => new Vector2(radius * 2, radius * 2);
    }

    /// <summary>The box around its points.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2 LocalSize => Extent(points, true);
        internal override Vector2 LocalCenter => offset + Extent(points, false);

        internal static Vector2 Extent(Vector2[] pts, bool size)
        {
            if (pts == null || pts.Length == 0) return Vector2.zero;
            Vector2 min = pts[0], max = pts[0];
            foreach (Vector2 p in pts)
            {
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
            return size ? max - min : (min + max) * 0.5f;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override Vector2 LocalSize => PolygonCollider2D.Extent(points, true);
        internal override Vector2 LocalCenter => offset + PolygonCollider2D.Extent(points, false);
    }

    /// <summary>
    /// Only the other collider is carried, while Unity's Collision2D also gives the contact points,
    /// the relative velocity, the other rigidbody and the other game object.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    /// <summary>
    /// There is no normal or fraction here, unlike Unity's RaycastHit2D.
    /// </summary>
    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => Array.IndexOf(ProjectSettings.Layers, name);
        public static int GetMask(params string[] names)
        {
            int mask = 0;
            foreach (string n in names)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;
        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly bool[,] ignored = new bool[32, 32];
        static readonly Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        internal static void Reset()
        {
            Array.Clear(ignored, 0, ignored.Length);
            contacts.Clear();
            gravity = new Vector2(0, -9.81f);
        }

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            ignored[a, b] = ignore;
            ignored[b, a] = ignore;
        }

        static List<Collider2D> live = new List<Collider2D>();
        static int liveVersion = -1;

        /// <summary>The live colliders, found again only when the scene's make-up has changed.</summary>
        internal static List<Collider2D> All()
        {
            if (liveVersion == Engine.version) return live;
            liveVersion = Engine.version;
            List<Collider2D> list = live = new List<Collider2D>();
            foreach (GameObject go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider2D col && col.Live) list.Add(col);
            return list;
        }

        internal static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        /// <summary>One physics step: bodies move, then contacts begin and end.</summary>
        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
                if (rb == null || rb.bodyType == RigidbodyType2D.Static) continue;
                if (rb.bodyType == RigidbodyType2D.Dynamic) rb.velocity += gravity * rb.gravityScale * dt;
                // Nothing stops or separates bodies: overlapping dynamic colliders are only
                // reported, while Unity pushes them apart.
                go.transform.position += (Vector3)(rb.velocity * dt);
            }

            List<Collider2D> all = All();
            Dictionary<(Collider2D, Collider2D), bool> now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < all.Count; i++)
            {
                Collider2D a = all[i];
                Rigidbody2D ra = a.attachedRigidbody;
                Bounds ba = a.bounds;
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D b = all[j];
                    Rigidbody2D rbb = b.attachedRigidbody;
                    // Any pair with at least one body gives collision messages, kinematic against
                    // kinematic or against static included, while Unity by default sends collision
                    // messages for those pairs only when full kinematic contacts are turned on,
                    // though their triggers still fire.
                    if ((ra == null && rbb == null) || (ra != null && ra == rbb)) continue;
                    if (ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    if (!Overlap(ba, b.bounds)) continue;
                    var key = a.id < b.id ? (a, b) : (b, a);
                    now[key] = contacts.TryGetValue(key, out bool wasTrigger) ? wasTrigger : a.isTrigger || b.isTrigger;
                }
            }

            List<KeyValuePair<(Collider2D, Collider2D), bool>> began = new List<KeyValuePair<(Collider2D, Collider2D), bool>>();
            foreach (var pair in now)
                if (!contacts.ContainsKey(pair.Key)) began.Add(pair);
            List<KeyValuePair<(Collider2D, Collider2D), bool>> ended = new List<KeyValuePair<(Collider2D, Collider2D), bool>>();
            foreach (var pair in contacts)
                if (!now.ContainsKey(pair.Key)) ended.Add(pair);
            contacts.Clear();
            foreach (var pair in now) contacts[pair.Key] = pair.Value;

            foreach (var pair in ended) Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
            foreach (var pair in began) Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, "Enter");
        }

        static void Notify(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            Tell(a, b, trigger, phase);
            Tell(b, a, trigger, phase);
        }

        /// <summary>The message goes to the collider's object and to its body's object.</summary>
        static void Tell(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (self.destroyed) return;
            object arg = trigger ? (object)other : new Collision2D { collider = other };
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            Engine.SendToObject(self.gameObject, message, arg);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) Engine.SendToObject(rb.gameObject, message, arg);
        }

        // ---- queries: triggers included, as by default in Unity ----

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in All())
            {
                if (!InMask(c, layerMask)) continue;
                Bounds b = c.bounds;
                if (!Slab(origin, d, b, out float t) || t > distance || t >= bestT) continue;
                bestT = t;
                best = new RaycastHit2D { collider = c, point = origin + d * t, distance = t };
            }
            return best;
        }

        /// <summary>Ray against box; a ray that starts inside hits at once, at its origin.</summary>
        static bool Slab(Vector2 o, Vector2 d, Bounds b, out float t)
        {
            t = 0;
            if (b.Contains(o)) return true;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                if (Math.Abs(da) < 1e-9f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmin > tmax || tmax < 0) return false;
            t = Math.Max(tmin, 0);
            return true;
        }

        /// <summary>
        /// The angle argument is ignored, so the query box is never turned, while Unity rotates the
        /// box by that many degrees.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            Bounds area = new Bounds(point, size);
            return All().FindAll(c => InMask(c, layerMask) && Overlap(area, c.bounds)).ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return All().FindAll(c =>
            {
                Bounds b = c.bounds;
                float dx = Math.Max(b.min.x - point.x, Math.Max(0, point.x - b.max.x));
                float dy = Math.Max(b.min.y - point.y, Math.Max(0, point.y - b.max.y));
                return InMask(c, layerMask) && dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return All().FindAll(c => InMask(c, layerMask) && c.bounds.Contains(point)).ToArray();
        }
    }
}
