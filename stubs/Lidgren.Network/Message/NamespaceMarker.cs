// Stand-in for the Lidgren.Network.Message namespace: the game's message classes import it, but call nothing in it.
namespace Lidgren.Network.Message
{
    internal static class NamespaceMarker
    {
    }
}
