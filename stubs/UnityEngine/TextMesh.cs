// Stand-in for the Unity engine's TextMesh (3D text; the text is kept, nothing is drawn).
namespace UnityEngine
{
    public class TextMesh : Component
    {
        [SerializeField] private string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value; } }
    }
}
