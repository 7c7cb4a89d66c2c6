/*
 * Drives an imprint panel with two tabs, initiative and passivity, that exclude each other. Start
 * builds the passivity list, then LoadData creates the commands, fills that list, and hooks a
 * fragment-count callback for every shop pick-up item. That callback updates the ImprintUpgrade
 * red point. Start then registers this object and BagManager as binding sources and ties OpenPanel
 * and ExitPanel to the "ImprintPanel" screen state. OnDestroy removes the callbacks, sources and
 * state events in reverse.
 */
using UnityEngine;

using Gravity.DataBinding;
using Gravity.IxvoVia;
using Gravity.UIMessageSystem;

public class ImprintViewModel : BindableMonoBehaviour
{
    public const string bindName = "ImprintViewModel";

    /// <summary>
    /// Stays false until OpenPanel has run, so the tab switch made while the panel opens plays no
    /// click sound.
    /// </summary>
    private bool canPlayTabAudio = false;

    private bool isInitiative;
    public bool IsInitiative
    {
        get { return isInitiative; }
        set { SetProperty<bool>(ref isInitiative, value, "IsInitiative"); }
    }
    
    private bool isPassivity;
    public bool IsPassivity
    {
        get { return isPassivity; }
        set { SetProperty<bool>(ref isPassivity, value, "IsPassivity"); }
    }

    private ObservableList<GamePackageItemModel> passivityItemList;
    public ObservableList<GamePackageItemModel> PassivityItemList
    {
        get { return passivityItemList; }
        set { SetProperty<ObservableList<GamePackageItemModel>>(ref passivityItemList, value, "PassivityItemList"); }
    }

    public ICommand BackCommand { get; private set; }
    public ICommand InitiativeCommand { get; private set; }
    public ICommand PassivityCommand { get; private set; }
    public ICommand GetInitiativeCommand { get; private set; }

    void Start()
    {
        // This must come before LoadData, because LoadData adds to the list. The field is set
        // directly, so SetProperty raises no notice here.
        passivityItemList = new ObservableList<GamePackageItemModel>();

        LoadData();

        BindUtility.AddSource(this, ImprintViewModel.bindName);
        BindUtility.AddSource(BagManager.Instance, "GameBagManager");

        ScreenStates.RegisterStateEvent("ImprintPanel", OpenPanel, ExitPanel);
    }

    void OnDestroy()
    {
        BagManager bag = BagManager.Instance;


        // Removes a handler for each FragmentID in the shop list as it stands at destroy time,
        // matching the handlers LoadData added for the same list.
        foreach (GamePickUpItemsItemModel item in bag.ShopPickUpItemList)
            bag.RemoveFragmentEventInvoke(item.FragmentID);
        

        BindUtility.RemoveSource(BagManager.Instance);
        BindUtility.RemoveSource(this);

        ScreenStates.UnregisterStateEvent("ImprintPanel", OpenPanel, ExitPanel);
    }

    public void OpenPanel()
    {
        // OpenInitiative runs while canPlayTabAudio is still false, so the default tab is selected
        // silently. Only later tab clicks play the confirm sound.
        OpenInitiative();
        canPlayTabAudio = true;
    }

    private void ExitPanel()
    {
        canPlayTabAudio = false;
    }

    private void LoadData()
    {
        BackCommand = new RelayCommand(BackPanel);
        InitiativeCommand = new RelayCommand(OpenInitiative);
        PassivityCommand = new RelayCommand(OpenPassivity);
        GetInitiativeCommand = new RelayCommand(EnterTimeDrop);
        
        BagManager bag = BagManager.Instance;

        foreach(GamePackageItemModel item in bag.PackageItemList)
        {
            // Only packages in the two ForeverScoreScale categories belong on the passivity tab.
            if(item.ItemCategory == PackageCategoryFlag.ForeverScoreScaleA || item.ItemCategory == PackageCategoryFlag.ForeverScoreScaleB)
            {
                passivityItemList.Add(item);
            }
        }


        foreach (GamePickUpItemsItemModel item in bag.ShopPickUpItemList)
        {
            // Copying the item into a local gives each lambda its own item, whatever the
            // loop-variable scoping of the C# version in use.
            GamePickUpItemsItemModel value = item;

            // The count passed by the event is ignored. The handler reads the item's own counts
            // instead.
            bag.AddFragmentEventInvoke(value.FragmentID, (int count) => { FragmentCountChange(value.FragmentID, value); });
        }
    }

    private void BackPanel()
    {
        PlayExitAudio();

        ScreenManager.Instance.ExitCurrentMenu();
    }

    private void OpenInitiative()
    {
        if(canPlayTabAudio)
        {
            PlayConfirmAudio();
        }

        IsInitiative = true;
        IsPassivity = false;
    }

    private void OpenPassivity()
    {
        if (canPlayTabAudio)
        {
            PlayConfirmAudio();
        }

        IsInitiative = false;
        IsPassivity = true;
    }

    private void EnterTimeDrop()
    {
        PlayConfirmAudio();
        ScreenManager.Instance.EnterMenu("TimerDropsPanel");
    }

    private void PlayConfirmAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }

    private void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }

    private void FragmentCountChange(string fragmentID, GamePickUpItemsItemModel item)
    {
        // The comparison is strict: with OwnFragmentCount 6 and UpGradeCost 5 the red point is
        // added, but with 5 and 5 it is removed.
        if (item.OwnFragmentCount > item.UpGradeCost)
        {
            RedPointUtility.AddItem(BaseNodeType.ImprintUpgrade, item);
        }
        else
        {
            RedPointUtility.RemoveItem(BaseNodeType.ImprintUpgrade, item);
        }

        item.ForceUpdateInfo();
    }
}
