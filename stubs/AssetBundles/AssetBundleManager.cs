// Stand-in for the AssetBundle Manager sample (namespace AssetBundles): loads assets from plain folders, one a bundle.
using System;
using System.IO;
using UnityEngine;

namespace AssetBundles
{
    /// <summary>
    /// Reads assets from a bundle source: a folder (a path or a file:// URL) holding one sub-folder per bundle
    /// (&lt;source&gt;/&lt;bundle&gt;/&lt;asset&gt;.&lt;any extension&gt;). Initialize succeeds when the folder is there
    /// (AssetBundleManifestObject is set); an http(s) source answers with an error, as with no network. A TextAsset is
    /// loaded from the file's bytes; a missing bundle or asset is a failed load (an error is logged and GetAsset gives null).
    /// </summary>
    public class AssetBundleManager
    {
        public enum LogMode
        {
            All,
            JustErrors
        }

        public static LogMode logMode = LogMode.All;

        private static string baseDownloadingURL;
        private static AssetBundleFolderManifest manifest;

        /// <summary>The manifest of the source, or null until Initialize has found the source.</summary>
        public static AssetBundleFolderManifest AssetBundleManifestObject
        {
            get { return manifest; }
        }

        /// <summary>Sets the source: a folder path or URL, usually ending with '/'.</summary>
        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            baseDownloadingURL = absolutePath;
            LogInfo("Source AssetBundle URL: " + absolutePath);
        }

        /// <summary>No development server runs here: the bundles in StreamingAssets stand in for it.</summary>
        public static void SetDevelopmentAssetBundleServer()
        {
            SetSourceAssetBundleURL(Application.streamingAssetsPath + "/AssetBundles/");
        }

        /// <summary>Reads the source's manifest; AssetBundleManifestObject stays null when the source is not there.</summary>
        public static AssetBundleLoadManifestOperation Initialize()
        {
            manifest = null;
            var root = ToLocalPath(baseDownloadingURL);
            if (root == null)
            {
                // ToLocalPath has logged why.
            }
            else if (!Directory.Exists(root))
            {
                LogError("Failed to load AssetBundle manifest: no folder at " + root);
            }
            else
            {
                manifest = new AssetBundleFolderManifest(root);
                LogInfo("AssetBundle manifest loaded from " + root);
            }

            return new AssetBundleLoadManifestOperation();
        }

        /// <summary>Forgets the source and its manifest.</summary>
        public static void Reset()
        {
            baseDownloadingURL = null;
            manifest = null;
        }

        /// <summary>Loads <paramref name="assetName"/> of <paramref name="type"/> from bundle <paramref name="assetBundleName"/>.</summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            LogInfo("Loading " + assetName + " from " + assetBundleName + " bundle");
            if (manifest == null)
            {
                LogError("Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
                return null;
            }

            return new AssetBundleLoadAssetOperation(LoadAsset(assetBundleName, assetName, type));
        }

        private static UnityEngine.Object LoadAsset(string assetBundleName, string assetName, Type type)
        {
            var bundleFolder = FindEntry(manifest.Root, assetBundleName, true);
            if (bundleFolder == null)
            {
                LogError("Failed to load AssetBundle " + assetBundleName + ": no folder in " + manifest.Root);
                return null;
            }

            var file = FindEntry(bundleFolder, assetName, false);
            if (file == null)
            {
                LogError("There is no asset with name \"" + assetName + "\" in " + assetBundleName);
                return null;
            }

            if (type != null && !type.IsAssignableFrom(typeof(TextAsset)))
            {
                LogError("Cannot load asset " + assetName + " as " + type.Name + ": only TextAsset is read from files");
                return null;
            }

            return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
        }

        /// <summary>
        /// Finds the folder (a bundle path such as "data/common", segment by segment) or the file (an asset name,
        /// with any extension) under <paramref name="parent"/>; names match ignoring case, an exact match first.
        /// </summary>
        private static string FindEntry(string parent, string name, bool folder)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (folder)
            {
                var current = parent;
                foreach (var segment in name.Split('/', '\\'))
                {
                    if (segment.Length == 0)
                    {
                        continue;
                    }

                    string found = null;
                    foreach (var dir in Directory.GetDirectories(current))
                    {
                        var dirName = Path.GetFileName(dir);
                        if (dirName == segment)
                        {
                            found = dir;
                            break;
                        }

                        if (found == null && string.Equals(dirName, segment, StringComparison.OrdinalIgnoreCase))
                        {
                            found = dir;
                        }
                    }

                    if (found == null)
                    {
                        return null;
                    }

                    current = found;
                }

                return current;
            }

            string match = null;
            foreach (var file in Directory.GetFiles(parent))
            {
                var fileName = Path.GetFileName(file);
                var bare = Path.GetFileNameWithoutExtension(file);
                if (fileName.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                if (bare == name || fileName == name)
                {
                    return file;
                }

                if (match == null && (string.Equals(bare, name, StringComparison.OrdinalIgnoreCase) ||
                                      string.Equals(fileName, name, StringComparison.OrdinalIgnoreCase)))
                {
                    match = file;
                }
            }

            return match;
        }

        /// <summary>The folder a source URL names, or null (with an error) when it is not a local one.</summary>
        private static string ToLocalPath(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                LogError("No AssetBundle source set: call SetSourceAssetBundleURL first");
                return null;
            }

            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    return new Uri(url).LocalPath;
                }
                catch (UriFormatException)
                {
                    return url.Substring("file://".Length);
                }
            }

            if (url.Contains("://"))
            {
                LogError("Cannot reach " + url + ": no network");
                return null;
            }

            return url;
        }

        private static void LogInfo(string text)
        {
            if (logMode == LogMode.All)
            {
                Debug.Log("[AssetBundleManager] " + text);
            }
        }

        private static void LogError(string text)
        {
            Debug.LogError("[AssetBundleManager] " + text);
        }
    }
}
