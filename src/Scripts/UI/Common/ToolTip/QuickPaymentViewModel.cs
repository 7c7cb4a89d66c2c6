/*
 * Drives a quick-payment dialog shown when a purchase fails for lack of gold or diamonds. When a
 * payment error arrives in game, it picks a currency shop item that covers the shortfall. For gold
 * it may also pick a diamond item to buy first, when the player's diamonds fall short of the gold
 * item's price. It then opens the message box and pauses the level. Buying sends the diamond
 * purchase first, and its server reply triggers the gold purchase. Outside game play, the error
 * only opens the matching shop page. Closing clears the chosen items and resumes the level only if
 * this dialog paused it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class QuickPaymentViewModel : BindableMonoBehaviour
{
    private const string BindName = "QuickPaymentViewModel";
    /// <summary>
    /// When true, payment errors open this dialog; when false, they send the player to the shop
    /// panel instead.
    /// </summary>
    public bool inGamePay = false;
    private int standardDiamondAmount;
    /// <summary>
    /// Records whether the level was already paused before the dialog opened, so closing does not
    /// unpause a level this class did not pause.
    /// </summary>
    private bool enterWithPauseState;
    private bool paused;
    private Dictionary<int, ShopItemData> shopCurrencyItemDic;
    private int targetShopID;
    private ShopItemData targetShopData;
    /// <summary>
    /// Diamond shop item bought before the target when diamonds are short; -1 when no such step is
    /// needed.
    /// </summary>
    private int intermediateShopID;
    private ShopItemData intermediateShopData;
    private CurrencyItemData currencyItemData;
    /// <summary>
    /// Shortfall reported by the payment error, shown in the not-enough messages.
    /// </summary>
    private float needAmount;
    private CurrencyType needCurrency;
    internal Action ExitDialog;
    internal Action buyCurrencySuccess;

    #region Properties
    public string IconName
    {
        get
        {
            if (currencyItemData != null)
            {
                return currencyItemData.IconName;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Follows currencyItemData, so in the diamond-then-gold case the title is the diamond title.
    /// </summary>
    public string TitleName
    {
        get
        {
            if (currencyItemData.CurrencyType == CurrencyType.Gold)
            {
                return GameDataSet.GetHintText("QuickPayment_CoinTitle");
            }
            else if (currencyItemData.CurrencyType == CurrencyType.Diamond)
            {
                return GameDataSet.GetHintText("QuickPayment_DiamondTitle");
            }
            return string.Empty;
        }
    }

    public string ItemName
    {
        get
        {
            if (currencyItemData != null)
            {
                return currencyItemData.Name;
            }
            return string.Empty;
        }
    }

    public string ItemDesc
    {
        get
        {
            if (currencyItemData != null)
            {
                return currencyItemData.Description;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Shows the intermediate item's price first, because that is what the first Buy press pays
    /// for.
    /// </summary>
    public string CostDesc
    {
        get
        {
            string str = GameDataSet.GetHintText("QuickPayment_CostDesc");
            if (intermediateShopData != null)
            {
                string icon = PlayerCharacter.ConvertMoneyTypeToIconName(intermediateShopData.Currency);
                return string.Format(str, icon, intermediateShopData.Price);
            }
            else if (targetShopData != null)
            {
                string icon = PlayerCharacter.ConvertMoneyTypeToIconName(targetShopData.Currency);
                return string.Format(str, icon, targetShopData.Price);
            }
            return string.Empty;
        }
    }

    public string BuyItemDesc
    {
        get
        {
            string str = string.Empty;
            string icon = PlayerCharacter.ConvertMoneyTypeToIconName(needCurrency);
            // Diamond-then-gold case: currencyItemData holds the diamond item here, and the text
            // also shows how many diamonds that item gives, including any extra item's amount.
            if ((intermediateShopID > 0) && (currencyItemData.CurrencyType == CurrencyType.Diamond))
            {
                str = GameDataSet.GetHintText("QuickPayment_DiamondCoinNotEnough");
                string diamonnIcon = PlayerCharacter.ConvertMoneyTypeToIconName(CurrencyType.Diamond);
                return string.Format(str, icon, needAmount, diamonnIcon, GetCurrencyItemAmount(currencyItemData));
            }
            else if (currencyItemData.CurrencyType == CurrencyType.Gold)
            {
                str = GameDataSet.GetHintText("QuickPayment_CoinNotEnough");
                return string.Format(str, icon, needAmount);
            }
            else if (currencyItemData.CurrencyType == CurrencyType.Diamond)
            {
                str = GameDataSet.GetHintText("QuickPayment_DiamondNotEnough");
                return string.Format(str, icon, needAmount);
            }
            return string.Empty;
        }
    }

    public ICommand BuyCommand { get; private set; }

    public ICommand CloseCommand { get; private set; }
    #endregion

    #region Mono
    private void Start()
    {
        LoadData();
        BuyCommand = new RelayCommand(ConfirmBuyItem);
        CloseCommand = new RelayCommand(CloseBuyItem);
        // The commands are created before the view model is registered as a binding source.
        BindUtility.AddSource(this, BindName);

        ClientService clientService = ClientService.Instance;
        clientService.NotifyPaymentErrorEvent += OnNotifyPaymentErrorEvent;
    }
    private void OnDestroy()
    {
        ClientService clientService = ClientService.Instance;
        clientService.ReplyBuyShopItemEvent -= OnReplyBuyShopItemEvent;
        clientService.NotifyPaymentErrorEvent -= OnNotifyPaymentErrorEvent;
        BindUtility.RemoveSource(this);
    }
    #endregion

    #region Functions
    /// <summary>
    /// Reacts only to the two chosen shop IDs: the intermediate reply chains into buying the
    /// target, and the target reply finishes the flow.
    /// </summary>
    private void OnReplyBuyShopItemEvent(InventoryResult result, int shopItemID, string error)
    {
        if ((intermediateShopID > 0) && (shopItemID == intermediateShopID))
        {
            ClientService.Instance.ServerService.BuyShopItem(targetShopID);
            // Cleared so the next reply for the target takes the second branch, and a later Buy
            // press buys the target directly.
            intermediateShopID = -1;
        }
        else if ((targetShopID > 0) && (shopItemID == targetShopID))
        {
            CloseBuyItem();
            ClientService clientService = ClientService.Instance;
            // The handler is subscribed in OpenQuickPayment and removed here once the target
            // purchase has replied.
            clientService.ReplyBuyShopItemEvent -= OnReplyBuyShopItemEvent;
            if (buyCurrencySuccess != null) { buyCurrencySuccess(); }
            // Cleared so the success callback runs once per assignment.
            buyCurrencySuccess = null;
        }
    }

    private void MessageBoxResult(MessageBoxResult result)
    {
    }

    private void OnNotifyPaymentErrorEvent(CurrencyType type, float delta)
    {
        if (inGamePay)
        {
            OpenQuickPayment(type, delta);
            NotifyAllPropertiesChanged();
            MessageBoxManager.Instance.Open("CurrencyMessagebox", new MessageBoxManager.MessageBoxArgs());
            // The level's pause state is read only while this dialog has not paused it yet, so a
            // second error does not record the dialog's own pause as the level's state at entry.
            if (!paused) { enterWithPauseState = LevelStateMachine.GetInstance().IsPaused; }
            if (!enterWithPauseState)
            {
                LevelStateMachine.GetInstance().ChangeState("PauseState");
                paused = true;
            }
        }
        else
        {
            switch (type)
            {
                case CurrencyType.Gold:
                    InstanceManager.Instance.shopViewModel.PageType = ShopViewModel.ShopPageType.ShopGold;
                    ScreenManager.Instance.EnterMenu("ShopPanel");
                    break;
                case CurrencyType.Diamond:
                    InstanceManager.Instance.shopViewModel.PageType = ShopViewModel.ShopPageType.ShopDiamond;
                    ScreenManager.Instance.EnterMenu("ShopPanel");
                    break;
                default:
                    break;
            }
        }
    }

    private void CloseBuyItem()
    {
        PlayExitAudio();
        MessageBoxManager.Instance.Close("CurrencyMessagebox", true);
        Reset();

        // Returns to NormalState only for in-game dialogs that opened on an unpaused level.
        if ((!enterWithPauseState) && (inGamePay))
        {
            LevelStateMachine.GetInstance().ChangeState("NormalState");
            enterWithPauseState = false;
            paused = false;
        }
        if (ExitDialog != null) { ExitDialog(); }
    }

    private void ConfirmBuyItem()
    {
        PlayConfirmAudio();
        // The intermediate item is bought first; its reply then buys the target.
        if (intermediateShopID > 0)
        {
            ClientService.Instance.ServerService.BuyShopItem(intermediateShopID);
        }
        else if (targetShopID > 0)
        {
            ClientService.Instance.ServerService.BuyShopItem(targetShopID);
        }
    }
    #endregion

    #region Utility
    /// <summary>
    /// IDs go to -1, and every check tests for values above 0, so -1 means no item.
    /// </summary>
    private void Reset()
    {
        needAmount = 0;
        needCurrency = CurrencyType.Gold;
        targetShopID = -1;
        targetShopData = null;
        intermediateShopData = null;
        intermediateShopID = -1;
        currencyItemData = null;
    }

    /// <summary>
    /// Walks the currency items in dictionary order and returns the first one of that currency
    /// whose amount covers the need. If none covers it, it returns the last matching item seen, or
    /// -1 if there is no item of that currency. Example: items giving 100 then 500 with a need of
    /// 300 return the 500 item; with a need of 1000, the 500 item is still returned.
    /// </summary>
    private int FindCurrencyShopItem(CurrencyType currency, double amount)
    {
        int amountValue = 0;
        int findID = -1;
        CurrencyItemData data = null;
        foreach (var item in shopCurrencyItemDic)
        {
            data = GameDataSet.Instance.GetCurrencyItemData(item.Value.ItemRef.ItemID);
            if (data.CurrencyType != currency) { continue; }

            amountValue = GetCurrencyItemAmount(data);
            if (amountValue >= amount)
            {
                findID = item.Key;
                break;
            }
            findID = item.Key;
        }
        return findID;
    }

    /// <summary>
    /// An item's amount includes the amount of the item named by its Extra field, when that item
    /// exists.
    /// </summary>
    private int GetCurrencyItemAmount(CurrencyItemData data)
    {
        int amount = 0;
        if (data != null) { amount = data.Amount; }
        if (!string.IsNullOrEmpty(data.Extra))
        {
            CurrencyItemData extraData = GameDataSet.Instance.GetCurrencyItemData(data.Extra);
            if (extraData != null) { amount += extraData.Amount; }
        }
        return amount;
    }

    /// <summary>
    /// Must run before OpenQuickPayment, which searches shopCurrencyItemDic.
    /// </summary>
    private void LoadData()
    {
        var shopItemDic = GameDataSet.Instance.shopItemDataDictionary;
        shopCurrencyItemDic = new Dictionary<int, ShopItemData>();
        foreach (var item in shopItemDic)
        {
            if (item.Value.Category == ShopCategory.Currency)
            {
                shopCurrencyItemDic.Add(item.Key, item.Value);
            }
        }

        var packageInfo = BagManager.Instance.packageItemDic[PackageCategoryFlag.BigDiamondBundle];
        standardDiamondAmount = 0;
        // standardDiamondAmount is the sum of the currency rewards inside the big diamond bundle
        // package; other reward types are skipped.
        foreach (Reward rewardinfo in packageInfo.NestPackageItemData.Data)
        {
            if (rewardinfo.ItemType != ItemType.Currency) { continue; }

            standardDiamondAmount += rewardinfo.Amount;
        }
    }

    #region QuickPayment
    private void OpenQuickPayment(CurrencyType currency, float amount)
    {
        ClientService clientService = ClientService.Instance;
        // Subscribed on each open; the handler removes itself after the target purchase replies.
        clientService.ReplyBuyShopItemEvent += OnReplyBuyShopItemEvent;

        Reset();
        needCurrency = currency;
        needAmount = amount;
        GameDataSet gDataSet = GameDataSet.Instance;

        targetShopID = FindCurrencyShopItem(currency, amount);
        targetShopData = gDataSet.GetShopItemData(targetShopID);
        currencyItemData = gDataSet.GetCurrencyItemData(targetShopData.ItemRef.ItemID);
        // Diamonds are bought directly, so no intermediate step is needed.
        if (currency == CurrencyType.Diamond) { return; }

        long playerDiamond = PlayerCharacter.Instance.PlayerMsg.Diamond;
        currencyItemData = gDataSet.GetCurrencyItemData(targetShopData.ItemRef.ItemID);
        // Compares the player's diamond balance with the target item's price; if the player can
        // pay, only the target is bought.
        if (playerDiamond >= targetShopData.Price) { return; }

        // Example: a price of 50 with 30 diamonds held gives a need of 20, so the diamond item is
        // chosen to cover 20.
        long needDiamond = targetShopData.IntPrice - playerDiamond;
        intermediateShopID = FindCurrencyShopItem(CurrencyType.Diamond, needDiamond);
        intermediateShopData = gDataSet.GetShopItemData(intermediateShopID);
        // Points the displayed item at the diamond item, since that is bought first.
        currencyItemData = gDataSet.GetCurrencyItemData(intermediateShopData.ItemRef.ItemID);
    }
    #endregion

    #region Audio
    private void PlayExitAudio()
    {
        // Plays only when an audio manager instance exists.
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }

    private void PlayConfirmAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }
    #endregion
    #endregion
}
