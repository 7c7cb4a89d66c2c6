/*
 * Exposes a single back command for this panel. Start creates the command and then registers the
 * source under BindName through BindUtility, and OnDestroy removes it. Pressing back plays the
 * exit click and leaves the current menu through ScreenManager.
 */
using Gravity.DataBinding;
using UnityEngine;
using Gravity.IxvoVia;

/// <summary>
/// 消磨时间界面的ViewModel
/// </summary>
public class TimerDropsViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// 绑定的钥匙
    /// </summary>
    public const string BindName = "TimerDropsViewModel";
    /// <summary>
    /// 返回按钮的命令
    /// </summary>
    public ICommand BackCommand { get;private  set; }

    void Start()
    {
        // The command is created before registration so that it already exists when the source is
        // added.
        InitializeCommand();
        BindUtility.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }


    /// <summary>
    /// 初始化所有的命令
    /// </summary>
    void InitializeCommand()
    {
        BackCommand = new RelayCommand(CloseThisPanel);
    }

    /// <summary>
    /// 退出消磨时间界面
    /// </summary>
    void CloseThisPanel()
    {
        PlayExitAudio();
        ScreenManager.Instance.ExitCurrentMenu();
    }

    //退出按钮时音效
    void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
    }

}
