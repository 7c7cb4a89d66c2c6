// Stand-in for the Unity engine's GeometryUtility (camera frustum planes and box tests, computed for real).
namespace UnityEngine
{
    public static class GeometryUtility
    {
        // The six planes of the camera's view, in the engine's order (left, right, bottom, top, near, far),
        // each facing into the view.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var t = camera.transform;
            var p = t.position;
            var forward = t.rotation * Vector3.forward;
            var right = t.rotation * Vector3.right;
            var up = t.rotation * Vector3.up;
            var planes = new Plane[6];
            if (camera.orthographic)
            {
                float halfHeight = camera.orthographicSize;
                float halfWidth = halfHeight * camera.aspect;
                planes[0] = new Plane(right, p - right * halfWidth);
                planes[1] = new Plane(-right, p + right * halfWidth);
                planes[2] = new Plane(up, p - up * halfHeight);
                planes[3] = new Plane(-up, p + up * halfHeight);
            }
            else
            {
                // Built from fieldOfView and aspect alone; Unity uses the camera's projection
                // matrix, so a custom one changes the planes there but not here.
                float tanV = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
                float tanH = tanV * camera.aspect;
                planes[0] = new Plane(Vector3.Cross(up, forward - right * tanH).normalized, p);
                planes[1] = new Plane(Vector3.Cross(forward + right * tanH, up).normalized, p);
                planes[2] = new Plane(Vector3.Cross(forward - up * tanV, right).normalized, p);
                planes[3] = new Plane(Vector3.Cross(right, forward + up * tanV).normalized, p);
            }
            planes[4] = new Plane(forward, p + forward * camera.nearClipPlane);
            planes[5] = new Plane(-forward, p + forward * camera.farClipPlane);
            return planes;
        }

        // True when the box is inside or touches every plane (on the side each plane faces).
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            var center = bounds.center;
            var extents = bounds.extents;
            foreach (var plane in planes)
            {
                var n = plane.normal;
                var farthest = new Vector3(
                    center.x + (n.x >= 0f ? extents.x : -extents.x),
                    center.y + (n.y >= 0f ? extents.y : -extents.y),
                    center.z + (n.z >= 0f ? extents.z : -extents.z));
                if (plane.GetDistanceToPoint(farthest) < 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
