// Stand-in for the Unity engine's MeshFilter (holds the mesh a MeshRenderer draws).
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }
}
