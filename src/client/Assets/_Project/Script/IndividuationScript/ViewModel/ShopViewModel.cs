/*
 * Runs the shop screen. It builds bindable lists of gold, diamond and heart items from the shop
 * item table and package lists from the bag manager, and gives each gold, diamond and heart item a
 * buy command. Tab commands switch which of four Enable flags is set. Start creates the lists,
 * fills them, registers the binding source and hooks the ShopPanel state events. EnterPanel picks
 * the starting tab from PageType, subscribes to purchase replies and notifies the service
 * provider, and ExitPanel undoes this. Successful heart or currency purchases are handed to the
 * reward collector.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using Gravity.Platform;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商店页面
/// </summary>
public class ShopViewModel : BindableMonoBehaviour

{
    private const string bindName = "ShopViewModel";    // 绑定名称
    /// <summary>
    /// False until EnterPanel has picked its initial tab, so that automatic tab switch is silent
    /// and only later tab taps play the confirm sound; ExitPanel sets it false again.
    /// </summary>
    private bool canPlayTabAudio;

    #region 绑定字段

    private bool enableGold;
    private bool enableDiamond;
    private bool enableHeart;
    private bool enablePackage;
    /// <summary>
    /// Defaults to None, which EnterPanel treats like ShopGold.
    /// </summary>
    private ShopPageType pageType;
    private ObservableList<GameShopCurrencyItemModel> shopCoinItemList;
    private ObservableList<GameShopCurrencyItemModel> shopDiamondsItemList;
    private ObservableList<GamePackageItemModel> diamondPackageItemList;
    private ObservableList<HeartShopItemModel> shopHeartItemList;
    private ObservableList<GamePackageItemModel> shopPackageItemList;
    private ObservableList<GamePackageItemModel> goldPackageItemList;

    #endregion 绑定字段

    #region 绑定属性

    public bool EnableGold
    {
        get { return enableGold; }
        set { this.SetProperty(ref enableGold, value); }
    }

    public bool EnableDiamond
    {
        get { return enableDiamond; }
        set { this.SetProperty(ref enableDiamond, value); }
    }

    public bool EnableHeart
    {
        get { return enableHeart; }
        set { this.SetProperty(ref enableHeart, value); }
    }

    public bool EnablePackage
    {
        get { return enablePackage; }
        set { this.SetProperty(ref enablePackage, value); }
    }

    public ShopPageType PageType
    {
        get { return pageType; }
        set { this.SetProperty(ref pageType, value); }
    }

    /// <summary>
    /// 商店Coin(虚拟币)数据
    /// </summary>
    public ObservableList<GameShopCurrencyItemModel> ShopCoinItemList
    {
        get { return shopCoinItemList; }
        set { this.SetProperty(ref shopCoinItemList, value); }
    }

    /// <summary>
    /// 商店钻石数据
    /// </summary>
    public ObservableList<GameShopCurrencyItemModel> ShopDiamondsItemList
    {
        get { return shopDiamondsItemList; }
        // Passes ShopRubleItemList as the name to SetProperty instead of this property's own name,
        // so the change notification carries that name.
        set { this.SetProperty(ref shopDiamondsItemList, value, "ShopRubleItemList"); }
    }

    /// <summary>
    /// 钻石礼包
    /// </summary>
    public ObservableList<GamePackageItemModel> DiamondPackageItemList
    {
        get { return diamondPackageItemList; }
        set { this.SetProperty(ref diamondPackageItemList, value); }
    }

    /// <summary>
    /// 商店体力数据
    /// </summary>
    public ObservableList<HeartShopItemModel> ShopHeartItemList
    {
        get { return shopHeartItemList; }
        set { this.SetProperty(ref shopHeartItemList, value); }
    }

    /// <summary>
    /// 商店礼包数据
    /// </summary>
    public ObservableList<GamePackageItemModel> ShopPackageItemList
    {
        get { return shopPackageItemList; }
        set { this.SetProperty(ref shopPackageItemList, value); }
    }

    /// <summary>
    /// 金币礼包数据
    /// </summary>
    public ObservableList<GamePackageItemModel> GoldPackageItemList
    {
        get { return goldPackageItemList; }
        set { this.SetProperty(ref goldPackageItemList, value); }
    }

    #endregion 绑定属性

    #region Command

    /// <summary>
    /// 金币商店页面跳转命令
    /// </summary>
    public ICommand GoldPageCommand { get; private set; }

    /// <summary>
    /// 钻石商店页面跳转命令
    /// </summary>
    public ICommand DiamondPageCommand { get; private set; }

    /// <summary>
    /// 体力商店页面跳转命令
    /// </summary>
    public ICommand HeartPageCommand { get; private set; }

    /// <summary>
    /// 礼包商店页面跳转命令
    /// </summary>
    public ICommand PackageCommand { get; private set; }

    /// <summary>
    /// 退出商店命令
    /// </summary>
    public ICommand BackCommand { get; private set; }

    #endregion Command

    private void Start()
    {
        // Called only for its side effect, and the returned instance is discarded. The binding
        // source is added only after the lists are filled.
        GameDataManager.GetInstance();
        //初始化绑定
        InitBindingSetting();

        //加载数据
        LoadData();

        //开启数据绑定
        BindUtility.AddSource(this, bindName);
        // The ShopPanel state events drive EnterPanel and ExitPanel; OnDestroy unregisters the
        // same pair.
        ScreenStates.RegisterStateEvent("ShopPanel", EnterPanel, ExitPanel);
    }

    private void OnDestroy()
    {
        //取消绑定
        BindUtility.RemoveSource(this);
        ScreenStates.UnregisterStateEvent("ShopPanel", EnterPanel, ExitPanel);
    }

    /// <summary>
    /// 加载Json表里的商店数据
    /// </summary>
    private void LoadData()
    {
        // Gold, diamond and heart items come from the shop table first; packages then come from
        // BagManager.PackageItemList.
        BagManager bagManagerIns = BagManager.Instance;

        //处理ShopItemData数据
        SetShopCurrencyItemListData();

        foreach (GamePackageItemModel item in bagManagerIns.PackageItemList)
        {
            #region 加载商店礼包

            // The two tests below are independent, so a diamond bundle whose nested shop category
            // is Package goes into both shopPackageItemList and diamondPackageItemList.
            if (item.NestedShopItemData.Category == ShopCategory.Package)
            {
                shopPackageItemList.Add(item);
            }
            #endregion 加载商店礼包

            // Only the three diamond bundle categories are collected here; MaxClearLevelBundle and
            // every other category are skipped.
            switch (item.ItemCategory)
            {
                case PackageCategoryFlag.BigDiamondBundle:
                case PackageCategoryFlag.LitteDiamondBundle:
                case PackageCategoryFlag.HugeDiamondBundle:
                    diamondPackageItemList.Add(item);
                    break;

                case PackageCategoryFlag.MaxClearLevelBundle:
                    break;

                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 接收服务器反馈购买道具通知
    /// </summary>
    /// <param name="result"></param>
    /// <param name="id"></param>
    void OnReplyBuyShopItemEvent(InventoryResult result, int id, string error)
    {
        // Only successful replies go on; any other result returns without any action.
        if (result != InventoryResult.Success)
        {
            return;
        }

        var gamedataSet = GameDataSet.Instance;
        // The id is looked up in the shop table, and an unknown id is ignored.
        ShopItemData shopItemData = gamedataSet.GetShopItemData(id);

        if (shopItemData == null)
        {
            return;
        }
        // Heart and currency purchases each become a one-unit reward passed to the reward
        // collector; other item types get nothing here.
        if (shopItemData.ItemRef.ItemType == ItemType.Heart)
        {
            RewardItemModel rewardItemModel = new RewardItemModel();
            rewardItemModel.SetRewardItemInfo(ItemType.Heart, shopItemData.ItemRef.ItemID, 1);
            rewardItemModel.RewardItemIdentify();
            InstanceManager.Instance.collectReward.CollectRewardItems(rewardItemModel);
        }
        else if (shopItemData.ItemRef.ItemType == ItemType.Currency)
        {
            // A currency purchase is collected only when its currency data exists.
            CurrencyItemData currencyItemData = gamedataSet.GetCurrencyItemData(shopItemData.ItemRef.ItemID);
            if (currencyItemData == null)
            {
                return;
            }
            RewardItemModel rewardItemModel = new RewardItemModel();
            rewardItemModel.SetRewardItemInfo(ItemType.Currency, shopItemData.ItemRef.ItemID, 1);
            rewardItemModel.RewardItemIdentify();
            InstanceManager.Instance.collectReward.CollectRewardItems(rewardItemModel);
        }
    }

    /// <summary>
    /// 加载商店货币(钻石、金币、体力)数据源
    /// </summary>
    private void SetShopCurrencyItemListData()
    {
        // Only NormalShop entries are kept. Heart entries become HeartShopItemModel, and Currency
        // entries are split by currency type into the coin or diamond list. Currencies other than
        // Gold and Diamond are dropped.
        Dictionary<int, ShopItemData> shopItemDic = GameDataSet.Instance.shopItemDataDictionary;
        GameShopCurrencyItemModel shopItemModel = null;
        CurrencyItemData currencyData = null;

        foreach (var item in shopItemDic)
        {
            if (item.Value.Type != ShopType.NormalShop)
                continue;

            #region 体力数据初始化

            if (item.Value.Category == ShopCategory.Heart)
            {
                HeartShopItemModel heartShopItemModel = new HeartShopItemModel(item.Key, item.Value, item.Value.ItemRef.ItemID);
                shopHeartItemList.Add(heartShopItemModel);
            }
            #endregion 体力数据初始化

            #region 钻石、金币数据初始化

            if (item.Value.Category == ShopCategory.Currency)
            {
                // The currency record's CurrencyType decides which list the entry joins.
                currencyData = GameDataSet.Instance.GetCurrencyItemData(item.Value.ItemRef.ItemID);

                switch (currencyData.CurrencyType)
                {
                    case CurrencyType.Gold:
                        shopItemModel = new GameShopCurrencyItemModel(item.Key, item.Value, currencyData);
                        shopCoinItemList.Add(shopItemModel);
                        break;

                    case CurrencyType.Diamond:
                        shopItemModel = new GameShopCurrencyItemModel(item.Key, item.Value, currencyData);
                        shopDiamondsItemList.Add(shopItemModel);
                        break;

                    default:
                        break;
                }
            }

            #endregion 钻石、金币数据初始化
        }

        //所有项目初始化完毕后 初始化项目点击命令
        InitItemBuyCommand();
    }

    /// <summary>
    /// 初始化商店道具触发命令
    /// </summary>
    private void InitItemBuyCommand()
    {
        // Runs after SetShopCurrencyItemListData has filled all three lists; items added to them
        // later get no BuyCommand.
        foreach (GameShopCurrencyItemModel itemModel in shopCoinItemList)
        {
            // Each lambda captures its own local copy, so every button buys its own item.
            GameShopCurrencyItemModel currentItem = itemModel;

            itemModel.BuyCommand = new RelayCommand(() => BuyShopItem(currentItem));
        }

        foreach (GameShopCurrencyItemModel itemModel in shopDiamondsItemList)
        {
            GameShopCurrencyItemModel currentItem = itemModel;
            itemModel.BuyCommand = new RelayCommand(() => BuyShopItem(currentItem));
        }

        foreach (HeartShopItemModel itemModel in shopHeartItemList)
        {
            HeartShopItemModel currentItem = itemModel;
            itemModel.BuyCommand = new RelayCommand(() => BuyShopItem(currentItem));
        }
    }

    /// <summary>
    /// 初始化商店的数据绑定
    /// </summary>
    private void InitBindingSetting()
    {
        #region 初始化绑定数据

        ////初始化数据
        shopDiamondsItemList = new ObservableList<GameShopCurrencyItemModel>();
        // Every list starts new and empty here; LoadData only appends, so these must exist before
        // it runs.
        diamondPackageItemList = new ObservableList<GamePackageItemModel>();
        shopCoinItemList = new ObservableList<GameShopCurrencyItemModel>();
        shopHeartItemList = new ObservableList<HeartShopItemModel>();
        shopPackageItemList = new ObservableList<GamePackageItemModel>();
        goldPackageItemList = new ObservableList<GamePackageItemModel>();

        #endregion

        #region 初始化绑定命令

        //跳转到Gold商店页面
        GoldPageCommand = new RelayCommand(OpenGoldPage);

        //跳转到钻石商店页面
        DiamondPageCommand = new RelayCommand(OpenDiamondPage);

        //跳转到体力商店页面
        HeartPageCommand = new RelayCommand(OpenHeartPage);

        //跳转到礼包商店页面
        PackageCommand = new RelayCommand(OpenPackage);

        //返回上一级菜单的命令
        BackCommand = new RelayCommand(OnBack);

        #endregion 初始化绑定命令
    }

    //重置商店状态
    private void ResetPage()
    {
        // All four tab flags are cleared first, so after any Open*Page call exactly one flag is
        // true.
        EnableGold = false;
        EnableDiamond = false;
        EnableHeart = false;
        EnablePackage = false;
        if (canPlayTabAudio) {
            PlayConfirmAudio();
        }
    }

    /// <summary>
    /// Gold页签
    /// </summary>
    private void OpenGoldPage()
    {
        ResetPage();
        EnableGold = true;
    }

    /// <summary>
    /// 钻石页签
    /// </summary>
    private void OpenDiamondPage()
    {
        ResetPage();
        EnableDiamond = true;
    }

    /// <summary>
    ///体力页签
    /// </summary>
    private void OpenHeartPage()
    {
        ResetPage();
        EnableHeart = true;
    }

    /// <summary>
    /// 礼包页签
    /// </summary>
    private void OpenPackage()
    {
        ResetPage();
        EnablePackage = true;
    }

    /// <summary>
    /// 退出商店
    /// </summary>
    private void OnBack()
    {
        PlayExitAudio();
        //退出到主菜单
        ScreenManager.Instance.ExitCurrentMenu();
    }
    /// <summary>
    /// 抛出事件 开启商店  
    /// </summary>
    private void EnterPanel()
    {
        // For example, PageType ShopHeart opens the heart tab, while ShopPackage has no case of
        // its own and, like None, falls to default and opens the gold tab.
        switch (PageType)
        {
            case ShopPageType.ShopGold:
                OpenGoldPage();
                break;

            case ShopPageType.ShopDiamond:
                OpenDiamondPage();
                break;

            case ShopPageType.ShopHeart:
                OpenHeartPage();
                break;

            default:
                OpenGoldPage();
                break;
        }

        //register event
        ClientService service = ClientService.Instance;
        if (ClientService.Instance != null)
        {
            // Purchase replies are handled only between EnterPanel and ExitPanel, which removes
            // this same handler. An entry without a matching exit would attach it twice.
            service.ReplyBuyShopItemEvent += OnReplyBuyShopItemEvent;
        }
        // Set after the tab switch above so that switch plays no confirm sound.
        canPlayTabAudio = true;

        // ToStore here pairs with ExitStore in ExitPanel.
        ServiceProviderManager.Instance.ToStore();
    }
    /// <summary>
    /// 抛出事件 关闭商店 
    /// </summary>
    private void ExitPanel()
    {
        // unregister event
        ClientService service = ClientService.Instance;
        if (service != null)
        {
            service.ReplyBuyShopItemEvent -= OnReplyBuyShopItemEvent;
        }
        // Resets the flag so the next EnterPanel tab switch is silent again.
        canPlayTabAudio = false;


        ServiceProviderManager.Instance.ExitStore();
    }

    /// <summary>
    /// 购买道具
    /// </summary>
    /// <param name="currentItem"></param>
    private void BuyShopItem(GameShopItemModel currentItem)
    {
        // The pay sound plays before the null check, so it is heard even when no item is passed.
        PlayPayAudio();
        if (currentItem == null)
        {
            return;
        }
        // Nothing is bought when BagManager has no instance.
        if (BagManager.Instance != null)
        {
            //目前只有虚拟币购买
            BagManager.Instance.BuyShopItem(currentItem);
        }
    }

    #region Audio
    /// <summary>
    /// Each audio helper tests GetInstance() for truth first, so no sound plays when the audio
    /// manager is absent.
    /// </summary>
    void PlayConfirmAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }

    void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }
    void PlayPayAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Pay_Click);
        }
    }
    #endregion
    /// <summary>
    /// None is the default for PageType; ShopPackage has no case in EnterPanel and leads to the
    /// gold tab.
    /// </summary>
    public enum ShopPageType
    {
        None, ShopGold, ShopDiamond, ShopHeart, ShopPackage
    }
}
