// Stand-in for the Unity engine's AnimatorControllerParameter (a parameter of an animator controller).
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;

        public int nameHash { get { return Animator.StringToHash(name); } }
    }
}
