// Stands in for Unity's UnityEngine.EventSystems.EventSystem and BaseRaycaster: selection, raycasts through the
// enabled raycasters, and the input module's Process every frame. Nothing is hit-tested against drawn pixels.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            currentSelectedGameObject = selected;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster raycaster in BaseRaycaster.s_Raycasters.ToArray())
            {
                if (raycaster.IsActive())
                    raycaster.Raycast(eventData, raycastResults);
            }
            // Nearest first: the deepest graphic, then the shortest distance.
            raycastResults.Sort((a, b) => a.depth != b.depth ? b.depth.CompareTo(a.depth) : a.distance.CompareTo(b.distance));
        }

        protected override void OnEnable()
        {
            if (current == null)
                current = this;
        }

        protected override void OnDisable()
        {
            if (current == this)
                current = null;
        }

        protected virtual void Update()
        {
            if (current != this)
                return;
            BaseInputModule module = GetComponent<BaseInputModule>();
            if (module != null && module.IsActive())
                module.Process();
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        protected override void OnEnable() { s_Raycasters.Add(this); }

        protected override void OnDisable() { s_Raycasters.Remove(this); }
    }
}
