// Stands in for Unity's UnityEngine.Vector2Int.
namespace UnityEngine
{
    public struct Vector2Int
    {
        public int x { get; set; }
        public int y { get; set; }

        public Vector2Int(int x, int y) { this.x = x; this.y = y; }

        public static Vector2Int zero => new Vector2Int(0, 0);
    }
}
