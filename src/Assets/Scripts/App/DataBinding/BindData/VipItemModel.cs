/*
 * Wraps one VIP level's data for binding. The constructor builds three reward lists, from the
 * level's shop package, its forever package and its daily rewards, and it creates the claim
 * commands. A MissionMessage supplied later through SetVIPItemModelMsg drives the daily-reward
 * state: each State change re-announces the derived flags and adds or removes this item's red
 * point. Buying goes through the GamePackageItemModel found in BagManager.
 */
using System;
using System.Linq;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class VipItemModel : BindableObject, IComparable
{
    /// <summary>
    /// Internal, and read here only by EnableBuyFinger; it must be true for the buy hint to show.
    /// </summary>
    internal bool pakcageFingerLocked = false;
    private int clickDailyReward = 0;
    private int clickPackage = 0;

    private VipData nestVipData;
    private MissionMessage nestMissionMessage;

    private GamePackageItemModel packageItemModel;
    private bool enableBuyFinger = false;

    private ObservableList<RewardItemModel> packageAwardList;
    private ObservableList<RewardItemModel> dailyRewardItems;
    private ObservableList<RewardItemModel> foreverRewardItems;

    public VipItemModel(VipData data)
    {
        nestVipData = data;
        // Gives the state getters an object to read before SetVIPItemModelMsg assigns another one;
        // no State handler is attached to this first object.
        nestMissionMessage = new MissionMessage();
        packageAwardList = new ObservableList<RewardItemModel>();
        dailyRewardItems = new ObservableList<RewardItemModel>();
        foreverRewardItems = new ObservableList<RewardItemModel>();

        // The daily claim can run only while the player's VIP level equals this item's level; the
        // package command has no CanExecute condition.
        ClaimDailyCommand = new RelayCommand(ClaimDailyReward, () => { return CanGetReward; });
        ClaimPackageCommand = new RelayCommand(ClaimPackage, null);

        InitData();
    }

    #region Binding Property

    public int ClickDailyReward
    {
        get { return clickDailyReward; }
        set { SetProperty(ref this.clickDailyReward, value, "ClickDailyReward"); }
    }

    public int ClickPackage
    {
        get { return clickPackage; }
        set { SetProperty(ref this.clickPackage, value, "ClickPackage"); }
    }

    public VipData NestVipData
    {
        get { return nestVipData; }
    }

    public MissionMessage NestMissionMessage
    {
        get { return nestMissionMessage; }
    }

    public string VipDesc
    {
        get { return nestVipData.Description; }
    }

    public int VipLevel
    {
        get { return nestVipData.VipLevel; }
    }

    public string VipTitle
    {
        get { return nestVipData.VipTitle; }
    }

    public string VipIcon
    {
        get { return nestVipData.VipIcon; }
    }

    public int NeedPayCount
    {
        get { return nestVipData.TargetValue; }
    }

    public bool IsGetDialyAward
    {
        get { return nestMissionMessage.State == MissionState.Claimed; }
    }

    // task condition is satisfied
    public bool IsDone
    {
        // True for any state but Uncompleted, so a reward that has already been claimed still
        // counts as done.
        get { return nestMissionMessage.State != MissionState.Uncompleted; }
    }

    public bool CanGetReward
    {
        get
        {
            PlayerMessage playerMsg = PlayerCharacter.Instance.PlayerMsg;
            // This is an exact match, so a player above this level cannot claim this level's daily
            // reward through this item.
            return playerMsg.VipLevel == VipLevel;
        }
    }

    public bool EnableDailyFinger
    {
        // Backed by the enableBuyFinger field, so setting EnableDailyFinger also changes the last
        // term of EnableBuyFinger; ForceNextFingerState re-announces both.
        get { return this.enableBuyFinger; }
        set { SetProperty(ref this.enableBuyFinger, value, "EnableDailyFinger"); }
    }

    public bool EnableBuyFinger
    {
        // The buy hint shows only when four things hold: the daily reward is claimed,
        // pakcageFingerLocked is set, the package is not owned and EnableDailyFinger is off.
        get { return IsGetDialyAward && pakcageFingerLocked && !AlreadyBuyPackage && !enableBuyFinger; }
    }

    public string PriceTopDes
    {
        get
        {
            string hintText = GameDataSet.GetHintText("InfoCost_Text");
            return string.Format(hintText, packageItemModel.NestedShopItemData.IntPrice);
        }
    }

    public string PriceDescription
    {
        get
        {
            string hintText = GameDataSet.GetHintText("NormalBuyButton_Text");
            return string.Format(hintText, packageItemModel.NestedShopItemData.IntPrice);
        }
    }

    public ObservableList<RewardItemModel> PackageAwardList
    {
        get { return packageAwardList; }
        set { SetProperty(ref this.packageAwardList, value, "PackageAwardList"); }
    }

    public ObservableList<RewardItemModel> DailyRewardItems
    {
        get { return dailyRewardItems; }
        set { SetProperty(ref this.dailyRewardItems, value, "DailyRewardItems"); }
    }

    public ObservableList<RewardItemModel> ForeverRewardItems
    {
        get { return foreverRewardItems; }
        set { SetProperty(ref this.foreverRewardItems, value, "ForeverRewardItems"); }
    }

    public bool AlreadyBuyPackage
    {
        get { return packageItemModel.IsOwnPackage; }
    }

    public int ShopItemID
    {
        get { return nestVipData.ShopPackageID; }
    }

    #endregion Binding Property

    public ICommand ClaimDailyCommand { get; private set; }

    public ICommand ClaimPackageCommand { get; private set; }

    public void SetVIPItemModelMsg(MissionMessage msg)
    {
        // Subscribes to the new message's State changes. IsDone and EnableBuyFinger are not
        // announced here; they are announced only when State changes later.
        nestMissionMessage = msg;
        nestMissionMessage.PropertyChanged += OnMissionMessagePropertyChanged;

        NotifyPropertyChanged("IsGetDialyAward");
        NotifyPropertyChanged("CanGetReward");
    }

    private void InitData()
    {
        BagManager bagMananger = BagManager.Instance;
        GameDataSet dataSet = GameDataSet.Instance;
        // Precondition: GameDataSet and BagManager must already be loaded, because the shop item
        // for ShopPackageID is used without a null check.
        ShopItemData itemData = dataSet.GetShopItemData(ShopItemID);

        // find package item model, then refer to model data for data sync
        string packageID = itemData.ItemRef.ItemID;

        // FirstOrDefault returns null when no bag package has this ID. InitVipItemAwardData then
        // reads packageItemModel.RewardList, so construction finishes only if a match exists.
        packageItemModel = bagMananger.PackageItemList.FirstOrDefault((x) =>
            x.PackageID == packageID);

        InitVipItemAwardData();
    }

    private void InitVipItemAwardData()
    {
        RewardItemModel rm1 = null;
        // Copies each reward into a new RewardItemModel, so these lists hold their own item
        // objects rather than the package's.
        foreach (RewardItemModel rm in packageItemModel.RewardList)
        {
            rm1 = new RewardItemModel();
            rm1.SetRewardItemInfo(rm.ItemType, rm.ItemID, rm.Count);

            packageAwardList.Add(rm1);
        }

        PackageItemData foeverPackage =
            GameDataSet.Instance.GetPackageItemData(nestVipData.ForeverPackageID);

        foreach (Reward reward in foeverPackage.Data)
        {
            rm1 = new RewardItemModel();
            rm1.SetRewardItemInfo(reward.ItemType, reward.ItemID, reward.Amount);

            foreverRewardItems.Add(rm1);
        }

        foreach (Reward reward in nestVipData.DailyRewards)
        {
            rm1 = new RewardItemModel();
            rm1.SetRewardItemInfo(reward.ItemType, reward.ItemID, reward.Amount);

            dailyRewardItems.Add(rm1);
        }
    }

    private void OnPackageMissionMsgPropertyChanged(object obj, string propertyName)
    {
        if (propertyName == "State")
        {
            NotifyPropertyChanged("AlreadyBuyPackage");
        }
    }

    private void OnMissionMessagePropertyChanged(object obj, string propertyName)
    {
        if (propertyName == "State")
        {
            NotifyPropertyChanged("IsGetDialyAward");
            NotifyPropertyChanged("IsDone");
            NotifyPropertyChanged("EnableBuyFinger");
            NotifyPropertyChanged("CanGetReward");

            // The red point changes only at the player's own VIP level: it is added while the
            // mission is done but unclaimed, and removed otherwise. Example: State becomes Claimed
            // at the player's level, so IsDone stays true and IsGetDialyAward turns true, and the
            // red point is removed.
            if (CanGetReward)
            {
                if (IsDone && !IsGetDialyAward)
                {
                    RedPointUtility.AddItem(BaseNodeType.VIPDailyReward, this);
                }
                else
                {
                    RedPointUtility.RemoveItem(BaseNodeType.VIPDailyReward, this);
                }
            }
        }
    }

    private void ClaimDailyReward()
    {
        PlayPayAudio();

        // Bumps the counter and resets it to zero at once, so the counter rests at 0 and each
        // click yields two property changes that a view can react to.
        ++this.ClickDailyReward;
        this.ClickDailyReward = 0;

        if (ClientService.Instance != null)
        {
            // Sends the claim request by VIP level, and skips it when there is no ClientService
            // instance; this method does not change the mission state itself.
            ClientService.Instance.ServerService.ClaimVipReward(VipLevel);
        }
    }

    private void ClaimPackage()
    {
        PlayPayAudio();

        ++this.ClickPackage;
        this.ClickPackage = 0;

        // No purchase happens when no package model was found or the package is already owned, but
        // the sound and the click counter still run first.
        if (packageItemModel == null)
            return;

        if (packageItemModel.IsOwnPackage)
            return;

        packageItemModel.BuyCommand.Execute();
    }

    public void UpdateGetRewardState()
    {
        NotifyPropertyChanged("CanGetReward");
    }

    public void UpdatePackageState()
    {
        NotifyPropertyChanged("AlreadyBuyPackage");
    }

    public void ForceNextFingerState()
    {
        NotifyPropertyChanged("EnableDailyFinger");
        NotifyPropertyChanged("EnableBuyFinger");
    }

    private void OnStoreInitCompleted()
    {
        NotifyPropertyChanged("BuyCostDesc");
    }

    /// <summary>
    /// Orders items ascending by VipLevel, so levels 3 and 1 sort as 1, 3. A null or
    /// non-VipItemModel argument fails inside the try and surfaces as a plain Exception carrying
    /// the original message.
    /// </summary>
    public int CompareTo(object obj)
    {
        try
        {
            VipItemModel other = obj as VipItemModel;

            if (this.nestVipData.VipLevel == other.nestVipData.VipLevel)
            {
                return 0;
            }
            else if (this.nestVipData.VipLevel < other.nestVipData.VipLevel)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    private void PlayPayAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Pay_Click);
        }
    }
}
