/*
 * Wraps one advertisement reward entry from the game data set for UI binding, looked up either by
 * item ID or by ad category. At construction it sums the reward amounts into SellAmount. Later,
 * SetItemState swaps in a live state object and forwards its ViewCount changes as a CanViewAdItem
 * change, so bound views re-read whether the ad can still be watched.
 */
using Gravity.IxvoVia;
using Gravity.DataBinding;

public class AdvertisementItemModel : BindableObject
{
    AdvertisementItem nestData;
    AdvertisementItemState nestState;
    /// <summary>
    /// Total of every reward's Amount, filled once by InitRewardDataInfo; for example, rewards of
    /// 50 and 20 give 70.
    /// </summary>
    int sellAmount = 0;
    ICommand claimCommand;

    public AdvertisementItemModel(string itemID)
    {
        nestData = GameDataSet.Instance.GetAdvertisementItemData(itemID);
        nestState = new AdvertisementItemState();
        InitRewardDataInfo();
    }

    public AdvertisementItemModel(AdCategory itemCategory)
    {
        nestData = GameDataSet.Instance.GetAdvertisementItemData(itemCategory);
        nestState = new AdvertisementItemState();
        InitRewardDataInfo();
    }

    public string IconName
    {
        get { return nestData.IconName; }
    }

    public int SellAmount
    {
        get { return sellAmount; }
    }

    public string Description
    {
        get { return nestData.Desc; }
    }
    
    public bool CanViewAdItem
    {
        get
        {
            // An entry without a daily limit can always be viewed; otherwise the data's EnableShow
            // flag decides.
            if (!nestData.EnableDailyCount)
                return true;
            return nestData.EnableShow;
        }
    }

    public ICommand ClaimCommand
    {
        get { return claimCommand; }
        set { SetProperty(ref claimCommand, value); }
    }

    public AdCategory Category
    {
        get { return nestData.Category; }
    }

    private void InitRewardDataInfo()
    {
        // With no reward list, SellAmount stays at zero.
        if (nestData.RewardItems == null)
            return;

        foreach (var reward in nestData.RewardItems)
        {
            sellAmount += reward.Amount;
        }
    }

    public void SetItemState(AdvertisementItemState msg)
    {
        nestState = msg;
        nestState.PropertyChanged += OnStatePropertyChanged;
        // Every property is re-raised because the new state replaces the empty one created in the
        // constructor.
        NotifyAllPropertiesChanged();
    }

    void OnStatePropertyChanged(object obj, string propertyName)
    {
        // Only ViewCount affects availability; other state changes raise nothing here.
        if (propertyName == "ViewCount")
        {
            NotifyPropertyChanged("CanViewAdItem");
        }
    }
}
