// Stand-in for the Unity engine's Behaviour (a component that can be enabled and disabled).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                OnEnabledChanged();
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !isDestroyed && m_GameObject != null && m_GameObject.activeInHierarchy;

        internal virtual void OnEnabledChanged() { }
    }
}
