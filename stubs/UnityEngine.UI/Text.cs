// Stand-in for Unity's Text (UnityEngine.UI): a label; keeps its string and font (nothing is drawn).
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField]
        private Font m_Font;

        [SerializeField]
        private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }
    }
}
