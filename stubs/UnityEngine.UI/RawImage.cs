// Stand-in for Unity's RawImage (UnityEngine.UI): keeps the texture it shows (nothing is drawn).
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
        [SerializeField]
        private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }
}
