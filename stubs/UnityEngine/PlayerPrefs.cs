// Stand-in for the Unity engine's PlayerPrefs (key/value settings kept in a file under persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // One line a key: kind (i, f, s), key and value, tab-separated, with \t \n \\ escaped.
        const string FileName = "playerprefs.txt";

        static readonly Dictionary<string, KeyValuePair<char, string>> values = new Dictionary<string, KeyValuePair<char, string>>();
        static string loadedFrom;

        /// <summary>
        /// This stub keeps settings in a text file under persistentDataPath, unlike Unity, which
        /// uses the platform's own store, such as the registry on Windows or a plist on macOS.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        static void EnsureLoaded()
        {
            string path = FilePath;
            if (loadedFrom == path) return;
            loadedFrom = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3 || parts[0].Length != 1) continue;
                values[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            EnsureLoaded();
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> kv in values)
                sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
            string path = FilePath;
            string temp = path + ".tmp";
            File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
            if (File.Exists(path)) File.Delete(path);
            File.Move(temp, path);
        }

        static void Set(string key, char kind, string value)
        {
            EnsureLoaded();
            values[key ?? ""] = new KeyValuePair<char, string>(kind, value ?? "");
            // This stub writes the whole file on every set, unlike Unity, which writes changes to
            // disk only on Save or when the application quits.
            Save();
        }

        static bool TryGet(string key, char kind, out string value)
        {
            EnsureLoaded();
            KeyValuePair<char, string> entry;
            if (key != null && values.TryGetValue(key, out entry) && entry.Key == kind)
            {
                value = entry.Value;
                return true;
            }
            value = null;
            return false;
        }

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value);

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue)
        {
            string s;
            int v;
            return TryGet(key, 'i', out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static float GetFloat(string key, float defaultValue)
        {
            string s;
            float v;
            return TryGet(key, 'f', out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue)
        {
            string s;
            return TryGet(key, 's', out s) ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            EnsureLoaded();
            return key != null && values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            EnsureLoaded();
            if (key != null && values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            EnsureLoaded();
            values.Clear();
            Save();
        }

        // Drops what is in memory; the next call reads the file again (EngineLoop.Reset).
        internal static void Forget()
        {
            loadedFrom = null;
            values.Clear();
        }
    }
}
