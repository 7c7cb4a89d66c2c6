// Stand-in for the Unity engine's AssetBundleRequest (loading an asset from an AssetBundle; the game's files only hold a field of it).
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
    }
}
