// Stands in for UnityEngine.RectTransform: a Transform with a size. Its anchors and its pivot are Unity's defaults, the
// centre of the parent and of its own rect (nothing in src/ sets others), so the rect is sizeDelta around the pivot and
// anchoredPosition is the local position.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Rect rect => new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y);

        public Vector2 anchoredPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }

        // The lower left and upper right corners, from the anchor; setting one moves that corner and keeps the other.
        public Vector2 offsetMin
        {
            get => anchoredPosition - sizeDelta * 0.5f;
            set
            {
                Vector2 by = value - offsetMin;
                sizeDelta -= by;
                anchoredPosition += by * 0.5f;
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + sizeDelta * 0.5f;
            set
            {
                Vector2 by = value - offsetMax;
                sizeDelta += by;
                anchoredPosition += by * 0.5f;
            }
        }
    }
}
