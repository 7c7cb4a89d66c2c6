// Stand-in for Lean Pool (object pooling): the game imports namespace Lean.Pool (Assets/Scripts/Skill/ContinousAttackSkill.cs) without using anything from it.
// A namespace of a referenced assembly only exists through a type in it, so it holds one internal marker.
namespace Lean.Pool
{
    internal static class NamespaceMarker
    {
    }
}
