// Stand-in for the Spine animation runtime: the game imports namespace Spine (Assets/_Scripts/Game/Element/BoostGround.cs) without using anything from it.
// A namespace of a referenced assembly only exists through a type in it, so it holds one internal marker.
namespace Spine
{
    internal static class NamespaceMarker
    {
    }
}
