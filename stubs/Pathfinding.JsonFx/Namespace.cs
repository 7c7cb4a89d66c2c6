// Stand-in for JsonFx as bundled with the A* Pathfinding Project: the game imports namespace Pathfinding.Serialization.JsonFx (Scripts/Common/ResourcesManager.cs) without using anything from it.
// A namespace of a referenced assembly only exists through a type in it, so it holds one internal marker.
namespace Pathfinding.Serialization.JsonFx
{
    internal static class NamespaceMarker
    {
    }
}
