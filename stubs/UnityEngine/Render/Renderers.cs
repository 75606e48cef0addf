// Stands in for Unity's Renderer, SpriteRenderer, TrailRenderer and Sprite: values held, nothing drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
        public bool flipY { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        // Drops the trail drawn so far: nothing is drawn here.
        public void Clear() { }
    }

    public class Sprite : Object
    {
    }
}
