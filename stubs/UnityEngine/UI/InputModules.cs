// Stands in for Unity's UnityEngine.EventSystems.BaseInputModule and PointerInputModule, as VirtualCursorInputModule
// builds on them: the raycast results, the pointer data and the move, which sends exit and enter as the object under the
// pointer changes (what the UI raycast finds: see EventSystem).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();

        protected EventSystem eventSystem => GetComponent<EventSystem>();

        public abstract void Process();

        // The first result, or an empty one when there is none.
        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates) => candidates.Count > 0 ? candidates[0] : default;
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        readonly Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        // The pointer data of id; made when there is none and create is set. True when it was made now.
        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (m_PointerData.TryGetValue(id, out data) || !create) return false;
            m_PointerData[id] = data = new PointerEventData(eventSystem) { pointerId = id };
            return true;
        }

        // Enter and exit follow the object under the pointer, as Unity's HandlePointerExitAndEnter sends them: exit to the
        // object left and its parents, enter to the object reached and its parents, up to the parent that both share.
        protected virtual void ProcessMove(PointerEventData pointerEvent)
        {
            GameObject left = pointerEvent.pointerEnter, reached = pointerEvent.pointerCurrentRaycast.gameObject;
            if (left == reached) return;
            Transform shared = null;
            for (Transform t = left ? left.transform : null; t != null && shared == null; t = t.parent)
                for (Transform r = reached ? reached.transform : null; r != null && shared == null; r = r.parent)
                    if (r == t) shared = t;
            for (Transform t = left ? left.transform : null; t != null && t != shared; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, pointerEvent, ExecuteEvents.pointerExitHandler);
            pointerEvent.pointerEnter = reached;
            for (Transform t = reached ? reached.transform : null; t != null && t != shared; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, pointerEvent, ExecuteEvents.pointerEnterHandler);
        }
    }
}
