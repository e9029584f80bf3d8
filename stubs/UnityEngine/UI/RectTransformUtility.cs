// Stand-in for UnityEngine (UI module): RectTransformUtility, screen <-> rectangle conversions (no camera = pixel space).
namespace UnityEngine
{
    public static partial class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        // 屏幕点发出的射线与矩形所在平面的交点
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Canvas.DriveRootOf(rect);
            Ray ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, -1000f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
            Vector3 normal = rect.rotation * Vector3.back;
            float d = Vector3.Dot(ray.direction, normal);
            worldPoint = Vector3.zero;
            if (System.Math.Abs(d) < 1e-6f)
                return false;
            float t = Vector3.Dot(rect.position - ray.origin, normal) / d;
            worldPoint = ray.origin + ray.direction * t;
            return t >= 0f;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            bool hit = ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world);
            localPoint = hit ? (Vector2)rect.InverseTransformPoint(world) : Vector2.zero;
            return hit;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 p))
                return false;
            Rect r = rect.rect;
            return p.x >= r.x && p.y >= r.y && p.x <= r.x + r.width && p.y <= r.y + r.height;
        }
    }
}
