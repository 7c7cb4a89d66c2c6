// Stand-in for LitJson: the game imports namespace LitJson (IxvoViaMania/.../StarTreasureItemModel.cs) without using anything from it.
// A namespace of a referenced assembly only exists through a type in it, so it holds one internal marker.
namespace LitJson
{
    internal static class NamespaceMarker
    {
    }
}
