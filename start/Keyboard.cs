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

        // A key pressed for one frame and released the next.
        public static void Press(KeyCode key) => Hold(key, 0f);

        // A key held down for the time (a frame at least), then released (seen the next frame).
        public static void Hold(KeyCode key, float seconds)
        {
            Set(key, true);
            Program.Frames(Mathf.Max(seconds, Program.FrameTime));
            Set(key, false);
            UnityHost.Step(Program.FrameTime);
        }

        // The mouse wheel turned by the amount for a frame (the Mouse ScrollWheel axis), then at rest.
        public static void Wheel(float amount)
        {
            Input.SetAxis("Mouse ScrollWheel", amount);
            UnityHost.Step(Program.FrameTime);
            Input.SetAxis("Mouse ScrollWheel", 0f);
        }
    }
}
