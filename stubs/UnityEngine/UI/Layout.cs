// Stands in for Unity's UnityEngine.UI layout (LayoutGroup, GridLayoutGroup, ContentSizeFitter, LayoutRebuilder):
// the settings are held; laying out is the host's drawing, so a rebuild has nothing to place here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment { get; set; }
    }

    public class GridLayoutGroup : LayoutGroup { }

    public class ContentSizeFitter : UIBehaviour { }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }

        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
