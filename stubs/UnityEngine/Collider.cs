// Stand-in for the Unity engine's Collider (the base of the physics shapes; no physics runs here).
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        // The rigidbody the collider moves with: the one on its own object or the nearest parent.
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // World-space box around the shape; a shapeless collider is a point at the object's position.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        // The world-space box around a local box (center, size) of this collider's transform.
        internal Bounds LocalBoxToWorld(Vector3 center, Vector3 size)
        {
            var half = size * 0.5f;
            var result = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3(
                    center.x + ((i & 1) == 0 ? -half.x : half.x),
                    center.y + ((i & 2) == 0 ? -half.y : half.y),
                    center.z + ((i & 4) == 0 ? -half.z : half.z));
                result.Encapsulate(transform.TransformPoint(corner));
            }
            return result;
        }

        internal float MaxScale()
        {
            var s = transform.lossyScale;
            return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }
}
