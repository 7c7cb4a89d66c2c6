// Stand-in for the Unity engine's Application (paths, platform facts, quit).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string foundAssets;

        // IXVOVIA_ASSETS, else the first src/Assets found walking up from the program and from the current folder.
        public static string dataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("IXVOVIA_ASSETS");
                if (!string.IsNullOrEmpty(env)) return Normalize(Path.GetFullPath(env));
                if (foundAssets == null)
                    foundAssets = FindAssets(AppContext.BaseDirectory) ?? FindAssets(Directory.GetCurrentDirectory())
                                  ?? Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets");
                return Normalize(foundAssets);
            }
        }

        static string FindAssets(string start)
        {
            for (DirectoryInfo d = string.IsNullOrEmpty(start) ? null : new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "src", "Assets");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }

        static string Normalize(string path) => path.Replace('\\', '/').TrimEnd('/');

        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        // IXVOVIA_SAVE, else ~/.ixvovia/save; made if missing.
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("IXVOVIA_SAVE");
                string path = !string.IsNullOrEmpty(env)
                    ? Path.GetFullPath(env)
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ixvovia", "save");
                Directory.CreateDirectory(path);
                return Normalize(path);
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Path.GetTempPath(), "ixvovia-cache");
                Directory.CreateDirectory(path);
                return Normalize(path);
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                    return RuntimePlatform.WindowsPlayer;
                if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
                    return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool isMobilePlatform => false;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>
        /// Always true here; Unity reports whether the player has focus.
        /// </summary>
        public static bool isFocused => true;
        public static string version => "1.0.0";
        public static string productName => "IxvoVia";
        public static string companyName => "IxvoVia";
        public static string identifier => "com.ixvovia.game";
        public static string unityVersion => "2018.4.0f1";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Always the local area network here; Unity reports the device's actual network state.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>
        /// Always English here; Unity reports the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static event Action quitting;

        /// <summary>
        /// Unlike Unity, which ends the player, this only sets EngineLoop.QuitRequested and runs
        /// the quitting handlers at once.
        /// </summary>
        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
            Action handlers = quitting;
            if (handlers != null) handlers();
        }

        /// <summary>
        /// Empty: no browser is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { }
    }
}
