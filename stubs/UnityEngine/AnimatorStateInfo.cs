// Stand-in for the Unity engine's AnimatorStateInfo (the state an Animator layer is playing).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int m_Name;
        private readonly int m_Tag;
        private readonly float m_NormalizedTime;

        internal AnimatorStateInfo(int nameHash, int tagHash, float normalizedTime)
        {
            m_Name = nameHash;
            m_Tag = tagHash;
            m_NormalizedTime = normalizedTime;
        }

        public int shortNameHash { get { return m_Name; } }
        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_NormalizedTime; } }

        /// <summary>
        /// Matches the short name only; Unity's IsName also matches the layer-qualified full path.
        /// </summary>
        public bool IsName(string name) { return Animator.StringToHash(name) == m_Name; }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
    }
}
