// Stands in for Unity's UnityEngine.RectTransformUtility: screen points into a rect's local space, for canvases
// that face their (orthographic) camera, or the screen itself when there is no camera.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 worldPoint = cam == null
                ? new Vector3(screenPoint.x, screenPoint.y, rect.position.z)
                : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z));
            localPoint = rect.InverseTransformPoint(worldPoint);
            return true;
        }
    }
}
