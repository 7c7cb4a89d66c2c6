// Stand-in for the Unity engine's AssetBundle (a packed set of assets; the game's files only hold a field of it).
namespace UnityEngine
{
    public class AssetBundle : Object
    {
    }
}
