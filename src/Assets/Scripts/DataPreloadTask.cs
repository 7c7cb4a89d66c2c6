/*
 * Loads a configured list of text data assets from asset bundles, one after another, and hands
 * each to DataManager for preloading. PreLoadData walks dataList, waits for LoadFromAssetBundle on
 * each item and one more frame after it, then marks the task done with progress 1. A missing
 * bundle or asset opens an error message box, and the loop still continues with the next item.
 */
using AssetBundles;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DataPreloadTask : MonoBehaviour, ITask
{
    [System.Serializable]
    public class DataItem
    {
        /// <summary>
        /// Path under the Data folder. Its directory part names the bundle and its file name names
        /// the asset.
        /// </summary>
        public string path;
        /// <summary>
        /// Resolved with Type.GetType, which yields null when the name cannot be resolved. The
        /// result is passed to DataManager unchanged.
        /// </summary>
        public string typeName;
    }

    private float progress;

    private bool done;

    public string messageBoxName;

    public List<DataItem> dataList;

    public float Progress
    {
        get
        {
            return progress;
        }
    }

    public bool IsDone
    {
        get { return done; }
    }

    public void StartTask()
    {
        StartCoroutine(PreLoadData());
    }

    void OnAssetBundleFailed(DataItem item)
    {
        Debug.LogErrorFormat("Failed to load data {0}", item.path);
        var args = new MessageBoxManager.MessageBoxArgs();
        args.titleText = "数据错误";
        args.messageText = "游戏资源读取错误！";
        args.yesText = "确定";
        args.resultCallback = OnMessageBox;
        MessageBoxManager.Instance.Open(messageBoxName, args);
    }

    void OnMessageBox(MessageBoxResult result)
    {
        if (result == MessageBoxResult.Yes)
        {
            Application.Quit();
        }
        MessageBoxManager.Instance.Close(messageBoxName, true);
    }

    IEnumerator PreLoadData()
    {
        var index = 0;
        while (index < dataList.Count)
        {
            var item = dataList[index];
            yield return StartCoroutine(LoadFromAssetBundle(item));
            // Progress uses the index before the increment, so with 4 items it reads 0, 0.25, 0.5
            // and 0.75, and only reaches 1 after the loop.
            progress = (float)index / (float)dataList.Count;
            yield return null;
            ++index;
        }

        progress = 1f;
        done = true;
    }

    private IEnumerator LoadFromAssetBundle(DataItem item)
    {
        string assetBundleDirectory = "Data";
		string bundlePath = assetBundleDirectory + "/" + item.path;
    	var type = System.Type.GetType(item.typeName);
        // Example: item.path "Items" gives bundlePath "Data/Items", bundle name "data"
        // (lower-cased) and asset name "Items".
        string assetBundleName = Path.GetDirectoryName(bundlePath).ToLower();
        string assetName = Path.GetFileName(bundlePath);
        var request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(TextAsset));
        // A null request means the manager could not start the load, so the failure box is shown
        // without waiting.
        if (request == null)
        {
            OnAssetBundleFailed(item);
            yield break;
        }
        yield return StartCoroutine(request);
        var asset = request.GetAsset<TextAsset>();
        if (asset == null)
        {
            OnAssetBundleFailed(item);
            yield break;
        }
        DataManager.Instance.PreLoad(item.path, type, asset);
    }
}
