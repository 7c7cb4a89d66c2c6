/*
 * Wraps one mail message for a mail list and builds a RewardItemModel for each reward. Its claim
 * command is enabled only while the mail has rewards and is not yet RewardClaimed. Each instance
 * registers with RedPointUtility on creation. It is removed by RemoveMailItem, or when a User or
 * System mail's State changes to Read. CompareTo sorts newer mails first.
 */
using System;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class MailItemModel : BindableObject, IComparable {
    MailMessage nestMailMsg;
    ObservableList<RewardItemModel> rewardItemList;
    ICommand readMailCommand;

    int instanceID;

    public MailItemModel(MailMessage msg, int instanceID) {
        this.instanceID = instanceID;
        nestMailMsg = msg;
        rewardItemList = new ObservableList<RewardItemModel>();
        ClaimRewardCommand = new RelayCommand(ClaimRewardAction, CanClaimReward);
        RewardItemModel item;
        // Mails without a reward list get an empty item list, which makes CanClaim false.
        if (msg.Rewards != null) {
            foreach (Reward reward in msg.Rewards) {
                item = new RewardItemModel();
                item.SetRewardItemInfo(reward.ItemType, reward.ItemID, reward.Amount);
                rewardItemList.Add(item);
            }
        }
        nestMailMsg.PropertyChanged += nestMailMsg_PropertyChanged;
        NotifyPropertyChanged("CanClaim");
        RedPointUtility.AddItem(BaseNodeType.MailItem, this);
    }

    public string Title {
        get { return nestMailMsg.Title; }
    }

    public string Description {
        get { return nestMailMsg.Content; }
    }

    public string TimeString {
        get {
            // SendDate is subtracted from UtcNow, so it is taken as a UTC time. The largest
            // positive unit wins, e.g. 1 day 5 hours gives "1天前" and 0 days 3 hours gives "3小时前".
            TimeSpan diff = DateTime.UtcNow - nestMailMsg.SendDate;
            if (diff.Days > 0) {
                return diff.Days + "天前";
            }
            if (diff.Hours > 0) {
                return diff.Hours + "小时前";
            }
            if (diff.Minutes > 0) {
                return diff.Minutes + "分钟前";
            }
            // With no positive unit above, a non-negative seconds part gives "刚刚". The date text
            // is reached only when the seconds part is negative, as with a send time a few seconds
            // in the future.
            if (diff.Seconds >= 0) {
                return "刚刚";
            }
            return nestMailMsg.SendDate.ToString("yyyy-MM-dd");
        }
    }

    public bool CanClaim {
        get { return CanClaimReward(); }
    }

    public MailMessage NestMailMsg {
        get { return nestMailMsg; }
    }

    public string Icon {
        get { return "icon_Character_Avatar_1"; }
    }

    public ObservableList<RewardItemModel> RewardItemList {
        get { return rewardItemList; }
        set { SetProperty(ref rewardItemList, value, "RewardItemList"); }
    }

    public ICommand ClaimRewardCommand {
        get;
        private set;
    }

    public ICommand ReadMailCommand {
        get { return readMailCommand; }
        set { SetProperty(ref readMailCommand, value, "ReadMailCommand"); }
    }

    bool CanClaimReward() {
        if (rewardItemList.Count < 1) {
            return false;
        }
        if (nestMailMsg.State == MailState.RewardClaimed) {
            return false;
        }
        return true;
    }

    void ClaimRewardAction() {
        PlayConfirmAudio();
        // The claim is sent by mail ID, then the reward list is handed to InstanceManager's
        // collectReward display.
        ClientService.Instance.ServerService.ClaimMailReward(nestMailMsg.MailID);
        InstanceManager.Instance.collectReward.CollectRewardItems(this.RewardItemList);
    }

    public void ReadMail() {
        // The read request is sent only in online mode; in any other mode this method does
        // nothing.
        if (LocalServerService.Instance.Mode == LocalServerService.NetworkMode.Online) {
            ClientNetworkService.Instance.ServerService.ReadMail(nestMailMsg.MailID);
        }
    }

    public void RemoveMailItem() {
        RedPointUtility.RemoveItem(BaseNodeType.MailItem, this);
    }

    void nestMailMsg_PropertyChanged(object sender, string propertyName) {
        if (propertyName == "State" && nestMailMsg.State == MailState.Read) {
            GameStateManager gsm = GameStateManager.Instance;
            switch (nestMailMsg.Type) {
                case MailType.User:
                    RedPointUtility.RemoveItem(BaseNodeType.MailItem, this);
                    break;
                case MailType.System:
                    RedPointUtility.RemoveItem(BaseNodeType.MailItem, this);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Orders by SendDate descending, so a newer mail returns -1 against an older one. A null or
    /// non-MailItemModel argument also returns -1, placing this item first.
    /// </summary>
    public int CompareTo(object obj) {
        MailItemModel item = obj as MailItemModel;
        if (item == null) {
            return -1;
        }
        if (nestMailMsg.SendDate > item.nestMailMsg.SendDate) {
            return -1;
        }
        if (nestMailMsg.SendDate < item.nestMailMsg.SendDate) {
            return 1;
        }
        return 0;
    }
    private void PlayConfirmAudio(){
        if(GameAudioManager.GetInstance()){
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }
}
