/*
 * Loads a protobuf ClientConfig from StreamingAssets as a coroutine, so it must be driven by a
 * coroutine runner such as StartCoroutine. On a download error or a parse failure it logs and
 * stops. Config then keeps its previous value and ConfigLoadFinish is not raised.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using gamedef;

/// <summary>
/// 配置加载类: 从 StreamingAssets 读取配置表(protobuf 格式的 ClientConfig)。
/// </summary>
public class ConfigLoader
{
    /// <summary>
    /// 已加载的配置表; 加载完成之前为 null。
    /// </summary>
    public static ClientConfig Config { get; private set; }

    /// <summary>
    /// 配置表加载完成时触发(加载失败时不触发)。
    /// </summary>
    public static event Action ConfigLoadFinish;

    /// <summary>
    /// 读取 StreamingAssets/<paramref name="name"/> 并解析为 ClientConfig。以协程方式运行。
    /// </summary>
    public static IEnumerator LoadConfig(string name)
    {
        string path = Path.Combine(Application.streamingAssetsPath, name);
        string url = path.Contains("://") ? path : "file://" + path;

        WWW www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogErrorFormat("Failed to load config {0}: {1}", name, www.error);
            yield break;
        }

        // Parse catches exceptions, logs them and returns null.
        ClientConfig config = Parse(name, www.bytes);
        if (config == null)
        {
            yield break;
        }

        Config = config;
        Debug.LogFormat("Config {0} loaded", name);

        if (ConfigLoadFinish != null)
        {
            ConfigLoadFinish();
        }
    }

    private static ClientConfig Parse(string name, byte[] bytes)
    {
        try
        {
            using (var stream = new MemoryStream(bytes))
            {
                return ProtoBuf.Serializer.Deserialize<ClientConfig>(stream);
            }
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("Failed to parse config {0}: {1}", name, e.Message);
            return null;
        }
    }
}
