// Stands in for Unity's UnityEngine.EventSystems.BaseInputModule and PointerInputModule, as VirtualCursorInputModule
// builds on them: the raycast results, the pointer data and the move. UI raycasts hit nothing here (see EventSystem),
// so the pointer is over no object and no enter or exit is sent.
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

        // Enter and exit follow the object under the pointer: there is none here.
        protected virtual void ProcessMove(PointerEventData pointerEvent) { }
    }
}
