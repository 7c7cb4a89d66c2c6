// Stand-in for the Unity engine's RaycastHit (what a physics query hit: the point and how far along the ray).
namespace UnityEngine
{
    public struct RaycastHit
    {
        private Vector3 m_Point;
        private float m_Distance;

        internal RaycastHit(Vector3 point, float distance)
        {
            m_Point = point;
            m_Distance = distance;
        }

        public Vector3 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }
    }
}
