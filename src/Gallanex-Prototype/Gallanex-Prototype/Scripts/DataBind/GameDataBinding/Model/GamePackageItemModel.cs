/*
 * Shop entry for a package, extending GameShopItemModel with the package's data. The constructor
 * turns the package's Data entries from DataStartIndex onward into RewardItemModels, marking any
 * whose index appears in GiveFlagIndexs as an extra gift. It also subscribes to the player's
 * PaymentState, so IsOwnPackage, a bit test of PackageFlag against the package's category, is
 * re-notified when the flags change. OpenCommand plays the confirm sound and opens the package
 * popup for that category.
 */
using Gravity;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;
/// <summary>
/// 套餐类的ItemModel
/// </summary>
public class GamePackageItemModel : GameShopItemModel
{
    /// <summary>
    /// 持有的套餐真实数据
    /// </summary>
    private PackageItemData nestPackageItemData;
    /// <summary>
    /// 玩家套餐数据信息，用于判断是否已经购买过套餐
    /// </summary>
    private PaymentStateMessage paymentMsg;
    /// <summary>
    /// 奖励Items
    /// </summary>
    private ObservableList<RewardItemModel> rewardList;

    public GamePackageItemModel(int shopItemID, ShopItemData shopItemData, PackageItemData packageItemData)
        : base(shopItemID, shopItemData)
    {
        nestPackageItemData = packageItemData;
        rewardList = new ObservableList<RewardItemModel>();
        int startIndex = nestPackageItemData.DataStartIndex;
        var extraItemIndexs = nestPackageItemData.GiveFlagIndexs;
        // A start index outside Data leaves the reward list empty. Otherwise entries run from the
        // start to the end; with DataStartIndex 2 and 5 entries, entries 2, 3 and 4 are used.
        if (startIndex >= 0 && startIndex < nestPackageItemData.Data.Count)
        {
            for (; startIndex < nestPackageItemData.Data.Count; startIndex++)
            {
                var reward = nestPackageItemData.Data[startIndex];
                RewardItemModel rewardItem = new RewardItemModel();
                rewardItem.SetRewardItemInfo(reward.ItemType, reward.ItemID, reward.Amount);
                rewardList.Add(rewardItem);
                // GiveFlagIndexs holds positions in Data, not in rewardList, so it is checked
                // against the Data index.
                if (extraItemIndexs != null && extraItemIndexs.Contains(startIndex))
                {
                    rewardItem.IsExtraGive = true;//增送道具
                }
            }
        }
        // The payment state is kept so IsOwnPackage always reads the current flags.
        paymentMsg = PlayerCharacter.Instance.PlayerMsg.PaymentState;
        paymentMsg.PropertyChanged += OnPaymentMsgPropertyChanged;
        OpenCommand = new RelayCommand(OpenMessagebox);
    }

    /// <summary>
    /// 对应的套餐数据
    /// </summary>
    public PackageItemData NestPackageItemData
    {
        get { return nestPackageItemData; }
    }

    /// <summary>
    /// 礼包类型
    /// </summary>
    public PackageCategoryFlag ItemCategory
    {
        get
        {
            return nestPackageItemData.ItemCategory;
        }
    }

    /// <summary>
    /// 礼包ID
    /// </summary>
    public string PackageID
    {
        get
        {
            return nestPackageItemData.ItemID;
        }
    }

    /// <summary>
    /// 礼包名称
    /// </summary>
    public string Name
    {
        get
        {
            return nestPackageItemData.Name;
        }

    }

    /// <summary>
    /// 图标名称
    /// </summary>
    public string IconName
    {
        get { return nestPackageItemData.IconName; }
    }

    /// <summary>
    /// 金币加成
    /// </summary>
    public float Addtion
    {
        get
        {
            return nestPackageItemData.Addtion;
        }
    }

    public string Description
    {
        get { return nestPackageItemData.Description; }
    }

    /// <summary>
    /// 是否已经拥有该套餐
    /// </summary>
    public bool IsOwnPackage
    {
        // Owned when the player's flags share any bit with this package's category. For example, a
        // category of 4 against flags of 6 gives 4, so the package is owned.
        get { return (paymentMsg.PackageFlag & nestPackageItemData.ItemCategory) != 0; }
    }

    /// <summary>
    /// 奖励数据列表
    /// </summary>
    public ObservableList<RewardItemModel> RewardList
    {
        get
        {
            return rewardList;
        }
        set
        {
            SetProperty(ref rewardList, value, "RewardList");
        }
    }

    /// <summary>
    /// 打开包裹详细内容命令
    /// </summary>
    public ICommand OpenCommand { get; private set; }

    private void OnPaymentMsgPropertyChanged(object obj, string propertyName)
    {
        if (propertyName == "PackageFlag")
        {
            NotifyPropertyChanged("IsOwnPackage");
        }
    }

    private void OpenMessagebox()
    {
        PlayConfirmAudio();
        // Opens the popup for this package's category, passing null for the remaining two
        // arguments.
        PopManager.Instance.PopItemWithNoramlState(ItemCategory, null, null);
    }

    private void PlayConfirmAudio()
    {
        // The sound plays only when the audio manager instance is present.
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }
}
