using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using System;

#region 数据结构

public class ResourcesManager : BaseSingleton<ResourcesManager>
{
    public struct Data
    {
        public Dictionary<string, List<Vector3List>> dic;
    }

    public struct Vector3List
    {
        public string key;
        public Vector3 pos;
        public Vector3 rotation;
        public Vector3 scale;
        public int orderInLayer;
        public bool active;
    }
    #endregion

    List<GameObject> allMapGameobject = new List<GameObject>();
    public Dictionary<string, List<Data>> allMapPos = new Dictionary<string, List<Data>>();

    public List<string> resName = new List<string>();

    private AssetBundleRequest bundle;
    private WWW www;
    private AssetBundle bundleAsset;

    void Awake()
    {
        base.Awake();
        // The config load starts as soon as the singleton wakes and runs as a coroutine on this
        // object.
        StartCoroutine(ConfigLoader.LoadConfig("config.pbb"));
    }

    /// <summary>
    /// The callback runs after the load request finishes, so it never runs before this method
    /// returns.
    /// </summary>
    public void LoadPrefab(string path, Action<GameObject> call)
    {
        StartCoroutine(LoadPrefabAsync(path, call));
    }

    public GameObject LoadPrefab(string path)
    {
        return Resources.Load<GameObject>(path);
    }

    /// <summary>
    /// The asset is null if nothing loads at the path or if it is not a GameObject, and the
    /// callback gets that null.
    /// </summary>
    IEnumerator LoadPrefabAsync(string path, Action<GameObject> call)
    {
        var pre = Resources.LoadAsync(path);
        yield return pre;
        call(pre.asset as GameObject);
    }

    public GameObject[] LoadAllPrefab(string path)
    {
        return Resources.LoadAll<GameObject>(path);
    }


    /// <summary>
    /// Returns the streaming assets folder as it is.
    /// </summary>
    public string GetAppDataPath()
    {
        string path = Application.streamingAssetsPath;
        string filepath = string.Empty;
        filepath = path;
        return filepath;
    }
}
