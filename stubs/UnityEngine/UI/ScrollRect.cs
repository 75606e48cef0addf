// Stands in for Unity's UnityEngine.UI.ScrollRect: holds its content, scrollbar and scroll position; the host would
// move the content from them, here nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        public Scrollbar verticalScrollbar { get; set; }

        public Vector2 normalizedPosition { get; set; }

        public float verticalNormalizedPosition
        {
            get => normalizedPosition.y;
            set => normalizedPosition = new Vector2(normalizedPosition.x, value);
        }
    }
}
