// Stands in for Unity's UnityEngine.EventSystems.EventSystem: it runs its input module's Process every frame.
// UI raycasts: Unity's graphic raycaster finds the UI graphics drawn under a screen point; here nothing is drawn, so the
// host's drawing is stood in for by the one object it has placed under a screen point (SetObjectAt: the start puts the
// button that the cursor is moved onto under the cursor's screen point). RaycastAll finds that object while the pointer
// is at that point and the object is active, and nothing else.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        Vector2 m_HostPoint;
        GameObject m_HostObject;

        // ---- stand-in setter: the host's UI as drawn, the object under that screen point ----
        public void SetObjectAt(Vector2 screenPoint, GameObject target) => (m_HostPoint, m_HostObject) = (screenPoint, target);

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (m_HostObject != null && m_HostObject.activeInHierarchy && eventData.position == m_HostPoint)
                raycastResults.Add(new RaycastResult { gameObject = m_HostObject });
        }

        void OnEnable()
        {
            if (current == null) current = this;
        }

        void OnDisable()
        {
            if (current == this) current = null;
        }

        void Update()
        {
            BaseInputModule module = GetComponent<BaseInputModule>();
            if (current == this && module != null && module.IsActive()) module.Process();
        }
    }
}
