// Stands in for Unity's UnityEngine.Physics2D and RaycastHit2D. The game has no 2D colliders, so a 2D ray meets nothing.
namespace UnityEngine
{
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers)
            => default;
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Transform transform { get; set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.transform != null;
    }
}
