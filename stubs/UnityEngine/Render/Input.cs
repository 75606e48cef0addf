// Stands in for Unity's UnityEngine.Input and KeyCode: the state is set by the host or a test through the Set* stand-in
// setters; Down/Up hold for the frame after the change, until NextFrame (called by the frame loop at frame end).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9, Escape = 27, Space = 32,
        A = 97, D = 100, E, F, G, P = 112, Q, R, S, T, W = 119, X, Y,
        Keypad1 = 257, Keypad2 = 258, LeftShift = 304, LeftAlt = 308,
        Mouse0 = 323, Mouse1,
    }

    public static class Input
    {
        static readonly HashSet<string> s_Held = new HashSet<string>();
        static readonly HashSet<string> s_Down = new HashSet<string>();
        static readonly HashSet<string> s_Up = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }

        static void Set(string control, bool pressed)
        {
            if (pressed && s_Held.Add(control)) s_Down.Add(control);
            else if (!pressed && s_Held.Remove(control)) s_Up.Add(control);
        }

        // ---- stand-in setters ----
        public static void SetKey(KeyCode key, bool pressed) => Set("key:" + key, pressed);
        public static void SetButton(string buttonName, bool pressed) => Set("button:" + buttonName, pressed);
        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
        public static void NextFrame() { s_Down.Clear(); s_Up.Clear(); }

        public static bool GetKey(KeyCode key) => s_Held.Contains("key:" + key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains("key:" + key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains("key:" + key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// An undefined button name gives false here, unlike Unity, which throws.
        /// </summary>
        public static bool GetButton(string buttonName) => s_Held.Contains("button:" + buttonName);
        public static bool GetButtonDown(string buttonName) => s_Down.Contains("button:" + buttonName);
        public static bool GetButtonUp(string buttonName) => s_Up.Contains("button:" + buttonName);
        /// <summary>
        /// An axis never set gives 0 here, unlike Unity, which throws for an undefined axis.
        /// </summary>
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float value) ? value : 0f;
    }
}
