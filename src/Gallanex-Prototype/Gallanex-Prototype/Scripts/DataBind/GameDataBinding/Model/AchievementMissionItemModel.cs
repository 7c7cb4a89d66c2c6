/*
 * Wraps one achievement mission's configured data and the player's progress message as a bindable
 * item for a mission list. The constructor looks up the KPI config for the mission type, starts
 * with a fresh LevelMissionMessage and builds the reward entry from that message's level.
 * SetAchievementMissionItemModelMsg later swaps in the player's message, subscribes to it and
 * replays "Level" and "State", so the value labels, the reward entry, the done flags and the red
 * point all match the new message. From then on, message changes become property notifications for
 * the bound view. CompareTo sorts unclaimed items before claimed ones, then done items before
 * unfinished ones.
 */
using Gravity;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;
using UnityEngine;


public class AchievementMissionItemModel : BindableObject, IComparable, IMissionItemModel
{
    /// <summary>
    /// KPI数据配置信息
    /// </summary>
    private KPIConfig nestKPIConfig;
    /// <summary>
    /// 对应的主线任务数据信息
    /// </summary>
    private AchievementMissionData nestMissionData;
    /// <summary>
    /// 对应的个人信息
    /// </summary>
    private LevelMissionMessage nestMissionMsg;
    /// <summary>
    /// 奖励Item
    /// </summary>
    private RewardItemModel nestRewardItem;
    /// <summary>
    /// 奖励Item列表
    /// </summary>
    private ObservableList<RewardItemModel> awardList;
    /// <summary>
    /// 出场方式Item
    /// </summary>
    private CollectWayItemModel nestWayItem;
    /// <summary>
    /// 执行任务命令
    /// </summary>
    private ICommand goToTaskMenu;
    /// <summary>
    /// 领取奖励命令
    /// </summary>
    private ICommand getAwardCommand;
    /// <summary>
    /// 查看奖励详细命令
    /// </summary>
    private ICommand showRewardDetailCommand;
    /// <summary>
    /// Order matters here: awardList and nestMissionMsg must exist before UpdateAwardData runs,
    /// because it clears the list and reads the message's Level.
    /// </summary>
    public AchievementMissionItemModel(AchievementMissionData data)
    {
        awardList = new ObservableList<RewardItemModel>();
        nestMissionData = data;
        nestKPIConfig = GameDataSet.Instance.GetKPIConfigData(nestMissionData.Type);
        // A fresh message that stands in until SetAchievementMissionItemModelMsg supplies the
        // player's. UpdateAwardData picks the reward from this message's Level.
        nestMissionMsg = new LevelMissionMessage();
        nestWayItem = new CollectWayItemModel(data.GotoWayItemID);
        UpdateAwardData();
        // Assigned through the property setter so the binding is notified. The command forwards to
        // the detail command of whichever reward item UpdateAwardData built last.
        ShowRewardDetailCommand = new RelayCommand(ClickIconAction);
    }

    public CollectWayItemModel NestWayItem { get { return nestWayItem; } }
    /// <summary>
    /// KPI数据配置信息
    /// </summary>
    public KPIConfig NestKPIConfig
    {
        get { return nestKPIConfig; }
    }
    /// <summary>
    /// 任务数据信息
    /// </summary>
    public AchievementMissionData NestArrestMissionData
    {
        get { return nestMissionData; }
    }
    /// <summary>
    /// 和任务相关的消息
    /// </summary>
    public LevelMissionMessage NestMissionMsg
    {
        get { return nestMissionMsg; }
    }

    public ObservableList<RewardItemModel> AwardList
    {
        get
        {
            return awardList;
        }
    }

    /// <summary>
    /// 任务名称
    /// </summary>
    public string ItemName
    {
        get
        {
            return nestMissionData.AchievmentName;
        }
    }

    /// <summary>
    /// 任务描述
    /// </summary>
    public string ItemDesc
    {
        get
        {
            // Description is a format string whose {0} is filled with the target for the current
            // level. For example, "Reach {0} points" with a target of 500 gives "Reach 500
            // points". Because of this, a Level change also re-notifies ItemDesc.
            return string.Format(nestMissionData.Description, ItemValue);
        }
    }
    /// <summary>
    /// 任务需要完成的数值
    /// </summary>
    public long ItemValue
    {
        get
        {
            // The target is taken from TargetValues at the message's current level, so it moves as
            // the achievement levels up.
            return nestMissionData.TargetValues.GetValue(nestMissionMsg.Level);
        }
    }

    /// <summary>
    /// 任务当前的进度描述
    /// </summary>
    public string CurrentProgressFormatDesc
    {
        get
        {
            // The current value is capped at the target so the label never overshoots. With
            // current 120 and target 100, it shows "100/100".
            return string.Format("{0}/{1}", Mathf.Min(ItemCurrentValue, ItemValue), ItemValue);
        }
    }
    /// <summary>
    /// 任务当前进度
    /// </summary>
    public float Progress
    {
        get
        {
            // A zero current value yields 0.001 rather than 0. Other values are not clamped, so
            // current 150 against a target of 100 gives 1.5.
            if (ItemCurrentValue == 0)
            {
                return 0.001f;
            }
            else
            {
                return ItemCurrentValue * 1.0f / ItemValue;
            }
        }
    }
    /// <summary>
    /// 任务当前完成数值
    /// </summary>
    public long ItemCurrentValue
    {
        get { return nestMissionMsg.CurrentValue; }
    }
    /// <summary>
    /// 是否已经完成任务
    /// </summary>
    public bool IsDone
    {
        // Any state other than Uncompleted counts as done, so a Claimed item is also done.
        get { return nestMissionMsg.State != MissionState.Uncompleted; }
    }
    /// <summary>
    /// 是否已经领取奖励
    /// </summary>
    public bool IsGetAward
    {
        get { return nestMissionMsg.State == MissionState.Claimed; }
    }
    /// <summary>
    /// 需要跳转到的菜单
    /// </summary>
    public string GotoMenuName { get { return string.Empty; } }
    /// <summary>
    /// 页面类型
    /// </summary>
    public OpenPageType OpenPageName { get { return OpenPageType.None; } }

    /// <summary>
    /// 任务可以获得的奖励图标
    /// 奖励是单个
    /// </summary>
    public string RewardIconName
    {
        // Reads the reward item that UpdateAwardData builds, so it follows the reward for the
        // current level.
        get { return nestRewardItem.IconName; }
    }

    /// <summary>
    /// 任务奖励数量
    /// 奖励是单个
    /// </summary>
    public int RewardCount
    {
        get { return nestRewardItem.Count; }
    }

    /// <summary>
    /// 执行任务命令
    /// </summary>
    public ICommand GoToTaskMenu
    {
        get
        {
            return goToTaskMenu;
        }
        set
        {
            SetProperty(ref goToTaskMenu, value, "GoToTaskMenu");
        }
    }

    /// <summary>
    /// 领取奖励命令
    /// </summary>
    public ICommand GetAwardCommand
    {
        get
        {
            return getAwardCommand;
        }
        set
        {
            SetProperty(ref getAwardCommand, value, "GetAwardCommand");
        }
    }

    /// <summary>
    /// 查看奖励详细命令
    /// </summary>
    public ICommand ShowRewardDetailCommand
    {
        get
        {
            return showRewardDetailCommand;
        }
        set
        {
            SetProperty(ref showRewardDetailCommand, value, "ShowRewardDetailCommand");
        }
    }

    #region method

    /// <summary>
    /// 设置成就任务消息
    /// </summary>
    /// <param name="msg"></param>
    public void SetAchievementMissionItemModelMsg(LevelMissionMessage msg)
    {
        // Replaces the message. Bindings reading NestMissionMsg are not notified of the swap
        // itself; the replayed names below drive the refresh.
        nestMissionMsg = msg;
        nestMissionMsg.PropertyChanged += OnMissionMsgPropertyChanged;
        // "Level" is replayed first so the reward entry and the value labels are rebuilt for the
        // new level. "State" is replayed next to refresh the done flags and the red point.
        OnMissionMsgPropertyChanged(nestMissionMsg, "Level");
        OnMissionMsgPropertyChanged(nestMissionMsg, "State");
    }

    #endregion

    #region private
    /// <summary>
    /// 当任务的消息信息变化时的处理
    /// </summary>
    /// <param name="obj">接受通知的对象</param>
    /// <param name="propertyName">更新的属性名称</param>
    private void OnMissionMsgPropertyChanged(object obj, string propertyName)
    {
        // The red point follows only the Completed state. Every other state, Claimed and
        // Uncompleted alike, removes this item from the AchievementMissionItem node.
        if(propertyName == "State")
        {
            NotifyPropertyChanged("IsDone");
            NotifyPropertyChanged("IsGetAward");
            if(nestMissionMsg.State == MissionState.Completed)
            {
                RedPointUtility.AddItem(BaseNodeType.AchievementMissionItem, this);
            }
            else
            {
                RedPointUtility.RemoveItem(BaseNodeType.AchievementMissionItem, this);
            }
        }
        else if (propertyName == "CurrentValue" || propertyName == "Level")
        {
            NotifyPropertyChanged("ItemCurrentValue");
            NotifyPropertyChanged("CurrentProgressFormatDesc");
            NotifyPropertyChanged("Progress");
            NotifyPropertyChanged("ItemDesc");
            if(propertyName == "Level")
            {
                UpdateAwardData();   
            }
        }
    }

    /// <summary>
    /// 更新奖励列表信息
    /// </summary>
    private void UpdateAwardData()
    {
        awardList.Clear();
        // The index is capped at the last reward ID. With 3 IDs and level 5, min(5, 2) = 2, so
        // every level past the list reuses the last reward.
        int listIndex = Math.Min(nestMissionMsg.Level, nestMissionData.RewardIDList.Count - 1);
        string rewardID = nestMissionData.RewardIDList[listIndex];
        AchievementRewardData data = GameDataSet.Instance.GetAchievementRewardData(rewardID);
        if(rewardID == null)
        {
            return;
        }
        // After this point the list holds exactly one entry: the reward for the chosen ID, built
        // from its type, item ID and amount.
        Reward rewardData = data.RewardData;
        nestRewardItem = new RewardItemModel();
        nestRewardItem.SetRewardItemInfo(rewardData.ItemType, rewardData.ItemID, rewardData.Amount);
        awardList.Add(nestRewardItem);
        // These getters read nestRewardItem, which was just replaced, so they are re-notified.
        NotifyPropertyChanged("RewardIconName");
        NotifyPropertyChanged("RewardCount");
    }

    /// <summary>
    /// 点击Icon处理
    /// </summary>
    private void ClickIconAction()
    {
        nestRewardItem.ShowRewardDetailCommand.Execute();
    }

    #endregion

    /// <summary>
    /// Claim status is compared first: a claimed item returns 1 and sorts after an unclaimed one.
    /// Within the same claim status, done sorts before not done, and anything else compares equal.
    /// For example, Completed against Uncompleted gives -1, and Claimed against Completed gives 1.
    /// Any exception, such as from a null argument, is rethrown as a plain Exception that carries
    /// only the message.
    /// </summary>
    public int CompareTo(object obj)
    {
        try
        {
            AchievementMissionItemModel model = obj as AchievementMissionItemModel;
            if (this.IsGetAward && !model.IsGetAward)
            {
                return 1;
            }
            else if (!this.IsGetAward && model.IsGetAward)
            {
                return -1;
            }
            else
            {
                if (this.IsDone && !model.IsDone)
                {
                    return -1;
                }
                else if (!this.IsDone && model.IsDone)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
        catch (Exception exc)
        {
            throw new Exception(exc.Message);
        }
    }
}
