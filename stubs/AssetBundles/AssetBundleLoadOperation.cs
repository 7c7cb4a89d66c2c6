// Stand-in for the AssetBundle Manager sample's load operations: yieldable requests (IEnumerator) that end when done.
using System;
using System.Collections;

namespace AssetBundles
{
    /// <summary>A load that a coroutine can wait on (yield return StartCoroutine(operation)).</summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        /// <summary>True once the load has finished, whether it found what it looked for or not.</summary>
        public abstract bool IsDone();
    }

    /// <summary>The load of one asset; GetAsset gives it, or null when the load failed.</summary>
    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        private readonly UnityEngine.Object asset;

        internal AssetBundleLoadAssetOperation(UnityEngine.Object asset)
        {
            this.asset = asset;
        }

        public override bool IsDone()
        {
            return true;
        }

        public T GetAsset<T>() where T : UnityEngine.Object
        {
            return asset as T;
        }
    }

    /// <summary>The load of the manifest, which Initialize starts.</summary>
    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        public override bool IsDone()
        {
            return true;
        }
    }

    /// <summary>
    /// What the manifest of a bundle source holds here: the folder the bundles are read from, one sub-folder a bundle.
    /// </summary>
    public class AssetBundleFolderManifest
    {
        internal AssetBundleFolderManifest(string root)
        {
            Root = root;
        }

        internal string Root { get; private set; }
    }
}
