// Stands in for Unity's UnityEngine.Screen, Cursor and CursorLockMode: values held.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }

    public enum CursorLockMode { Locked = 1 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}
