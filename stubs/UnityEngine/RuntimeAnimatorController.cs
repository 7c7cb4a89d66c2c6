// Stand-in for the Unity engine's RuntimeAnimatorController (the controller asset that an Animator plays).
namespace UnityEngine
{
    /// <summary>
    /// Holds no animation clips, unlike Unity's controller.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
    }
}
