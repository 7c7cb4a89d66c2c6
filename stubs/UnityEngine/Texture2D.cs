// Stand-in for the Unity engine's Texture2D (an image asset; no pixels are held here).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
    }
}
