// Stand-in for the Unity engine's CharacterController: Move moves the transform and stops a vertical move on the solid
// (non-trigger) colliders of the scene, as the ground and ceilings stop it; sideways nothing blocks it here.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private float m_Radius = 0.5f;
        private bool grounded;

        // How far apart two surfaces still count as touching.
        const float Skin = 0.01f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }

        public float height { get { return m_Height; } set { m_Height = value; } }

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        // True when the last Move ended standing on a collider.
        public bool isGrounded { get { return grounded; } }

        public override Bounds bounds
        {
            get { return LocalBoxToWorld(m_Center, new Vector3(m_Radius * 2f, Mathf.Max(m_Height, m_Radius * 2f), m_Radius * 2f)); }
        }

        // Moves the object by motion: sideways freely, then up or down until the shape meets the top (or underside)
        // of a solid collider below (or above) it; reports the sides touched.
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position = transform.position + new Vector3(motion.x, 0f, motion.z);
            grounded = false;
            if (motion.y == 0f || !enabled)
            {
                transform.position = transform.position + new Vector3(0f, motion.y, 0f);
                return CollisionFlags.None;
            }

            Bounds shape = bounds;
            float dy = motion.y;
            bool stopped = false;
            foreach (Collider c in Physics.Colliders(~0, false))
            {
                if (c == this || c.transform.IsChildOf(transform)) continue;
                Bounds other = c.bounds;
                if (shape.max.x <= other.min.x || shape.min.x >= other.max.x || shape.max.z <= other.min.z || shape.min.z >= other.max.z) continue;
                if (dy < 0f && shape.min.y >= other.max.y - Skin && shape.min.y + dy <= other.max.y)
                {
                    dy = Mathf.Min(0f, other.max.y - shape.min.y);
                    stopped = true;
                }
                else if (dy > 0f && shape.max.y <= other.min.y + Skin && shape.max.y + dy >= other.min.y)
                {
                    dy = Mathf.Max(0f, other.min.y - shape.max.y);
                    stopped = true;
                }
            }
            transform.position = transform.position + new Vector3(0f, dy, 0f);
            if (!stopped)
            {
                return CollisionFlags.None;
            }
            grounded = motion.y < 0f;
            // Sides is never returned here; in Unity a move blocked sideways sets
            // CollisionFlags.Sides.
            return motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
        }
    }
}
