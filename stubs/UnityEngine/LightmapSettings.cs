// Stand-in for the Unity engine's LightmapSettings (the scene's baked lightmaps; the list is kept).
namespace UnityEngine
{
    public static class LightmapSettings
    {
        private static LightmapData[] current = new LightmapData[0];

        public static LightmapData[] lightmaps
        {
            get { return (LightmapData[])current.Clone(); }
            set { current = value != null ? (LightmapData[])value.Clone() : new LightmapData[0]; }
        }
    }
}
