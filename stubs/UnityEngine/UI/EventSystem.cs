// Stands in for Unity's UnityEngine.EventSystems.EventSystem: it runs its input module's Process every frame.
// UI raycasts hit nothing here: no graphic is drawn, so RaycastAll finds no object under a pointer and the input
// module sends no event. A click comes from the start or a test, through ExecuteEvents.Execute or the button's onClick.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();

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
