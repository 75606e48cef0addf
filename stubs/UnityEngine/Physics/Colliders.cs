// Stands in for Unity's 3D colliders (Collider, BoxCollider, SphereCollider, CapsuleCollider): shapes held for the queries of Physics.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // The shape in world space (rotation ignored): a core (a segment, or a box when IsBox) grown by Radius.
        internal virtual bool IsBox => false;
        internal Vector3 CoreA, CoreB;
        internal float Radius;
        internal virtual void UpdateShape() { CoreA = CoreB = transform.position; Radius = 0f; }

        internal Vector3 Scale => transform.lossyScale;
        internal Vector3 WorldCenter(Vector3 center) => transform.position + Vector3.Scale(center, Scale);
        internal float MaxScale { get { Vector3 s = Scale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }

        // Closest point of the core to p.
        internal Vector3 CoreClosest(Vector3 p)
        {
            if (IsBox) return Vector3.Max(CoreA, Vector3.Min(CoreB, p));
            Vector3 ab = CoreB - CoreA;
            float len = ab.sqrMagnitude;
            float t = len < 1E-12f ? 0f : Mathf.Clamp01(Vector3.Dot(p - CoreA, ab) / len);
            return CoreA + ab * t;
        }

        // Outward normal of the surface at p, a point on or near it.
        internal Vector3 NormalAt(Vector3 p)
        {
            Vector3 away = p - CoreClosest(p);
            if (!IsBox || away.sqrMagnitude > 1E-10f) return away.normalized;
            Vector3 center = (CoreA + CoreB) * 0.5f, half = (CoreB - CoreA) * 0.5f;
            int axis = 0;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float along = half[i] > 0f ? Mathf.Abs(p[i] - center[i]) / half[i] : 1f;
                if (along > best) { best = along; axis = i; }
            }
            Vector3 normal = Vector3.zero;
            normal[axis] = p[axis] >= center[axis] ? 1f : -1f;
            return normal;
        }

        public Vector3 ClosestPoint(Vector3 position)
        {
            UpdateShape();
            Vector3 core = CoreClosest(position);
            Vector3 away = position - core;
            return away.magnitude <= Radius ? position : core + away.normalized * Radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool IsBox => true;
        internal override void UpdateShape()
        {
            Vector3 c = WorldCenter(center), s = Vector3.Scale(size, Scale) * 0.5f;
            Vector3 half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            CoreA = c - half;
            CoreB = c + half;
            Radius = 0f;
        }
    }

    // Centred on its object (src/ sets no centre).
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override void UpdateShape()
        {
            CoreA = CoreB = transform.position;
            Radius = radius * MaxScale;
        }
    }

    // Centred on its object and upright, along y (src/ sets neither a centre nor a direction).
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 1f;

        internal override void UpdateShape()
        {
            Vector3 s = Scale;
            Radius = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
            Vector3 half = new Vector3(0f, Mathf.Max(0f, height * Mathf.Abs(s.y) * 0.5f - Radius), 0f);
            CoreA = transform.position - half;
            CoreB = transform.position + half;
        }
    }
}
