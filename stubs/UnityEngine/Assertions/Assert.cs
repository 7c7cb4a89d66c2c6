// Stand-in for the Unity engine's UnityEngine.Assertions namespace (Assert); the game's files import it
// but call none of its checks.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
