// Stand-in for Unity's RectTransformUtility: screen points against UI rectangles, with real math.
// With no camera (a screen-space overlay canvas) a screen point is a point on the canvas.
namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        // Where the ray through the screen point meets the rectangle's plane.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Vector3 origin;
            Vector3 direction;
            if (cam == null)
            {
                // Unity starts this ray at depth -100; this stub starts it 100 before the
                // rectangle's own depth.
                origin = new Vector3(screenPoint.x, screenPoint.y, rect.position.z - 100f);
                direction = Vector3.forward;
            }
            else
            {
                var ray = cam.ScreenPointToRay(screenPoint);
                origin = ray.origin;
                direction = ray.direction;
            }
            var normal = rect.rotation * Vector3.back;
            var facing = Vector3.Dot(direction, normal);
            if (Mathf.Approximately(facing, 0f))
                return false;
            var distance = Vector3.Dot(rect.position - origin, normal) / facing;
            if (distance < 0f)
                return false;
            worldPoint = origin + direction * distance;
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 worldPoint;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint))
                return false;
            var local = rect.InverseTransformPoint(worldPoint);
            return rect.rect.Contains(new Vector2(local.x, local.y));
        }
    }
}
