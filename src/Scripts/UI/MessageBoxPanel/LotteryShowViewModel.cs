/*
 * View model that exposes a banner name and three observable reward lists, A, B and C, for
 * binding. Start creates the three lists empty, creates ExitCommand and registers the model as a
 * binding source, and OnDestroy removes it. Show empties all three lists. Each list setter
 * replaces the whole list through SetProperty, while the getters return the current instance.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class LotteryShowViewModel : BindableMonoBehaviour
{
    private const string BindingName = "LotteryShowViewModel";

    private ObservableList<RewardItemModel> rewardItemAList;
    private ObservableList<RewardItemModel> rewardItemBList;
    private ObservableList<RewardItemModel> rewardItemCList;

    private string bannerName;    

    void Start()
    {
        // The lists are created here rather than at declaration, so they are null until Start has
        // run.
        this.rewardItemAList = new ObservableList<RewardItemModel>();
        this.rewardItemBList = new ObservableList<RewardItemModel>();
        this.rewardItemCList = new ObservableList<RewardItemModel>();

        this.ExitCommand = new RelayCommand(this.ExitAction);

        BindingManager bm = BindingManager.Instance;
        if (bm != null)
        {
            bm.AddSource(this, LotteryShowViewModel.BindingName);
        }

    }

    void OnDestroy()
    {
        BindingManager bm = BindingManager.Instance;
        if (bm != null)
        {
            bm.RemoveSource(this);
        }
    }

    public string BannerName
    {
        get
        {
            return bannerName;
        }
        set
        {
            this.SetProperty(ref this.bannerName, value, "BannerName");
        }
    }

    public ObservableList<RewardItemModel> RewardItemListA
    {
        get
        {
            return this.rewardItemAList;
        }
        set
        {
            this.SetProperty(ref this.rewardItemAList, value, "RewardItemListA");
        }
    }

    public ObservableList<RewardItemModel> RewardItemListB
    {
        get
        {
            return this.rewardItemBList;
        }
        set
        {
            this.SetProperty(ref this.rewardItemBList, value, "RewardItemListB");
        }
    }

    public ObservableList<RewardItemModel> RewardItemListC
    {
        get
        {
            return this.rewardItemCList;
        }
        set
        {
            this.SetProperty(ref this.rewardItemCList, value, "RewardItemListC");
        }
    }

    public ICommand ExitCommand { get; private set; }

    /// <summary>
    /// Start must have run before this is called, since the lists it clears are created there.
    /// </summary>
    public void Show(GachaboxType type)
    {
        this.rewardItemAList.Clear();
        this.rewardItemBList.Clear();
        this.rewardItemCList.Clear();
    }

    private void ExitAction()
    {

    }
}
