// Stands in for Unity's UnityEngine.UI.ScrollRect: holds its content, scrollbar and scroll position; the host would
// move the content from them, here nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        public Scrollbar verticalScrollbar { get; set; }

        public float horizontalNormalizedPosition { get; set; }

        public float verticalNormalizedPosition { get; set; }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                horizontalNormalizedPosition = value.x;
                verticalNormalizedPosition = value.y;
            }
        }
    }
}
