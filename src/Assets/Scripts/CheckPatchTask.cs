/*
 * Chooses where the asset bundle manifest is loaded from and reports completion as a loading task.
 * StartTask runs Initialize, which picks either the bundled StreamingAssets folder or a versioned
 * CDN folder and then calls InitializeManager. That method points AssetBundleManager at the URL,
 * waits for its initialize request and stores in successFlag whether a manifest object exists. If
 * the CDN attempt fails, the manager is reset and the local folder is tried. If the local attempt
 * fails, a message box opens and IsDone stays false, so the task only finishes on success.
 */
using AssetBundles;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CheckPatchTask : MonoBehaviour, ITask
{
	public string bundleUri;
    public string messageBoxName;
	/// <summary>
	/// Selects the CDN subfolder, so 100 gives a folder ending in "/v100/". It must also appear in
	/// the config's patchVersions for the CDN to be used.
	/// </summary>
	public int currentPatchVersion = 100;
    public bool enableDebug;

    private float progress;

    private bool isDone;

    public float Progress
    {
        get
        {
            return progress;
        }
    }

    public bool IsDone
    {
        get { return isDone; }
    }

    private bool successFlag;

    public void StartTask()
    {
		StartCoroutine(Initialize());
    }

    IEnumerator Initialize()
    {
		AssetBundleManager.logMode = AssetBundleManager.LogMode.JustErrors;

        var localPath = string.Format("{0}/AssetBundles/", Application.streamingAssetsPath);
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            localPath = string.Format("file://{0}", localPath);
        }
        bool useLocal = false;
        var config = MasterServer.Instance.currentConfig;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            useLocal = true;
        }
        else if (config.enablePatchServer && config.patchVersions.Contains(currentPatchVersion))
        {
            useLocal = false;
        }
        else
        {
            useLocal = true;
        }
        
        if (useLocal)
        {
            yield return StartCoroutine(InitializeManager(localPath));
        }
        else
        {
            
            // Example: with cdnUrl A, bundleUri B and version 100 this yields "A/B/v100/".
            var serverUrl = string.Format("{0}/{1}/v{2}/", MasterServer.Instance.cdnUrl, bundleUri, currentPatchVersion);
            yield return StartCoroutine(InitializeManager(serverUrl));
        }

		if (successFlag)
		{
			OnAssetBundleSuccess();
			yield break;
		}

        // Local bundles are the last resort, so their failure is reported instead of retried.
        if (useLocal)
        {
            OnLocalAssetBundleFailed();
            yield break;
        }
		
		if (enableDebug)
		{
            Debug.Log("Failed to download server AssetBundles, use local instead.");
		}
		// Reset clears what the failed CDN attempt left in the manager before it is pointed at the
		// local folder.
		AssetBundleManager.Reset();
		yield return StartCoroutine(InitializeManager(localPath));

		if (successFlag)
		{
			OnAssetBundleSuccess();
		}
		else
		{
			OnLocalAssetBundleFailed();
		}
    }

	private void OnLocalAssetBundleFailed()
	{
		if (enableDebug)
		{
			Debug.LogFormat("Failed to load local AssetBundle.");
		}
        var args = new MessageBoxManager.MessageBoxArgs();
        args.titleText = "数据错误";
        args.messageText = "游戏资源错误\n请重新安装游戏！";
        args.yesText = "确定";
        // Only a Yes result quits. The box is closed either way, and the task stays unfinished.
        args.resultCallback = OnMessageBox;
        MessageBoxManager.Instance.Open(messageBoxName, args);
	}

    private void OnAssetBundleSuccess()
    {
        if (enableDebug)
        {
            Debug.LogFormat("AssetBundle initialized.");
        }
        isDone = true;
        progress = 1;
    }

    void OnMessageBox(MessageBoxResult result)
    {
        if (result == MessageBoxResult.Yes)
        {
            Application.Quit();
        }
        MessageBoxManager.Instance.Close(messageBoxName, true);
    }

	IEnumerator InitializeManager(string url)
	{
        // A null URL switches the manager to its development server instead of a source URL.
        if (url == null)
        {
            if (enableDebug)
            {
                Debug.LogFormat("Initialize Manager with development mode.");
            }
            AssetBundleManager.SetDevelopmentAssetBundleServer();
        }
        else
        {
            if (enableDebug)
            {
                Debug.LogFormat("Initialize Manager. url={0}", url);
            }
            AssetBundleManager.SetSourceAssetBundleURL(url);
        }

        var request = AssetBundleManager.Initialize();
        // Initialize may return no request; then nothing is awaited and the manifest check below
        // decides success.
        if (request != null)
        {
            yield return StartCoroutine(request);
        }

        // 检查对应的版本是否下载下来
        successFlag = AssetBundleManager.AssetBundleManifestObject != null;
	}
}
