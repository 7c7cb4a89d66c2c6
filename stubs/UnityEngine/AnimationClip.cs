// Stand-in for the Unity engine's AnimationClip (an animation asset; none is loaded here).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }
}
