// Stand-in for the Unity engine's Motion (what an animator state plays: a clip).
namespace UnityEngine
{
    public class Motion : Object
    {
    }
}
