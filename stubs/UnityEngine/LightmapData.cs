// Stand-in for the Unity engine's LightmapData (the textures of one baked lightmap).
namespace UnityEngine
{
    public class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
    }
}
