// Stand-in for the Unity engine's AnimatorClipInfo (a clip an Animator layer is playing).
namespace UnityEngine
{
    public struct AnimatorClipInfo
    {
        private AnimationClip m_Clip;

        public AnimationClip clip { get { return m_Clip; } }
    }
}
