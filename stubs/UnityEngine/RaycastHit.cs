// Stand-in for the Unity engine's RaycastHit (what a physics query hit; queries here hit nothing).
namespace UnityEngine
{
    public struct RaycastHit
    {
        private Vector3 m_Point;
        private float m_Distance;

        public Vector3 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }
    }
}
