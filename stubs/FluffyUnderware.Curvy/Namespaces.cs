// Stand-in for the Curvy namespaces that the game imports without using anything from them
// (FluffyUnderware.Curvy.Generator.Modules, FluffyUnderware.DevTools, FluffyUnderware.DevTools.Extensions).
// A namespace of a referenced assembly only exists through a type in it, so each holds one internal marker.
namespace FluffyUnderware.Curvy.Generator.Modules
{
    internal static class NamespaceMarker
    {
    }
}

namespace FluffyUnderware.DevTools
{
    internal static class NamespaceMarker
    {
    }
}

namespace FluffyUnderware.DevTools.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
