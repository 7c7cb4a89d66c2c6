// Stand-in for the Unity engine's Texture (the base of the image assets; no pixels are held here).
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
