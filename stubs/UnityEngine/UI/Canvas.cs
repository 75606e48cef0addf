// Stands in for Unity's Canvas (UnityEngine) and CanvasScaler (UnityEngine.UI): they hold their settings and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public float planeDistance { get; set; } = 100f;

        // Canvases are drawn by the host: there is nothing to bring up to date here.
        public static void ForceUpdateCanvases() { }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}
