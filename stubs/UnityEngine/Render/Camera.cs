// Stands in for Unity's UnityEngine.Camera: Camera.main, and a plain orthographic screen/world mapping
// around the camera's position over the whole Screen (rotation ignored, nothing rendered).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.CompareTag("MainCamera")) return camera;
                return null;
            }
        }

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return new Vector3(offset.x / UnitsPerPixel + Screen.width * 0.5f, offset.y / UnitsPerPixel + Screen.height * 0.5f, offset.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 origin = transform.position;
            return new Vector3(origin.x + (position.x - Screen.width * 0.5f) * UnitsPerPixel, origin.y + (position.y - Screen.height * 0.5f) * UnitsPerPixel, origin.z + position.z);
        }
    }
}
