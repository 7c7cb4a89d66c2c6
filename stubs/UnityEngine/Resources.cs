// Stand-in for the Unity engine's Resources (assets read from <dataPath>/Resources; a missing prefab is a blank one).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        // Other stand-ins (Sprite, Texture2D, AudioClip ...) plug their loaders in here: (asset path, file or null) -> asset.
        static readonly Dictionary<Type, Func<string, string, Object>> loaders = new Dictionary<Type, Func<string, string, Object>>();

        internal static void RegisterLoader(Type type, Func<string, string, Object> loader)
        {
            lock (loaders) loaders[type] = loader;
        }

        static string Root => Path.Combine(Application.dataPath, "Resources");

        static string Clean(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        // The folder of the path, matched without regard to case, as Unity's asset paths are.
        static string FindDirectory(string relative)
        {
            string dir = Root;
            if (!Directory.Exists(dir)) return null;
            if (relative.Length == 0) return dir;
            foreach (string part in relative.Split('/'))
            {
                string next = null;
                foreach (string d in Directory.GetDirectories(dir))
                    if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase)) { next = d; break; }
                if (next == null) return null;
                dir = next;
            }
            return dir;
        }

        // A file with any extension whose name is the path's last part.
        static string FindFile(string path)
        {
            int slash = path.LastIndexOf('/');
            string dir = FindDirectory(slash < 0 ? "" : path.Substring(0, slash));
            if (dir == null) return null;
            string name = LastPart(path);
            foreach (string f in Directory.GetFiles(dir))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase)) return f;
            }
            return null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Clean(path);
            Type type = systemTypeInstance ?? typeof(Object);
            string file = FindFile(path);
            return LoadAsset(path, file, type);
        }

        static Object LoadAsset(string path, string file, Type type)
        {
            string key = type.FullName + ":" + path;
            Object cached;
            if (cache.TryGetValue(key, out cached) && cached) return cached;
            Object asset = Make(path, file, type);
            if (asset) cache[key] = asset;
            return asset;
        }

        static Object Make(string path, string file, Type type)
        {
            bool isPrefab = file != null && file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase);
            // Any file other than a prefab, asked for as Object, comes back as a TextAsset of its
            // raw bytes, where Unity gives the asset the file was imported as, such as a Texture2D
            // for an image.
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null && !isPrefab))
                return file == null ? null : new TextAsset(LastPart(path), File.ReadAllBytes(file));
            // A GameObject or Object request with no file, or with a prefab file, gives a blank
            // template named after the path, not the prefab's contents; Unity gives null for a
            // path with no asset.
            if (type == typeof(GameObject) || type == typeof(Object)) return Template(path);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject template = Template(path);
                // A component type gives that component on the template, added if absent, where
                // Unity gives null when the prefab has no such component.
                return template.GetComponent(type) ?? template.AddComponent(type);
            }
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            Func<string, string, Object> loader;
            lock (loaders)
            {
                if (!loaders.TryGetValue(type, out loader))
                {
                    foreach (KeyValuePair<Type, Func<string, string, Object>> kv in loaders)
                        if (type.IsAssignableFrom(kv.Key)) { loader = kv.Value; break; }
                }
            }
            return loader == null ? null : loader(path, file);
        }

        // The prefab stands as a blank template of the same name, one per path.
        static GameObject Template(string path)
        {
            string key = "prefab:" + path;
            Object cached;
            if (cache.TryGetValue(key, out cached) && cached) return (GameObject)cached;
            GameObject go = GameObject.CreateTemplate(LastPart(path));
            cache[key] = go;
            return go;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            // The load runs at once, so the request is already done when returned, where Unity's
            // finishes on a later frame.
            request.m_Asset = Load(path, type);
            request.Complete();
            return request;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            var result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        // Every asset of the type in the folder and its subfolders.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Clean(path);
            Type type = systemTypeInstance ?? typeof(Object);
            var found = new List<Object>();
            string dir = FindDirectory(path);
            if (dir == null) return found.ToArray();
            string root = Root;
            foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                bool isPrefab = f.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase);
                if (type == typeof(GameObject) && !isPrefab) continue;
                string rel = f.Substring(root.Length).Replace('\\', '/').Trim('/');
                int dot = rel.LastIndexOf('.');
                if (dot > rel.LastIndexOf('/')) rel = rel.Substring(0, dot);
                Object asset = LoadAsset(rel, f, type);
                if (asset && type.IsInstanceOfType(asset)) found.Add(asset);
            }
            return found.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded, unlike Unity, and the operation is done at once.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        /// <summary>
        /// Empty body: the asset stays loaded and cached, where Unity frees it.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static Object[] FindObjectsOfTypeAll(Type type) => Object.FindObjectsOfTypeAll(type);

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            Object[] all = Object.FindObjectsOfTypeAll(typeof(T));
            var result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        internal static void Forget() => cache.Clear();
    }
}
