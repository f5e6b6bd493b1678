// Stand-in for UnityEngine.RectTransformUtility (the engine): screen points to a rectangle's local
// space. Screen-space canvases here have their world space in screen pixels, so the camera's
// projection is the identity.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (rect == null)
                return false;
            var local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local))
                return false;
            var r = rect.rect;
            return local.x >= r.x && local.x <= r.x + r.width && local.y >= r.y && local.y <= r.y + r.height;
        }
    }
}
