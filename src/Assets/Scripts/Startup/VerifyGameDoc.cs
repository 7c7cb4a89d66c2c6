/*
 * Startup task that compares the save version in Version.json, under the persistent data path,
 * with the fixed game version "1.0.0". A missing file, or a save version not above the game's,
 * finishes the task. A newer version opens a message box and leaves the task unfinished.
 */
using UnityEngine;
using Gravity.IxvoVia;

/// <summary>
/// 校验存档版本.
/// </summary>
public class VerifyGameDoc : MonoBehaviour, ITask
{
    public string messageBoxName;

    private float progress;
    public float Progress => this.progress;

    private bool done;
    public bool IsDone => this.done;

    /// <summary>
    /// 启动校验任务.
    /// </summary>
    public void StartTask()
    {
        var path = $"{Application.persistentDataPath}/{"Version.json"}";
        var version = this.TryLoadFromJson<Version>(path);
        if (version == null)
        {
            this.done = true;
            this.progress = 1;
            return;
        }
        var gameVersion = "1.0.0";
        // Versions are compared as strings, not numbers; "1.0.1" compares greater than "1.0.0".
        var saveVersion = version.saveVersion;
        // 使用低版本游戏读取高版本存档
        if (saveVersion.CompareTo(gameVersion) > 0)
        {
            Debug.LogFormat("Invalid save version {0}, path = {1}", saveVersion, path);
            this.VerifyGameSaveDocFailed();
            return;
        }
        this.done = true;
        this.progress = 1;
    }

    private void VerifyGameSaveDocFailed()
    {
        var args = new MessageBoxManager.MessageBoxArgs();
        args.titleText = "版本错误";
        args.messageText = "游戏低版本不能使用高版本存档！";
        args.yesText = "确定";
        args.resultCallback = OnMessageBox;
        MessageBoxManager.Instance.Open(this.messageBoxName, args);
    }
    
    private void OnMessageBox(MessageBoxResult result)
    {
        // Quits only on Yes; the box is closed for every result.
        if (result == MessageBoxResult.Yes)
        {
            Application.Quit();
        }
        MessageBoxManager.Instance.Close(this.messageBoxName, true);
    }

    private T TryLoadFromJson<T>(string path)
    {
        if(!System.IO.File.Exists(path))
        {
            // default(T) is null for class types, which StartTask treats as nothing to verify.
            return default(T);
        }

        var fireService = EncryptionService.Instance;
        var data = SaveHelper.Load<T>(path, fireService);
        return data;
    }
}
