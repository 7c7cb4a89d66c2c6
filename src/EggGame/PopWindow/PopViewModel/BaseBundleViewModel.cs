/*
 * Shared view model for purchasable bundle popups. Start finds the package for packageCategory in
 * BagManager, builds the Exit and Claim commands and runs the subclass hook BundleStart. It then
 * registers as a binding source and listens for shop purchase replies and payment state changes.
 * Pop opens the message box, or only runs the callbacks if the package is already owned, and
 * ClaimGiftItem triggers the package's BuyCommand. The matching purchase reply closes the box,
 * logs the buy event, and then either shows the rewards or runs the exit callback.
 */
using Gravity.DataBinding;
using UnityEngine;
using Gravity.Platform;
using System;
using Gravity.IxvoVia;

public class BaseBundleViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// Name passed to MessageBoxManager Open and Close.
    /// </summary>
    public string messageboxName;
    /// <summary>
    /// Key into BagManager.Instance.packageItemDic in Start; it also selects the analytics event on
    /// close and on purchase.
    /// </summary>
    public PackageCategoryFlag packageCategory;
    /// <summary>
    /// Chooses both the double-click guard in EnableClick and the path taken after a purchase.
    /// </summary>
    public bool inGame;
    internal PopManager listener;

    /// <summary>
    /// Stays null when the category is not in the dictionary. PriceDescription, RewardItemList and
    /// Pop's ownership check read it without a null check.
    /// </summary>
    protected GamePackageItemModel packageItem;

    protected ClientService client;
    /// <summary>
    /// Callbacks set through SetCallback. The paths that invoke them directly clear them
    /// afterwards, so each runs at most once per setting.
    /// </summary>
    protected Action enterCallback;
    protected Action exitCallback;

    private int closeStateIndex;
    private int buyStateIndex;
    private int priceStateIndex;
    /// <summary>
    /// Stored by ClearLevelViewModel.InternalPop and replayed by its DelayPop.
    /// </summary>
    protected PopupBuyButtonText buyBtnStatetext;

    private string buyBtnText;

    private bool enableFinger;
    private bool enableCheat;


    /// <summary>
    /// Overridden so that each popup type registers under its own binding name.
    /// </summary>
    protected virtual string BindName
    {
        get { return "BaseBundleViewModel"; }
    }

    public string BuyBtnText
    {
        get { return buyBtnText; }
        set { SetProperty(ref buyBtnText, value, "BuyBtnText"); }
    }

    public bool EnableFinger
    {
        get { return enableFinger; }
        set { SetProperty(ref enableFinger, value, "EnableFinger"); }
    }

    /// <summary>
    /// Inserts the package price into the PackagePriceDesc hint text. An empty result dispatches a
    /// change-package-state event before returning.
    /// </summary>
    public string PriceDescription
    {
        get
        {
            var format = GameDataSet.GetHintText("PackagePriceDesc");
            var res = string.Format(format, packageItem.NestedShopItemData.Price);
            if (string.IsNullOrEmpty(res))
            {
                GlobleEvent.DispatchChangePackageState();
            }
            return res;
        }
    }

    /// <summary>
    /// Virtual so that subclasses can expose a filtered list or their own list instead of the
    /// package's.
    /// </summary>
    public virtual ObservableList<RewardItemModel> RewardItemList
    {
        get { return packageItem.RewardList; }
    }
    /// <summary>
    /// False when there is no package. It is re-raised when PaymentState.PackageFlag changes.
    /// </summary>
    public bool IsOwnPackage
    {
        get
        {
            if (packageItem == null) return false;
            return packageItem.IsOwnPackage;
        }
    }

    public int CloseStateIndex
    {
        get { return closeStateIndex; }
        set { SetProperty(ref closeStateIndex, value, "CloseStateIndex"); }
    }
    public int BuyStateIndex
    {
        get { return buyStateIndex; }
        set { SetProperty(ref buyStateIndex, value, "BuyStateIndex"); }
    }
    public int PriceStateIndex
    {
        get { return priceStateIndex; }
        set { SetProperty(ref priceStateIndex, value, "PriceStateIndex"); }
    }
    public bool EnableCheat
    {
        get { return enableCheat; }
        set { SetProperty(ref enableCheat, value, "EnableCheat"); }
    }

    #region ICommand

    public ICommand ExitCommand { get; private set; }
    public ICommand ClaimCommand { get; private set; }

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// packageItem and client must be set before BundleStart, because subclasses read base members
    /// there.
    /// </summary>
    void Start()
    {
        // init
        if (BagManager.Instance.packageItemDic.ContainsKey(packageCategory))
        {
            packageItem = BagManager.Instance.packageItemDic[packageCategory];
        }

        // register command
        ExitCommand = new RelayCommand(ExitGiftMessagebox);
        // EnableClick is passed as the command's enable check, which blocks repeat claims in game
        // while a purchase is pending.
        ClaimCommand = new RelayCommand(ClaimGiftItem, EnableClick);

        client = ClientService.Instance;
        BundleStart();

        // register BindUtility
        BindUtility.AddSource(this, BindName);
        client.ReplyBuyShopItemEvent += OnReplyBuyShopItemEvent;
        // PlayerModel
        PlayerCharacter.Instance.PlayerMsg.PaymentState.PropertyChanged += OnPaymentStatePropertyChanged;
    }

    /// <summary>
    /// PlayerCharacter.Instance is used without a check, while client is null-checked.
    /// BundleDestroy runs before the binding source is removed.
    /// </summary>
    void OnDestroy()
    {
        // PlayerModel
        PlayerCharacter.Instance.PlayerMsg.PaymentState.PropertyChanged -= OnPaymentStatePropertyChanged;
        if (client != null)
        {
            client.ReplyBuyShopItemEvent -= OnReplyBuyShopItemEvent;
        }
        BundleDestroy();

        BindUtility.RemoveSource(this);
    }

    #endregion

    /// <summary>
    /// Only the PackageFlag change matters here, because IsOwnPackage depends on it.
    /// </summary>
    void OnPaymentStatePropertyChanged(object obj, string propertyName)
    {
        switch (propertyName)
        {
            case "PackageFlag":
                NotifyPropertyChanged("IsOwnPackage");
                break;
        }
    }

    /// <summary>
    /// The in-game click guard is cleared first, so any reply, even a failed or unrelated one,
    /// re-enables claiming. Failures, a missing package and other shop IDs stop there. A matching
    /// purchase refreshes every binding and finishes the bundle. Out of game, the rewards are shown
    /// and exitCallback is handed to the collector. In game, exitCallback runs once, and
    /// PackageClose is dispatched for every category except ClearLevelReward.
    /// </summary>
    void OnReplyBuyShopItemEvent(InventoryResult result, int shopID, string error)
    {
        LocalMode.Instance.isClickInGamePackage = false;
        if (result != InventoryResult.Success)
        {
            return;
        }

        if(packageItem == null)
        {
            return;
        }
        if (shopID != packageItem.ShopItemID) return;
        NotifyAllPropertiesChanged();
        // The argument is always true at this point, because failures returned earlier.
        FinishPayBundle(result == InventoryResult.Success);

        if (!inGame)
        {
            InstanceManager.Instance.collectReward.CollectRewardItems(packageItem.NestPackageItemData.Data, exitCallback);
        }
        else
        {
            if (exitCallback != null) exitCallback();
            exitCallback = null;

            if (packageCategory != PackageCategoryFlag.ClearLevelReward)
            {
                GlobleEvent.DispatchPackageClose();
            }
        }

    }
    /// <summary>
    /// Replaces both callbacks and must be called before Pop for them to run.
    /// </summary>
    public void SetCallback(Action enter, Action exit)
    {
        enterCallback = enter;
        exitCallback = exit;
    }


    /// <summary>
    /// The guard is set before the null check, so with no package it stays set until a buy reply
    /// arrives. The purchase result arrives later in OnReplyBuyShopItemEvent.
    /// </summary>
    protected virtual void ClaimGiftItem()
    {
        LocalMode.Instance.isClickInGamePackage = true;
        PlayPayAudio();
        LocalMode.Instance.CurrentPackage = PackageCategoryFlag.None;
        if (packageItem == null) return;
        packageItem.BuyCommand.Execute();
    }
    /// <summary>
    /// In game, isClickInGamePackage is set by ClaimGiftItem and cleared by the buy reply; outside
    /// the game, clicks are always allowed.
    /// </summary>
    protected virtual bool EnableClick()
    {
        //增加在游戏中点击超多次的情况
        if (inGame)
        {
            return !LocalMode.Instance.isClickInGamePackage;
        }
        return true;
    }


    /// <summary>
    /// Closes the box, resets the current package, runs exitCallback once and dispatches
    /// PackageClose. It then logs a close event only for the categories listed; other categories
    /// log nothing.
    /// </summary>
    protected virtual void ExitGiftMessagebox()
    {
        PlayExitAudio();

        MessageBoxManager.Instance.Close(messageboxName);

        // Reset Current workLocal Package.
        LocalMode.Instance.CurrentPackage = PackageCategoryFlag.None;

        // sometimes there's some thing to do with exit
        if (exitCallback != null) exitCallback();
        exitCallback = null;

        GlobleEvent.DispatchPackageClose();

        switch (packageCategory)
        {
            case PackageCategoryFlag.SPetBundle:

                DCEvent.onEvent(DataEyeEventType.PetPkg_Close_Btn.ToString());
                break;
            case PackageCategoryFlag.VIPBundle:

                DCEvent.onEvent(DataEyeEventType.VipPkg_Close_Btn.ToString());
                break;
            case PackageCategoryFlag.NewPlayerBundle:

                DCEvent.onEvent(DataEyeEventType.NoobPkg_Close_Btn.ToString());
                break;
            case PackageCategoryFlag.BenefitsBundle:

                DCEvent.onEvent(DataEyeEventType.FavorablePkg_Close_Btn.ToString());
                break;
            case PackageCategoryFlag.ClearLevelBundle:

                DCEvent.onEvent(DataEyeEventType.ClearLevelPkg_Close_Btn.ToString());
                break;
            case PackageCategoryFlag.ClearLevelReward:

                DCEvent.onEvent(DataEyeEventType.ClearLevelReward_Close_Btn.ToString());
                break;
            case PackageCategoryFlag.AllCharacterBundle:

                DCEvent.onEvent(DataEyeEventType.DragonPkg_Close_Btn.ToString());
                break;
            case PackageCategoryFlag.HugeDiamondBundle:

                DCEvent.onEvent(DataEyeEventType.HugeDiamond_Close_Btn.ToString());
                break;
            case PackageCategoryFlag.MaxClearLevelBundle:

                DCEvent.onEvent(DataEyeEventType.MaxClearLevelPkg_Close_Btn.ToString());
                break;
        }
    }


    /// <summary>
    /// An owned package skips the box: enter and exit both run and are cleared. Otherwise only
    /// enter runs, PriceStateIndex becomes 0 for every text value, the button label is chosen and
    /// the box opens.
    /// </summary>
    public virtual void Pop(PopupBuyButtonType buyBtn, PopupBuyButtonText buyBtnText, PopupCloseButtonType closeBtn, bool enableFinger)
    {
        EnableCheat = false;

        if (packageItem.IsOwnPackage)
        {
            if(enterCallback!=null) enterCallback();
            enterCallback = null;

            if (exitCallback != null) exitCallback();
            exitCallback = null;

            return;
        }  

        if (enterCallback != null) enterCallback();
        enterCallback = null;
        switch (buyBtnText)
        {
            case PopupBuyButtonText.Normal:
                PriceStateIndex = 0;
                break;
            case PopupBuyButtonText.Claim:
                PriceStateIndex = 0;
                break;
            default:
                PriceStateIndex = 0;
                break;
        }

        if (packageItem != null)
        {
            
            var data = packageItem.NestedShopItemData;
            var dollarPrice = data.GeneralPrice;
            // A zero general price always gets the claim label, whatever the SDK button type. An
            // unlisted button type keeps the previous label.
            if (dollarPrice == 0)
            {
                BuyBtnText = "立即领取";
            }
            else
            {
                switch(SDKManager.Instance.ButtonType)
                {
                    case SDKManager.PayButtonTypeEnum.None:
                        BuyBtnText = "立即购买";

                        break;
                    case SDKManager.PayButtonTypeEnum.Buy:
                        BuyBtnText = "立即购买";

                        break;

                    case SDKManager.PayButtonTypeEnum.Reward:
                        BuyBtnText = "立即领取";

                        break;
                    case SDKManager.PayButtonTypeEnum.Select:
                        BuyBtnText = "立即选购";

                        break;

                }
            }
        }


      



        // Also reports the popup to the service provider under the category's name.
        MessageBoxManager.Instance.Open(messageboxName);
        ServiceProviderManager.Instance.PopupSale(packageCategory.ToString());
    }

    /// <summary>
    /// Called only after a matching successful purchase. It closes the box, then logs the buy event
    /// for the listed categories.
    /// </summary>
    protected virtual void FinishPayBundle(bool isSuccess)
    {
        MessageBoxManager.Instance.Close(messageboxName);


        // Data Eye
        switch (packageCategory)
        {
            case PackageCategoryFlag.SPetBundle:

                DCEvent.onEvent(DataEyeEventType.PetPkg_Buy_Btn.ToString());
                break;
            case PackageCategoryFlag.VIPBundle:

                DCEvent.onEvent(DataEyeEventType.VipPkg_Buy_Btn.ToString());
                break;
            case PackageCategoryFlag.NewPlayerBundle:

                DCEvent.onEvent(DataEyeEventType.NoobPkg_Buy_Btn.ToString());
                break;
            case PackageCategoryFlag.BenefitsBundle:

                DCEvent.onEvent(DataEyeEventType.FavorablePkg_Buy_Btn.ToString());
                break;
            case PackageCategoryFlag.ClearLevelBundle:

                DCEvent.onEvent(DataEyeEventType.ClearLevelPkg_Buy_Btn.ToString());
                break;
            case PackageCategoryFlag.ClearLevelReward:

                DCEvent.onEvent(DataEyeEventType.ClearLevelReward_Buy_Btn.ToString());
                break;
            case PackageCategoryFlag.AllCharacterBundle:

                DCEvent.onEvent(DataEyeEventType.DragonPkg_Buy_Btn.ToString());
                break;
            case PackageCategoryFlag.HugeDiamondBundle:

                DCEvent.onEvent(DataEyeEventType.HugeDiamond_Buy_Btn.ToString());
                break;
            case PackageCategoryFlag.MaxClearLevelBundle:

                DCEvent.onEvent(DataEyeEventType.MaxClearLevelPkg_Buy_Btn.ToString());
                break;
        }
    }

    /// <summary>
    /// Runs in Start after the package lookup and before binding registration; BundleDestroy runs
    /// in OnDestroy before the source is removed.
    /// </summary>
    protected virtual void BundleStart()
    {
    }

    protected virtual void BundleDestroy()
    {
    }

    void PlayPayAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Pay_Click);
        }
    }
    void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }
}
