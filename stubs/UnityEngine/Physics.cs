// Stand-in for the Unity engine API (Collider, BoxCollider, SphereCollider, Rigidbody, Physics, RaycastHit):
// no physics engine. Queries test the enabled colliders' world shapes (boxes as their world bounds, spheres
// as spheres); rigidbodies that are not kinematic move by their velocity (and gravity) each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public class Collider : Component
    {
        internal bool mEnabled = true;
        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        /// <summary>World-space axis-aligned bounds.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class BoxCollider : Collider
    {
        internal Vector3 mCenter = Vector3.zero, mSize = Vector3.one;
        public Vector3 center { get { return mCenter; } set { mCenter = value; } }
        public Vector3 size { get { return mSize; } set { mSize = value; } }
        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 e = mSize * 0.5f;
                var b = new Bounds(t.TransformPoint(mCenter), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(t.TransformPoint(mCenter + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
    }

    public sealed class SphereCollider : Collider
    {
        internal Vector3 mCenter = Vector3.zero;
        internal float mRadius = 0.5f;
        public Vector3 center { get { return mCenter; } set { mCenter = value; } }
        public float radius { get { return mRadius; } set { mRadius = value; } }
        internal Vector3 worldCenter { get { return transform.TransformPoint(mCenter); } }
        internal float worldRadius
        {
            get { Vector3 s = transform.lossyScale; return mRadius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
        public override Bounds bounds { get { return new Bounds(worldCenter, Vector3.one * (2f * worldRadius)); } }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
    }

    public sealed class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static List<Collider> Colliders(int layerMask)
        {
            var r = new List<Collider>();
            foreach (GameObject g in EngineLoop.SceneObjects())
                if ((layerMask & (1 << g.layer)) != 0 && g.activeInHierarchy)
                    foreach (Component c in g.mComponents)
                        if (c is Collider col && col.mEnabled && !col.mDestroyed) r.Add(col);
            return r;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var r = new List<Collider>();
            foreach (Collider c in Colliders(layerMask))
            {
                if (c is SphereCollider s)
                {
                    float d = radius + s.worldRadius;
                    if ((s.worldCenter - position).sqrMagnitude <= d * d) r.Add(c);
                }
                else if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) r.Add(c);
            }
            return r.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit h; return Raycast(origin, direction, out h, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (RaycastHit h in RaycastAll(origin, direction, maxDistance, layerMask))
                if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
            return found;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            Vector3 dir = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                float t;
                Vector3 n;
                // Any collider that is not a SphereCollider is tested as its world-space
                // axis-aligned bounds, so a rotated BoxCollider is hit as the larger box around
                // it, unlike Unity, which tests the rotated box itself.
                if (c is SphereCollider s ? HitSphere(origin, dir, s.worldCenter, s.worldRadius, out t, out n) : HitBox(origin, dir, c.bounds, out t, out n))
                    if (t <= maxDistance) hits.Add(new RaycastHit { collider = c, distance = t, point = origin + dir * t, normal = n });
            }
            return hits.ToArray();
        }

        static bool HitSphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t, out Vector3 n)
        {
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), k = Vector3.Dot(m, m) - r * r;
            t = 0f; n = Vector3.zero;
            // A ray that starts inside the sphere passes this check (k <= 0), and t is then
            // clamped to 0, giving a hit at distance 0; Unity's raycasts do not detect a collider
            // that contains the ray's origin.
            if (k > 0f && b > 0f) return false;
            float disc = b * b - k;
            if (disc < 0f) return false;
            t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
            n = (o + d * t - c).normalized;
            return true;
        }

        static bool HitBox(Vector3 o, Vector3 d, Bounds b, out float t, out Vector3 n)
        {
            Vector3 min = b.min, max = b.max;
            float tmin = 0f, tmax = float.MaxValue;
            int axis = -1;
            t = 0f; n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            // An origin inside the box leaves tmin at 0 and axis at -1, so this gives a hit at
            // distance 0 with a zero normal, where Unity reports no hit for that collider.
            t = tmin;
            if (axis >= 0) { Vector3 nv = Vector3.zero; nv[axis] = d[axis] > 0 ? -1f : 1f; n = nv; }
            return true;
        }

        // Shapes overlap (used by EngineLoop for trigger messages).
        internal static bool Overlap(Collider a, Bounds ba, Collider b, Bounds bb)
        {
            if (!ba.Intersects(bb)) return false;
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if (sa != null && sb != null)
            {
                float d = sa.worldRadius + sb.worldRadius;
                return (sa.worldCenter - sb.worldCenter).sqrMagnitude <= d * d;
            }
            if (sa != null || sb != null)
            {
                SphereCollider s = sa ?? sb;
                Bounds box = sa != null ? bb : ba;
                Vector3 c = s.worldCenter;
                return (box.ClosestPoint(c) - c).sqrMagnitude <= s.worldRadius * s.worldRadius;
            }
            return true;
        }

        // Non-kinematic rigidbodies move by their velocity (EngineLoop, once a frame).
        internal static void Move(float dt)
        {
            foreach (GameObject g in EngineLoop.SceneObjects())
                if (g.activeInHierarchy)
                    foreach (Component c in g.mComponents)
                        if (c is Rigidbody rb && !rb.isKinematic && !rb.mDestroyed)
                        {
                            if (rb.useGravity) rb.velocity += gravity * dt;
                            g.transform.position += rb.velocity * dt;
                        }
        }
    }
}
