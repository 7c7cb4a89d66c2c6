// Stand-in for the Unity engine's Graphics (immediate drawing; nothing is drawn here).
namespace UnityEngine
{
    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera,
            int submeshIndex, MaterialPropertyBlock properties, bool castShadows, bool receiveShadows)
        {
        }
    }
}
