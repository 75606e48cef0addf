// Stands in for Unity's UnityEngine.EventSystems.ExecuteEvents: finds the handler interface on the target's
// active components and calls it.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (!(data is T))
                throw new ArgumentException("Invalid type: " + data.GetType() + " passed to event expecting " + typeof(T));
            return data as T;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (handler, eventData) => handler.OnPointerEnter(ValidateEventData<PointerEventData>(eventData));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (handler, eventData) => handler.OnPointerExit(ValidateEventData<PointerEventData>(eventData));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (handler, eventData) => handler.OnPointerDown(ValidateEventData<PointerEventData>(eventData));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (handler, eventData) => handler.OnPointerUp(ValidateEventData<PointerEventData>(eventData));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (handler, eventData) => handler.OnPointerClick(ValidateEventData<PointerEventData>(eventData));

        // Calls functor on every active component of target that implements T; true when there was one.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = new List<T>();
            if (target != null && target.activeInHierarchy)
            {
                foreach (Component component in target.GetComponents<Component>())
                {
                    if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                        handlers.Add(handler);
                }
            }
            foreach (T handler in handlers)
            {
                try { functor(handler, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        // Executes on root, then on each parent in turn, until an object handles it; returns that object.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, callbackFunction))
                    return t.gameObject;
            }
            return null;
        }
    }
}
