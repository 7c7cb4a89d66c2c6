// Stand-in for the Unity engine's TextAsset (a text or binary file read as an asset).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        string m_Text;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            m_Text = text ?? "";
            m_Bytes = Encoding.UTF8.GetBytes(m_Text);
        }

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_Bytes = bytes ?? new byte[0];
        }

        public string text => m_Text ?? (m_Text = DecodeText(m_Bytes));

        public byte[] bytes => m_Bytes;

        public override string ToString() => text;

        // UTF-8 without its byte-order mark, as the engine hands text over.
        internal static string DecodeText(byte[] data)
        {
            if (data == null) return "";
            int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(data, start, data.Length - start);
        }
    }
}
