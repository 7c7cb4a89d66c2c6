// Stand-in for PolyNav (2D navigation): the game imports namespace PolyNav (client/Assets/Prefabs/Generic/LevelConfig.cs) without using anything from it.
// A namespace of a referenced assembly only exists through a type in it, so it holds one internal marker.
namespace PolyNav
{
    internal static class NamespaceMarker
    {
    }
}
