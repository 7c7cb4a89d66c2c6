// Stand-in for the Unity engine's Rigidbody (settings kept; no physics simulation runs here).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;

        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }

        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

        // No simulation runs, so a body never sleeps and waking it changes nothing.
        public void WakeUp() { }
    }
}
