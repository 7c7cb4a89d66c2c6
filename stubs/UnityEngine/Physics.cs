// Stand-in for the Unity engine's Physics queries, answered from the live colliders of the scene with plain geometry
// (box and character shapes as their world bounds, spheres as spheres); no simulation runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // Unity's default for queries without a mask: every layer but "Ignore Raycast".
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Collider c in Colliders(layerMask, true))
            {
                if (Overlaps(c, position, radius)) return true;
            }
            return false;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, DefaultRaycastLayers);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var found = new List<Collider>();
            foreach (Collider c in Colliders(layerMask, true))
            {
                if (Overlaps(c, position, radius)) found.Add(c);
            }
            return found.ToArray();
        }

        // The enabled colliders of active objects on the mask's layers (triggers too when asked, as queries hit them).
        internal static IEnumerable<Collider> Colliders(int layerMask, bool triggers)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (!triggers && c.isTrigger)) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                yield return c;
            }
        }

        static bool Overlaps(Collider c, Vector3 position, float radius)
        {
            var sphere = c as SphereCollider;
            if (sphere != null)
            {
                float r = sphere.radius * sphere.MaxScale() + radius;
                return (sphere.transform.TransformPoint(sphere.center) - position).sqrMagnitude <= r * r;
            }
            return c.bounds.SqrDistance(position) <= radius * radius;
        }

        // The nearest collider along the ray (a sphere of the radius swept along it); a shape that holds the origin
        // is not hit, as in Unity.
        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            if (direction == Vector3.zero) return false;
            var ray = new Ray(origin, direction);
            bool hit = false;
            float nearest = maxDistance;
            foreach (Collider c in Colliders(layerMask, true))
            {
                float distance;
                if (!Intersect(c, ray, radius, out distance) || distance > nearest) continue;
                nearest = distance;
                hit = true;
                hitInfo = new RaycastHit(ray.GetPoint(distance), distance);
            }
            return hit;
        }

        static bool Intersect(Collider c, Ray ray, float radius, out float distance)
        {
            distance = 0f;
            var sphere = c as SphereCollider;
            if (sphere != null)
            {
                Vector3 center = sphere.transform.TransformPoint(sphere.center);
                float r = sphere.radius * sphere.MaxScale() + radius;
                Vector3 toCenter = center - ray.origin;
                float c2 = toCenter.sqrMagnitude - r * r;
                if (c2 <= 0f) return false;
                float b = Vector3.Dot(toCenter, ray.direction);
                float d = b * b - c2;
                if (b < 0f || d < 0f) return false;
                distance = b - Mathf.Sqrt(d);
                return true;
            }
            Bounds box = c.bounds;
            if (radius > 0f) box.Expand(radius * 2f);
            if (box.Contains(ray.origin)) return false;
            return box.IntersectRay(ray, out distance);
        }
    }
}
