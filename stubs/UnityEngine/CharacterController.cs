// Stand-in for the Unity engine's CharacterController (Move moves the transform; nothing collides here).
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private float m_Radius = 0.5f;
        private bool grounded;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }

        public float height { get { return m_Height; } set { m_Height = value; } }

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        // True when the last Move touched the ground; with no colliders here nothing is touched.
        public bool isGrounded { get { return grounded; } }

        public override Bounds bounds
        {
            get { return LocalBoxToWorld(m_Center, new Vector3(m_Radius * 2f, Mathf.Max(m_Height, m_Radius * 2f), m_Radius * 2f)); }
        }

        // Moves the object by motion; nothing stands in the way, so no side is reported as touched.
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position = transform.position + motion;
            grounded = false;
            return CollisionFlags.None;
        }
    }
}
