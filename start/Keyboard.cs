using UnityEngine;

namespace MetalMindStart
{
    // The keyboard and mouse as the project's input settings read them.
    public static class Keyboard
    {
        // A key down or up. W, A, S and D move the Horizontal and Vertical axes, each from its two keys still down (both or
        // neither: 0); the mouse's left and right buttons are also the Fire1 and Fire2 buttons.
        public static void Set(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
            if (key == KeyCode.Mouse0) Input.SetButton("Fire1", down);
            if (key == KeyCode.Mouse1) Input.SetButton("Fire2", down);
            Input.SetAxis("Horizontal", Axis(KeyCode.D, KeyCode.A));
            Input.SetAxis("Vertical", Axis(KeyCode.W, KeyCode.S));
        }

        static float Axis(KeyCode positive, KeyCode negative) => (Input.GetKey(positive) ? 1f : 0f) - (Input.GetKey(negative) ? 1f : 0f);

        // The mouse wheel turned by the amount (0: at rest), the Mouse ScrollWheel axis.
        public static void Wheel(float amount) => Input.SetAxis("Mouse ScrollWheel", amount);
    }
}
