/*
 * Switches between two mutually exclusive task views, daily and mean-line, through two bindable
 * flags; each command sets one flag true and the other false. Start creates both commands, selects
 * the daily view, registers the source as "GameDailyAndMeanLineTaskViewModel", then selects the
 * mean-line view. As a result, the mean-line view is the one enabled once Start finishes.
 */
using Gravity.DataBinding;
using UnityEngine;
using Gravity.IxvoVia;

/// <summary>
/// 游戏任务所需的ViewModel
/// </summary>
public class GameTaskViewModel : BindableMonoBehaviour {

    //组合用语言
    private const string GameTaskViewModelString = "GameDailyAndMeanLineTaskViewModel";

    private bool dailyTaskEnable;

    private bool meanLineTaskEnable;

    /// <summary>
    /// 日常任务界面的显示判断
    /// </summary>
    public bool DailyTaskEnable
    {
        get { return dailyTaskEnable; }
        set { SetProperty(ref dailyTaskEnable, value, "DailyTaskEnable"); }
    }

    /// <summary>
    /// 主线任务界面的显示判断
    /// </summary>
    public bool MeanLineTaskEnable
    {
        get { return meanLineTaskEnable; }
        set { SetProperty(ref meanLineTaskEnable, value, "MeanLineTaskEnable"); }
    }

    /// <summary>
    /// 打开DailyTask界面的命令
    /// </summary>
    public ICommand OpenDailyTaskCommand { get; private set; }

    /// <summary>
    /// 打开MeanLineTask界面的命令
    /// </summary>
    public ICommand OpenMeanLineTaskICommand { get; private set; }

    void Start () 
    {
        GameDataManager gameDataManager = GameDataManager.GetInstance();
        OpenDailyTaskCommand = new RelayCommand(OpenDailyTask);
        OpenMeanLineTaskICommand = new RelayCommand(OpenMeanLineTask);
        // This runs before the source is registered.
        OpenDailyTask();
        if (BindingManager.Instance != null)
            BindingManager.Instance.AddSource(this, GameTaskViewModelString);
        // This runs after registration, so bound views see the switch. It also overrides the daily
        // selection made just above.
        OpenMeanLineTask();
	}

    void OnDestroy()
    {
        if (BindingManager.Instance != null)
            BindingManager.Instance.RemoveSource(this);
    }

    /// <summary>
    /// 进入任务界面
    /// </summary>
    private void EnterTaskPanel()
    {

    }

    /// <summary>
    /// 退出任务界面
    /// </summary>
    private void ExitTaskPanel()
    {

    }

    /// <summary>
    /// 打开日常任务界面
    /// </summary>
    void OpenDailyTask()
    {
        // Both flags are always set together, so after either command exactly one view is enabled.
        DailyTaskEnable = true;
        MeanLineTaskEnable = false;
    }

    /// <summary>
    /// 打开成就任务界面
    /// </summary>
    void OpenMeanLineTask()
    {
        DailyTaskEnable = false;
        MeanLineTaskEnable = true;
    }

}
