using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MetalMindStart
{
    // The virtual cursor over the UI: the UI is not drawn here, so the host finds a button by its name and places it under
    // the cursor's screen point, where the UI raycast finds it; the mouse's buttons are pressed (the left, Fire1, confirms;
    // the right, Fire2, takes back) and the game's input module (VirtualCursorInputModule) sends the pointer's events.
    public static class Buttons
    {
        // The active button of that name (the last made, if several), or null.
        public static GameObject Find(string name) =>
            Object.FindObjectsOfType<Selectable>().LastOrDefault(b => b.name == name && b.isActiveAndEnabled)?.gameObject;

        // The cursor moves onto the button: it is under the cursor's screen point from now on.
        public static void Point(GameObject button) =>
            EventSystem.current.SetObjectAt(VirtualCursorManager.VCursorMngIns.GetCurrentCursorScreenPos(), button);

        // The cursor onto the button, the left mouse button pressed for a frame.
        public static void Click(GameObject button) => Hold(button, 0f);

        // The cursor onto the button, the mouse button pressed and held down for the time, then let go (seen the next frame).
        public static void Hold(GameObject button, float seconds, KeyCode mouseButton = KeyCode.Mouse0)
        {
            Point(button);
            Keyboard.Set(mouseButton, true);
            for (int frame = 0; frame <= Mathf.RoundToInt(seconds / Program.FrameTime); frame++) UnityHost.Step(Program.FrameTime);
            Keyboard.Set(mouseButton, false);
        }
    }
}
