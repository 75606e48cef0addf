using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MetalMindStart
{
    // The virtual cursor over the UI, as its input module sends the pointer's events to what is under it: the UI is not
    // drawn here, so a button is found by its name. Pointer -1 is the left (confirm) button, -2 the right (cancel) one.
    public static class Buttons
    {
        // The active button of that name (the last made, if several), or null.
        public static GameObject Find(string name) =>
            Object.FindObjectsOfType<Selectable>().LastOrDefault(b => b.name == name && b.isActiveAndEnabled)?.gameObject;

        static void Send<T>(GameObject button, ExecuteEvents.EventFunction<T> pointerEvent, int pointer) where T : IEventSystemHandler =>
            ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current) { pointerId = pointer }, pointerEvent);

        // The cursor moves onto the button.
        public static void Point(GameObject button) => Send(button, ExecuteEvents.pointerEnterHandler, -1);

        // A click on the button.
        public static void Click(GameObject button, int pointer = -1) => Send(button, ExecuteEvents.pointerClickHandler, pointer);

        public static bool Click(string name)
        {
            GameObject button = Find(name);
            if (button) Click(button);
            return button;
        }

        // The cursor onto the button, whose mouse button is clicked and held down (a pointer-down each frame of the time)
        // then let go.
        public static void Hold(GameObject button, float seconds, int pointer = -1)
        {
            Point(button);
            Click(button, pointer);
            UnityHost.Step(Program.FrameTime);
            for (int frame = 0; frame < Mathf.RoundToInt(seconds / Program.FrameTime); frame++)
            {
                Send(button, ExecuteEvents.pointerDownHandler, pointer);
                UnityHost.Step(Program.FrameTime);
            }
            Send(button, ExecuteEvents.pointerUpHandler, pointer);
        }
    }
}
