// Stand-in for RootMotion (Final IK): the game imports namespace RootMotion (MineralPickaxe/.../Game/GameElementPool.cs) without using anything from it.
// A namespace of a referenced assembly only exists through a type in it, so it holds one internal marker.
namespace RootMotion
{
    internal static class NamespaceMarker
    {
    }
}
