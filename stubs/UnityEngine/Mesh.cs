// Stand-in for the Unity engine's Mesh (a geometry asset; no geometry is held here).
namespace UnityEngine
{
    public class Mesh : Object
    {
        // Joins the given meshes into this one; no geometry is held here, so only the call is taken.
        public void CombineMeshes(CombineInstance[] combine)
        {
        }
    }
}
