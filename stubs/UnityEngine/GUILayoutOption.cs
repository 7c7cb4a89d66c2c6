// Stand-in for the Unity engine's GUILayoutOption (a size option of the immediate-mode GUI layout).
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
    }
}
