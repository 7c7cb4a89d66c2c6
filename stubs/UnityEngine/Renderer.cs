// Stand-in for the Unity engine's Renderer (the base of the drawing components; values kept, nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private int m_SortingLayerID;
        [SerializeField] private int m_LightmapIndex = -1;
        private bool ownsMaterial;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
                ownsMaterial = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; ownsMaterial = false; }
        }

        // The renderer's own material: the first time it is read, a copy of the shared one is made for this renderer.
        public Material material
        {
            get
            {
                var shared = sharedMaterial;
                if (shared != null && !ownsMaterial)
                {
                    var copy = new Material(shared);
                    copy.name = shared.name + " (Instance)";
                    m_Materials[0] = copy;
                    ownsMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownsMaterial = true;
            }
        }

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }

        public int lightmapIndex { get { return m_LightmapIndex; } set { m_LightmapIndex = value; } }

        // The world-space box around what is drawn; no geometry is held here, so it is the object's position.
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
}
