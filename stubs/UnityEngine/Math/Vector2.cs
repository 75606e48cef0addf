// Stands in for Unity's UnityEngine.Vector2.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 one => new Vector2(1f, 1f);

        public Vector2 normalized => ((Vector3)this).normalized;
        public static float Distance(Vector2 a, Vector2 b) => Vector3.Distance(a, b);
        public static float Angle(Vector2 from, Vector2 to) => Vector3.Angle(from, to);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        // Equal when less than 1e-5 apart.
        public static bool operator ==(Vector2 lhs, Vector2 rhs) => Distance(lhs, rhs) < 1e-5f;
        public static bool operator !=(Vector2 lhs, Vector2 rhs) => !(lhs == rhs);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

        public override bool Equals(object other) => other is Vector2 v && x == v.x && y == v.y;
        /// <summary>
        /// Hashes the (x, y) tuple rather than using Unity's x.GetHashCode() ^ (y.GetHashCode()
        /// &lt;&lt; 2), so the hash values differ from Unity's, though vectors that Equals matches
        /// still get the same hash.
        /// </summary>
        public override int GetHashCode() => (x, y).GetHashCode();
    }
}
