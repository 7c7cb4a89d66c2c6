// Stand-in for the Unity engine's LineRenderer (a line through points; the points are kept, nothing is drawn).
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                throw new System.ArgumentOutOfRangeException("index");
            }
            m_Positions[index] = position;
        }
    }
}
