// Stands in for Unity's UnityEngine.Rect: src/ reads its size (where a rect lies is the host's drawing).
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }

        public float width { get; }
        public float height { get; }
    }
}
