// Stands in for Unity's UnityEngine.EventSystems event data (BaseEventData, PointerEventData, RaycastResult): plain
// holders of what the input module sets.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        // The event system is not kept: nothing here asks for it back.
        internal BaseEventData(EventSystem eventSystem) { }

        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
    }

    // The object that a UI raycast hit.
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
