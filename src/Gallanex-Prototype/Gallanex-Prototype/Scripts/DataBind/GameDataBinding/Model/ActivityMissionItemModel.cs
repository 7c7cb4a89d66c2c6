/*
 * Bindable item for one activity mission, pairing its configured data with the player's
 * MissionMessage. Only the first configured reward becomes a RewardItemModel, which supplies the
 * icon and count shown. Once SetMissionMessage attaches the player's message, a change to its
 * CurrentValue or State refreshes every bound property and updates the ActivityScoreItem red
 * point.
 */
using Gravity;
using Gravity.DataBinding;
using Gravity.IxvoVia;
/// <summary>
/// 活动任务item，不是怪物猎人中
/// </summary>
public class ActivityMissionItemModel : BindableObject
{
    /// <summary>
    /// 活动数据
    /// </summary>
    private ActivityMissionData nestActivityMissionData;
    /// <summary>
    /// 任务数据
    /// </summary>
    private MissionMessage nestMissionMessage;
    /// <summary>
    /// 奖励物品信息
    /// </summary>
    private RewardItemModel nestRewardItemInfo;
    /// <summary>
    /// 领取奖励命令
    /// </summary>
    private ICommand clickGetRewardCommand;

    public ActivityMissionItemModel(ActivityMissionData data)
    {
        nestActivityMissionData = data;
        nestMissionMessage = new MissionMessage();
        // The reward item is built only when at least one reward is configured. Otherwise
        // nestRewardItemInfo stays null, so CollectCount and IconName rely on a reward being
        // present.
        if(nestActivityMissionData.Rewards.Count >0)
        {
            Reward reward = nestActivityMissionData.Rewards[0];
            nestRewardItemInfo = new RewardItemModel();
            nestRewardItemInfo.SetRewardItemInfo(reward.ItemType, reward.ItemID, reward.Amount);
        }
    }
    /// <summary>
    /// 任务数据消息
    /// </summary>
    public MissionMessage NestMissionMessage{get{return nestMissionMessage;}}
    /// <summary>
    /// 活动数据
    /// </summary>
    public ActivityMissionData NestActivityMissionData { get { return nestActivityMissionData; } }
    /// <summary>
    /// 收取数量
    /// </summary>
    public int CollectCount
    {
        get
        {
            return nestRewardItemInfo.Count;
        }
    }
    /// <summary>
    /// 图标名称
    /// </summary>
    public string IconName
    {
        get
        {
            return nestRewardItemInfo.IconName;
        }
    }
    /// <summary>
    /// 任务要求数值
    /// </summary>
    public int TargetValue { get { return nestActivityMissionData.TargetValue; } }

    /// <summary>
    /// 使用本地光Pannel
    /// </summary>
    public bool CanUseGlowBg
    {
        get
        {
            // Only the Completed state lights the glow background; Claimed does not.
            return nestMissionMessage.State == MissionState.Completed;
        }
    }

    /// <summary>
    /// 领取奖励命令
    /// </summary>
    public ICommand ClickGetRewardCommand
    {
        get { return clickGetRewardCommand; }
        set
        {
            SetProperty(ref clickGetRewardCommand, value, "ClickGetRewardCommand");
        }
    }
    #region public 方法

    /// <summary>
    /// 设置任务数据
    /// </summary>
    /// <param name="msg"></param>
    public void SetMissionMessage(MissionMessage msg)
    {
        nestMissionMessage = msg;
        nestMissionMessage.PropertyChanged += nestMissionMessage_PropertyChanged;
        // Replaying "State" right away makes the bindings and the red point match the supplied
        // message without waiting for its next change.
        nestMissionMessage_PropertyChanged(nestMissionMessage, "State");
    }

    #endregion
    #region 事件处理
    void nestMissionMessage_PropertyChanged(object obj, string propertyName)
    {
        if(propertyName == "CurrentValue" || propertyName == "State")
        {
            // Both names feed several properties, so every binding is refreshed at once.
            NotifyAllPropertiesChanged();
            //红点控制
            if(nestMissionMessage.State == MissionState.Completed)
            {
                RedPointUtility.AddItem(BaseNodeType.ActivityScoreItem, this);
            }
            else if(nestMissionMessage.State == MissionState.Claimed)
            {
                RedPointUtility.RemoveItem(BaseNodeType.ActivityScoreItem, this);
            }
        }
    }

    #endregion
}
