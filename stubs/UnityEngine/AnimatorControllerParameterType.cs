// Stand-in for the Unity engine's AnimatorControllerParameterType (the kind of an animator controller parameter).
namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }
}
