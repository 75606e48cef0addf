using UnityEngine;

namespace MetalMindStart
{
    // The keyboard and mouse as the project's input settings read them.
    public static class Keyboard
    {
        // A key down or up; W, A, S and D move the Horizontal and Vertical axes.
        public static void Set(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
            float value = down ? 1f : 0f;
            switch (key)
            {
                case KeyCode.W: Input.SetAxis("Vertical", value); break;
                case KeyCode.S: Input.SetAxis("Vertical", -value); break;
                case KeyCode.D: Input.SetAxis("Horizontal", value); break;
                case KeyCode.A: Input.SetAxis("Horizontal", -value); break;
            }
        }
    }
}
