// Stand-in for the Unity engine's BoxCollider (a box shape: center and size kept, bounds computed).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }

        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        public override Bounds bounds { get { return LocalBoxToWorld(m_Center, m_Size); } }
    }
}
