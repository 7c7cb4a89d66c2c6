/*
 * Keeps JSON tables parsed ahead of time in a dictionary keyed by path. PreLoad parses a TextAsset
 * into a given type and stores the result, and Load<T> hands back the stored object cast to T. The
 * single instance is created on first use of Instance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 数据管理: 保存预加载的数据表(JSON 格式的 TextAsset), 按路径取用。
/// </summary>
public class DataManager
{
    private static DataManager instance;

    private readonly Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

    public static DataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DataManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// 把 <paramref name="asset"/> 的 JSON 解析为 <paramref name="type"/>, 以 <paramref name="path"/> 保存。
    /// </summary>
    public void PreLoad(string path, Type type, TextAsset asset)
    {
        if (type == null)
        {
            Debug.LogErrorFormat("Unknown data type for {0}", path);
            return;
        }

        try
        {
            object data = JsonConvert.DeserializeObject(asset.text, type);
            // Loading the same path again replaces the earlier entry; when parsing fails, the
            // catch leaves any earlier entry in place.
            dataDictionary[path] = data;
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("Failed to parse data {0} as {1}: {2}", path, type.Name, e.Message);
        }
    }

    /// <summary>
    /// 取预加载的数据; 没有预加载时返回 null。
    /// </summary>
    public T Load<T>(string path) where T : class
    {
        object data;
        if (!dataDictionary.TryGetValue(path, out data))
        {
            Debug.LogErrorFormat("Data {0} is not loaded", path);
            return null;
        }

        // A stored object of another type, or a table stored as null from JSON "null", gives null
        // and a logged error rather than an exception.
        T value = data as T;
        if (value == null)
        {
            Debug.LogErrorFormat("Data {0} is {1}, not {2}", path, data == null ? "null" : data.GetType().Name, typeof(T).Name);
        }
        return value;
    }
}
