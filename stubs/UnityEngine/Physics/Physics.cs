// Stands in for Unity's UnityEngine.Physics: plain geometry queries over the enabled colliders of active objects (rotation ignored, no simulation).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // Every layer but Unity's builtin "Ignore Raycast" (2).
        internal const int DefaultRaycastLayers = ~(1 << 2);
        internal const int AllLayers = ~0;

        // The colliders a query may meet, their shapes brought up to date.
        static List<Collider> Live(int layerMask)
        {
            List<Collider> live = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.UpdateShape();
                live.Add(c);
            }
            return live;
        }

        // Distance between the shape of c and a query shape (core segment a-b or box a-b, grown by radius), by alternating projection.
        static float Distance(Collider c, Vector3 a, Vector3 b, bool box, float radius)
        {
            Vector3 q = (a + b) * 0.5f, p = q;
            for (int i = 0; i < 24; i++)
            {
                p = c.CoreClosest(q);
                Vector3 ab = b - a;
                if (box) q = Vector3.Max(a, Vector3.Min(b, p));
                else q = a + ab * (ab.sqrMagnitude < 1E-12f ? 0f : Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude));
            }
            return (p - q).magnitude - c.Radius - radius;
        }

        static List<Collider> Overlap(Vector3 a, Vector3 b, bool box, float radius, int layerMask)
            => Live(layerMask).FindAll(c => Distance(c, a, b, box, radius) <= 0f);

        // Sphere tracing along the ray; a ray starting inside a collider does not hit it, as in Unity.
        static bool Cast(Collider c, Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            float t = 0f;
            for (int i = 0; i < 512 && t <= maxDistance; i++)
            {
                Vector3 p = origin + direction * t;
                Vector3 core = c.CoreClosest(p);
                float d = (p - core).magnitude - c.Radius;
                if (d <= 1E-4f)
                {
                    if (i == 0) return false;
                    hit = new RaycastHit { point = p, normal = c.NormalAt(p), distance = t, collider = c };
                    return true;
                }
                t += d;
            }
            return false;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits.ToArray();
            if (float.IsInfinity(maxDistance)) maxDistance = float.MaxValue;
            foreach (Collider c in Live(layerMask))
                if (Cast(c, origin, dir, maxDistance, out RaycastHit hit)) hits.Add(hit);
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (RaycastHit hit in RaycastAll(origin, direction, maxDistance, layerMask))
                if (!found || hit.distance < hitInfo.distance) { hitInfo = hit; found = true; }
            return found;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
            => Overlap(position, position, false, radius, layerMask).Count > 0;

        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask = DefaultRaycastLayers)
            => Overlap(start, end, false, radius, layermask).Count > 0;

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask = DefaultRaycastLayers)
            => OverlapBox(center, halfExtents, orientation, layermask).Length > 0;

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers)
        {
            // The orientation argument is ignored in this stub, so the box is always aligned to
            // the world axes; Unity turns the box by it.
            Vector3 half = new Vector3(Mathf.Abs(halfExtents.x), Mathf.Abs(halfExtents.y), Mathf.Abs(halfExtents.z));
            return Overlap(center - half, center + half, true, 0f, layerMask).ToArray();
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        /// <summary>
        /// This stub always gives the collider's transform; Unity gives the transform of the
        /// collider's attached Rigidbody when there is one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }
}
