/*
 * Bindable item for one day of a sign-in reward calendar. The player's SignDays and LastSignTime,
 * read from PlayerCharacter, decide whether this day is already signed, whether it is the day to
 * sign next, and which weekly round's reward applies. The reward is chosen from the day's Rewards
 * by Round, falling back to the first entry. The constructor subscribes to changes on the player
 * message and Clear removes that subscription. When SignDays changes, the sign flags, Round and
 * AwardValue are re-notified.
 */
using Gravity;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;
public class DailyRewardItemModel : BindableObject
{
    /// <summary>
    /// 每日奖励物品
    /// </summary>
    private DailyRewardData nestDailyRewardData;
    /// <summary>
    /// 奖励的ItemModel
    /// </summary>
    private RewardItemModel nestRewardItemModel;

    /// <summary>
    /// 签到命令
    /// </summary>
    private ICommand signCommand;

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="data"></param>
    public DailyRewardItemModel(DailyRewardData data)
    {
        nestDailyRewardData = data;
        // Rewards are indexed by Round and fall back to entry 0 when Round is out of range or that
        // entry is null. For example, SignDays 10 gives Round (10-1)/7 = 1, so Rewards[1] is used
        // if it exists. The reward item is built only here, so the icon and name keep this choice
        // even after Round changes.
        if(data.Rewards.Count > 0)
        {
            nestRewardItemModel = new RewardItemModel();
            if(Round < data.Rewards.Count && data.Rewards[Round] != null)
            {
                nestRewardItemModel.SetRewardItemInfo(data.Rewards[Round].ItemType, data.Rewards[Round].ItemID, data.Rewards[Round].Amount);
            }
            else
            {
                nestRewardItemModel.SetRewardItemInfo(data.Rewards[0].ItemType, data.Rewards[0].ItemID, data.Rewards[0].Amount);
            }
        }
        // The subscription is made only when a PlayerCharacter exists. Clear checks the same
        // condition before unsubscribing.
        if (PlayerCharacter.Instance != null)
        {
            PlayerCharacter.Instance.PlayerMsg.PropertyChanged += PlayerMsg_PropertyChanged;
        }

    }

    /// <summary>
    /// 持有的真实数据
    /// </summary>
    public RewardItemModel NestRewardItemModel
    {
        get { return nestRewardItemModel; }
    }

    /// <summary>
    /// 每日奖励数据
    /// </summary>
    public DailyRewardData NestDailyRewardData
    {
        get { return this.nestDailyRewardData; }
    }

    /// <summary>
    /// 第几天
    /// </summary>
    public int Day { get { return nestDailyRewardData.Day; } }

    /// <summary>
    /// 标题
    /// </summary>
    public string Title { get { return nestDailyRewardData.Title; } }

    /// <summary>
    /// 描述
    /// </summary>
    public string Desc { get { return nestDailyRewardData.Description; } }

    /// <summary>
    /// 奖励道具背景图标名称
    /// </summary>
    public string AwardIconBgName { get { return nestRewardItemModel.IconBGName; } }

    /// <summary>
    /// 奖励道具图标名称
    /// </summary>
    public string AwardIconName { get { return nestRewardItemModel.IconName; } }

    /// <summary>
    /// 奖励道具名称
    /// </summary>
    public string AwardName { get { return nestRewardItemModel.Name; } }

    /// <summary>
    /// 奖励道具价值
    /// </summary>
    public int AwardValue
    {
        // Applies the same selection as the constructor, but on every read, so the amount follows
        // Round as SignDays grows. It returns 0 when no reward is configured.
        get
        {
            if(nestDailyRewardData.Rewards.Count > 0)
            {
                if(Round < nestDailyRewardData.Rewards.Count && nestDailyRewardData.Rewards[Round] != null)
                {
                    return nestDailyRewardData.Rewards[Round].Amount;
                }
                return nestDailyRewardData.Rewards[0].Amount;
            }
            return 0;
        }
    }

    public bool IsVip
    {
        get
        {
            // The player counts as VIP when their DailyRewardFactor is above 1.
            return PlayerCharacter.Instance.PlayerMsg.PaymentState.DailyRewardFactor > 1;
        }
    }

    /// <summary>
    /// VIP等级
    /// </summary>
    public int NeedVipLevel { get { return nestDailyRewardData.MinVipLevel; } }

    /// <summary>
    /// 可以签到
    /// </summary>
    public bool CanSign { get { return !TimeUtility.IsSameDay(PlayerCharacter.Instance.PlayerMsg.LastSignTime, DateTime.Today); } }

    /// <summary>
    /// 是否签到过
    /// </summary>
    public bool IsSignIn { get { return nestDailyRewardData.Day <= PlayerCharacter.Instance.PlayerMsg.SignDays; } }

    /// <summary>
    /// 是否是当前天
    /// </summary>
    public bool IsCurrentSign
    {
        get
        {
            // This day is current only when signing is still open today and its zero-based index
            // equals SignDays. With SignDays 3, day 4 is current.
            if(!CanSign)
            {
                return false;
            }
            int signingIndex = nestDailyRewardData.Day - 1;
            return signingIndex == PlayerCharacter.Instance.PlayerMsg.SignDays;
        }
    }

    public int Round
    {
        get {
            // The round comes from integer division by 7: SignDays 1 to 7 give round 0 and 8 to 14
            // give round 1. SignDays 0 gives (0-1)/7, which is 0 because C# truncates toward zero.
            int signDay = PlayerCharacter.Instance.PlayerMsg.SignDays;
            int round = (signDay - 1) / 7;
            return round; }
    }

    /// <summary>
    /// 是否特殊天数
    /// </summary>
    public bool IsSpecialDay
    {
        // Every seventh day (7, 14, …) is special.
        get { return Day % 7 == 0; }
    }

    /// <summary>
    /// 签到命令
    /// </summary>
    public ICommand SignCommand
    {
        get
        {
            return signCommand;
        }
        set
        {
            SetProperty(ref signCommand, value, "SignCommand");
        }
    }

    public void Clear()
    {
        if (PlayerCharacter.Instance != null)
        {
            // Removes the handler added in the constructor, so the player message no longer
            // references this item.
            PlayerCharacter.Instance.PlayerMsg.PropertyChanged -= PlayerMsg_PropertyChanged;
        }
    }

    #region private
    private void PlayerMsg_PropertyChanged(object obj, string propertyName)
    {
        // Only SignDays drives these properties. Changes to LastSignTime alone do not re-notify
        // CanSign here.
        if(propertyName == "SignDays")
        {
            NotifyPropertyChanged("CanSign");
            NotifyPropertyChanged("IsSignIn");
            NotifyPropertyChanged("IsCurrentSign");
            NotifyPropertyChanged("Round");
            NotifyPropertyChanged("AwardValue");
        }
    }

    #endregion

}
