/*
 * Backs the rule message box. Either PopRuleMessageBox overload fills the bound rule text, reward
 * text and a flag telling whether the two-part layout is used, then opens RuleMessageBox. The exit
 * command plays the exit sound and closes that box. Start creates the exit command before adding
 * the binding source under RuleViewModel, and OnDestroy removes the source.
 */
using UnityEngine.UI;

public class RuleViewModel : Gravity.DataBinding.BindableMonoBehaviour
{
    private const string BindingName = "RuleViewModel";
    private bool isDoubleDesc;
    private string ruleDescription;
    private string rewardDescription;

    public bool IsDoubleDesc
    {
        get { return isDoubleDesc; }
        set { this.SetProperty(ref isDoubleDesc, value); }
    }

    public string RewardDescription
    {
        get { return rewardDescription; }
        set { this.SetProperty(ref rewardDescription, value); }
    }
    public string RuleDescription
    {
        get { return ruleDescription; }
        set { this.SetProperty(ref ruleDescription, value); }
    }

    public Gravity.DataBinding.ICommand ExitCommnad
    {
        get;
        private set;
    }

    private void Start()
    {
        ExitCommnad = new Gravity.DataBinding.RelayCommand(ExitAction);
        BindUtility.AddSource(this, BindingName);
    }

    private void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    /// <summary>
    /// 退出当前页面
    /// </summary>
    void ExitAction()
    {
        PlayExitAudio();
        MessageBoxManager.Instance.Close("RuleMessageBox", true);
    }

    /// <summary>
    /// 弹出规则对话框(无奖励描述)
    /// </summary>
    public void PopRuleMessageBox(string text)
    {
        // The single-text form clears RewardDescription and sets IsDoubleDesc false, so reward
        // text from an earlier two-part call does not linger.
        RuleDescription = text;
        RewardDescription = string.Empty;
        IsDoubleDesc = false;
        MessageBoxManager.Instance.Open("RuleMessageBox", new MessageBoxManager.MessageBoxArgs());
    }

    /// <summary>
    /// 弹出规则对话框(有奖励描述)
    /// </summary>
    public void PopRuleMessageBox(string ruleText, string rewardText)
    {
        RuleDescription = ruleText;
        RewardDescription = rewardText;
        IsDoubleDesc = true;
        MessageBoxManager.Instance.Open("RuleMessageBox", new MessageBoxManager.MessageBoxArgs());
    }

    #region 私有方法

    void PlayExitAudio()
    {
        // Plays only when an audio manager instance is available; otherwise closing stays silent.
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }

    #endregion 私有方法
}
