// Stand-in for the Unity engine's SphereCollider (a sphere shape: center and radius kept, bounds computed).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        public override Bounds bounds
        {
            get
            {
                float r = m_Radius * MaxScale();
                return new Bounds(transform.TransformPoint(m_Center), new Vector3(r * 2f, r * 2f, r * 2f));
            }
        }
    }
}
