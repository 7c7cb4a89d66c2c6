/*
 * Bindable item for one daily mission, built from the player's MissionMessage. The mission data is
 * looked up in GameDataSet by the message's mission ID, and the KPI config, collect-way item and
 * reward list are built from that data. The constructor subscribes to the message, so later
 * changes to State or CurrentValue become notifications for the bound view. State changes also
 * keep the DailyMissionItem red point in step, and once a reward is claimed they re-sort
 * GameStateManager's shared list of these items. That list is ordered by CompareTo: unclaimed
 * before claimed, then done before unfinished.
 */
using Gravity;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 日常任务Item
/// </summary>
public class DailyMissionsItemModel : BindableObject, IComparable, IMissionItemModel
{
    /// <summary>
    /// KPI配置信息数据
    /// </summary>
    private KPIConfig nestKPIConfig;
    /// <summary>
    /// 每日任务数据
    /// </summary>
    private DailyMissionData nestDailyMissionData;
    /// <summary>
    /// 任务信息
    /// </summary>
    private MissionMessage nestMissionMsg;
    /// <summary>
    /// 奖励的ItemModel
    /// </summary>
    private RewardItemModel rewardItemModel;
    /// <summary>
    /// 出场方式Item
    /// </summary>
    private CollectWayItemModel nestWayItem;
    /// <summary>
    /// 奖励的ItemModel列表
    /// </summary>
    private ObservableList<RewardItemModel> awardList;
    /// <summary>
    /// 跳转到对应任务分类菜单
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
    /// With a null message the constructor returns at once. Every field stays unset and nothing is
    /// subscribed.
    /// </summary>
    public DailyMissionsItemModel(MissionMessage msg)
    {
        if (msg == null)
        {
            return;
        }
        nestMissionMsg = msg;
        // These lookups chain: the mission data comes from MissionID, the KPI config from the
        // data's Type, and the collect-way item from the data's GotoWayItemID.
        nestDailyMissionData = GameDataSet.Instance.GetDailyMissionData(nestMissionMsg.MissionID);
        nestKPIConfig = GameDataSet.Instance.GetKPIConfigData(nestDailyMissionData.Type);
        nestWayItem = new CollectWayItemModel(nestDailyMissionData.GotoWayItemID);
        nestMissionMsg.PropertyChanged += nestMissionMsg_PropertyChanged;
        InitAwardListData();
        // Re-sorts the shared list of daily mission items using CompareTo below.
        GameStateManager.Instance.DailyMissionsItemModelList.Sort();
        ShowRewardDetailCommand = new RelayCommand(ClickIconAction);
    }

    public CollectWayItemModel NestWayItem { get { return nestWayItem; } }
    /// <summary>
    /// Item关联的KPI配置数据信息
    /// </summary>
    public KPIConfig NestKPIConfig
    {
        get { return nestKPIConfig; }
    }
  
    /// <summary>
    /// Item关联的任务信息数据
    /// </summary>
    public DailyMissionData NestDailyMissionData
    {
        get { return nestDailyMissionData; }
    }

    /// <summary>
    /// 任务信息
    /// </summary>
    public MissionMessage NestMissionMsg
    {
        get { return nestMissionMsg; }
    }
    /// <summary>
    /// 任务描述
    /// </summary>
    public string ItemDesc
    {
        get
        {
            // Unlike the achievement item, the description is shown as configured, with no target
            // substituted in.
            return nestDailyMissionData.Description;
        }
    }

    /// <summary>
    /// 任务需要完成的数值
    /// </summary>
    public long ItemValue
    {
        get
        {
            return nestDailyMissionData.TargetValue;
        }
    }

    /// <summary>
    /// 任务获取的活跃度数值
    /// </summary>
    public int ActivityScore { get { return nestDailyMissionData.ActivityScore; } }

    /// <summary>
    /// 任务当前的进度描述
    /// </summary>
    public string CurrentProgressFormatDesc
    {
        get
        {
            // The current value is capped at the target. With current 7 and target 5, the label
            // shows "5/5".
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
            // Zero and negative values both yield 0.001. Otherwise the ratio is not clamped, so 6
            // against a target of 3 gives 2.0.
            if (ItemCurrentValue <= 0)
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
    /// 任务的当前完成数值
    /// </summary>
    public long ItemCurrentValue
    {
        get { return nestMissionMsg.CurrentValue; }
    }

    /// <summary>
    /// 奖励道具图标
    /// </summary>
    public string RewardIconName
    {
        get { return rewardItemModel.IconName; }
    }
    /// <summary>
    /// 道具数量
    /// </summary>
    public int RewardCount
    {
        get { return rewardItemModel.Count; }
    }
    /// <summary>
    /// 是否完成
    /// </summary>
    public bool IsDone
    {
        // Any state other than Uncompleted counts as done, so Claimed is included.
        get { return nestMissionMsg.State != MissionState.Uncompleted; }
    }

    /// <summary>
    /// 是否领取奖励
    /// </summary>
    public bool IsGetAward
    {
        get { return nestMissionMsg.State == MissionState.Claimed; }
    }
    /// <summary>
    /// 跳转的功能菜单名称
    /// </summary>
    public string GotoMenuName { get { return string.Empty; } }
    /// <summary>
    /// 页面类型
    /// </summary>
    public OpenPageType OpenPageName { get { return OpenPageType.None; } }

    /// <summary>
    /// 奖励的ItemModel列表
    /// </summary>
    public ObservableList<RewardItemModel> AwardList
    {
        get
        {
            return awardList;
        }
        set
        {
            SetProperty(ref awardList, value, "AwardList");
        }
    }

    /// <summary>
    /// 跳转到对应任务分类菜单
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

    #region private
    /// <summary>
    /// 当任务的消息信息变化时的处理
    /// </summary>
    /// <param name="obj">接受通知的对象</param>
    /// <param name="propertyName">更新的属性名称</param>
    private void nestMissionMsg_PropertyChanged(object obj, string propertyName)
    {
        if (propertyName == "State")
        {
            NotifyPropertyChanged("IsDone");
            NotifyPropertyChanged("IsGetAward");
            // Re-sorting happens only on a claim, so the claimed item moves behind the unclaimed
            // ones.
            if(IsGetAward)
            {
                GameStateManager.Instance.DailyMissionsItemModelList.Sort();
            }
            // Done and unclaimed adds the red point, and claimed removes it. For Uncompleted
            // neither branch runs, so membership is unchanged.
            if(IsDone && !IsGetAward)
            {
                RedPointUtility.AddItem(BaseNodeType.DailyMissionItem, this);
            }
            else if(IsGetAward)
            {
                RedPointUtility.RemoveItem(BaseNodeType.DailyMissionItem, this);
            }
        }
        else if (propertyName == "CurrentValue")
        {
            // Only the value labels depend on CurrentValue; the description and rewards are fixed
            // per mission.
            NotifyPropertyChanged("ItemCurrentValue");
            NotifyPropertyChanged("CurrentProgressFormatDesc");
            NotifyPropertyChanged("Progress");
        }
    }
    /// <summary>
    /// 初始化奖励列表信息
    /// </summary>
    private void InitAwardListData()
    {
        // One RewardItemModel is built per configured reward, in configured order. rewardItemModel
        // is the first one, or null when none is configured. RewardIconName, RewardCount and the
        // icon click all read it.
        awardList = new ObservableList<RewardItemModel>();
        RewardItemModel rewardItem = null;
        foreach (var reward in nestDailyMissionData.Rewards)
        {
            rewardItem = new RewardItemModel();
            rewardItem.SetRewardItemInfo(reward.ItemType, reward.ItemID, reward.Amount);
            awardList.Add(rewardItem);
        }
        rewardItemModel = awardList.FirstOrDefault();
    }

    /// <summary>
    /// 点击Icon处理
    /// </summary>
    private void ClickIconAction()
    {
        rewardItemModel.ShowRewardDetailCommand.Execute();
    }

    #endregion

    /// <summary>
    /// Claimed items return 1 and sort after unclaimed ones. Within the same claim status, done
    /// sorts before not done, and anything else is equal. For example, Completed against
    /// Uncompleted gives -1. Any exception, such as from a null argument, is rethrown as a plain
    /// Exception with only its message.
    /// </summary>
    public int CompareTo(object obj)
    {
        try
        {
            DailyMissionsItemModel model = obj as DailyMissionsItemModel;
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
