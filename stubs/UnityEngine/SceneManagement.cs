// Stand-in for the Unity engine's SceneManagement (scenes are built in code by builders the host registers).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        readonly string m_Name;
        readonly int m_BuildIndex;

        internal Scene(int handle, string name, int buildIndex)
        {
            m_Handle = handle;
            m_Name = name;
            m_BuildIndex = buildIndex;
        }

        public int handle => m_Handle;
        public string name => m_Name;
        public string path => m_Name == null ? null : "Assets/Scenes/" + m_Name + ".unity";
        public int buildIndex => m_BuildIndex;
        public bool isLoaded => IsValid();
        public bool IsValid() => m_Handle != 0;

        public int rootCount => GetRootGameObjects().Length;

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in Engine.GameObjects())
                if (!go.isDestroyed && go.transform.m_Parent == null && SceneManager.SceneOf(go).m_Handle == m_Handle && m_Handle != 0) roots.Add(go);
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        class PendingLoad
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        static readonly List<string> buildOrder = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<PendingLoad> pending = new List<PendingLoad>();
        const int DontDestroyOnLoadHandle = -1;
        static int nextHandle = 1;
        static Scene active = new Scene(nextHandle, "", -1);

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        /// <summary>
        /// Fixed at one, where Unity counts every loaded scene, additive ones included.
        /// </summary>
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => buildOrder.Count;

        internal static void Register(string name, Action build)
        {
            if (!builders.ContainsKey(name)) buildOrder.Add(name);
            builders[name] = build;
        }

        internal static Scene SceneOf(GameObject go)
        {
            GameObject root = go.transform.root.gameObject;
            if (root.isTemplate) return default(Scene);
            if (root.dontDestroyOnLoad) return new Scene(DontDestroyOnLoadHandle, "DontDestroyOnLoad", -1);
            return active;
        }

        public static Scene GetActiveScene() => active;
        /// <summary>
        /// The index is ignored and the active scene comes back, where Unity gives the loaded scene
        /// at that index.
        /// </summary>
        public static Scene GetSceneAt(int index) => active;
        public static Scene GetSceneByName(string name) => active.name == name ? active : default(Scene);
        public static Scene GetSceneByBuildIndex(int buildIndex) => active.buildIndex == buildIndex ? active : default(Scene);
        /// <summary>
        /// Never switches the active scene: true only when the scene is already active, where Unity
        /// makes any loaded scene active.
        /// </summary>
        public static bool SetActiveScene(Scene scene) => scene == active;

        static string NameOf(int sceneBuildIndex)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < buildOrder.Count) return buildOrder[sceneBuildIndex];
            Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex + ".");
            return null;
        }

        // The load happens at the end of the frame, as in Unity.
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending.Add(new PendingLoad { name = sceneName, mode = mode });
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            string name = NameOf(sceneBuildIndex);
            if (name != null) LoadScene(name, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { progress = 0.9f };
            pending.Add(new PendingLoad { name = sceneName, mode = mode, operation = op });
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
            => LoadSceneAsync(NameOf(sceneBuildIndex) ?? "", mode);

        // End of frame: loads what was asked for (an async load waits for allowSceneActivation).
        internal static void ProcessPending()
        {
            foreach (PendingLoad load in pending.ToArray())
            {
                if (load.operation != null && !load.operation.allowSceneActivation) continue;
                pending.Remove(load);
                Load(load.name, load.mode);
                if (load.operation != null) load.operation.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            Action build;
            if (name == null || !builders.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            Scene loaded;
            if (mode == LoadSceneMode.Single)
            {
                Scene old = active;
                Engine.DestroyScene(true);
                active = new Scene(++nextHandle, name, buildOrder.IndexOf(name));
                Time.timeSinceLevelLoad = 0f;
                if (old.IsValid() && sceneUnloaded != null) Safe(() => sceneUnloaded(old));
                loaded = active;
            }
            else loaded = new Scene(++nextHandle, name, buildOrder.IndexOf(name));
            Safe(build);
            if (sceneLoaded != null) Safe(() => sceneLoaded(loaded, mode));
        }

        static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Reset()
        {
            pending.Clear();
            active = new Scene(++nextHandle, "", -1);
        }
    }
}
