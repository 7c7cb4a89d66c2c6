// Stand-in for the DataEye SDK's DataEyeMissionAnalytics namespace, which the game imports (MainMenuViewModel.cs) without using anything from it.
// A namespace of a referenced assembly only exists through a type in it, so it holds one internal marker.
namespace DataEyeMissionAnalytics
{
    internal static class NamespaceMarker
    {
    }
}
