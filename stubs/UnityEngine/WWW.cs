// Stand-in for the Unity engine's WWW (reads file:// URLs and paths from disk; http(s) fails as with no network).
// As a download, it is done from the frame after the one that started it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// The whole file is read at construction, and only the reported completion waits for a later
    /// frame. Unlike Unity's WWW, post data and headers are ignored, so no POST is sent. Response
    /// headers are always empty, progress jumps from 0 to 1, and Dispose frees nothing.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_Url;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        bool m_Done;
        readonly int m_StartFrame;

        public WWW(string url)
        {
            m_Url = url;
            m_StartFrame = Time.frameCount;
            Fetch();
        }

        public WWW(string url, byte[] postData) : this(url) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url) { }

        void Fetch()
        {
            string url = m_Url ?? "";
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    m_Error = "Cannot connect to destination host";
                    return;
                }
                string path = ToPath(url);
                if (!File.Exists(path))
                {
                    m_Error = "Couldn't open file " + path;
                    return;
                }
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            finally
            {
                m_Done = true;
            }
        }

        static string ToPath(string url)
        {
            if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return url;
            string path = Uri.UnescapeDataString(url.Substring("file://".Length));
            // file:///C:/x on Windows
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            return path;
        }

        public string url => m_Url;
        public bool isDone => m_Done && Time.frameCount > m_StartFrame;
        public float progress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;
        public string error => m_Error;
        public byte[] bytes => m_Error == null ? m_Bytes : new byte[0];
        public int bytesDownloaded => bytes.Length;
        public string text => m_Error == null ? TextAsset.DecodeText(m_Bytes) : "";
        public Dictionary<string, string> responseHeaders => new Dictionary<string, string>();

        public override bool keepWaiting => !isDone;

        public void Dispose() { }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");
    }
}
