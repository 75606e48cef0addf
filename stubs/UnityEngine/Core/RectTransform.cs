// Stands in for UnityEngine.RectTransform: a Transform with anchors, pivot and size. anchoredPosition is
// the local position measured from the anchor point inside the parent's rect.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (m_Parent is RectTransform p)
                {
                    Rect pr = p.rect;
                    size += Vector2.Scale(anchorMax - anchorMin, new Vector2(pr.width, pr.height));
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)m_LocalPosition - AnchorPoint();
            set { Vector2 a = AnchorPoint(); m_LocalPosition = new Vector3(value.x + a.x, value.y + a.y, m_LocalPosition.z); }
        }

        // The lower left and upper right corners relative to the anchors, as Unity derives them.
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        // The anchor reference point in the parent's local space.
        Vector2 AnchorPoint()
        {
            if (!(m_Parent is RectTransform p)) return Vector2.zero;
            Rect pr = p.rect;
            Vector2 anchor = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
            return new Vector2(pr.x + anchor.x * pr.width, pr.y + anchor.y * pr.height);
        }
    }
}
