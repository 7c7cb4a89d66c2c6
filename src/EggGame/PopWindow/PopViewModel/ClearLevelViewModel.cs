/*
 * Clear-level popup that can open several times in a row, with the count set by ResetParameter.
 * Its rewards come from free-popup data for a star count, not from the package. Each claim clears
 * the list, closes the box and re-pops after 0.2 seconds with the stored button state. Once the
 * count is used up, it goes to GameOverExchange or runs the exit callback.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System.Collections;
using System.Collections.Generic;

public class ClearLevelViewModel : BaseBundleViewModel
{
    /// <summary>
    /// Remaining pops. InternalPop decrements it before each opening.
    /// </summary>
    int popCount = 0;
    bool isPopPayment;
    protected override string BindName
    {
        get { return "ClearLevelViewModel"; }
    }


    List<RewardItemModel> itemList;

    ObservableList<RewardItemModel> rewardItemList;

    public override ObservableList<RewardItemModel> RewardItemList
    {
        get { return rewardItemList; }
    }

    protected override void BundleStart()
    {
        // default item
        rewardItemList = new ObservableList<RewardItemModel>();
        itemList = new List<RewardItemModel>();
    }

    protected override void BundleDestroy()
    {
    }

    /// <summary>
    /// Does not call the base, so no BuyCommand runs; claiming here only advances to the next pop.
    /// </summary>
    protected override void ClaimGiftItem()
    {
        RewardItemList.Clear();
        MessageBoxManager.Instance.Close(messageboxName);
        StartCoroutine(DelayPop());
    }

    IEnumerator DelayPop ()
    {
        yield return new WaitForRealSeconds(.2f);
        InternalPop((PopupBuyButtonType)BuyStateIndex, buyBtnStatetext, (PopupCloseButtonType)CloseStateIndex, EnableFinger);
    }

    /// <summary>
    /// PriceStateIndex takes the buy button value as well. The text is stored so that DelayPop can
    /// replay the same state.
    /// </summary>
    public void InternalPop(PopupBuyButtonType buyBtn, PopupBuyButtonText buyBtnText, PopupCloseButtonType closeBtn, bool enableFinger)
    {
        if (popCount > 0)
        {
            --popCount;

            rewardItemList.Clear();
            rewardItemList.AddRange(itemList);

            // 按钮状态索引
            CloseStateIndex = (int)closeBtn;
            BuyStateIndex = (int)buyBtn;
            PriceStateIndex = (int)buyBtn;

            EnableFinger = enableFinger;


            buyBtnStatetext = buyBtnText;

            MessageBoxManager.Instance.Open(messageboxName);
            Gravity.Platform.ServiceProviderManager.Instance.PopupSale(packageCategory.ToString());
        }
        else if (isPopPayment)
        {
            BaseSingleton<GameMain>.Instance.GameOverExchange(exitCallback);
        }
        else
        {
            if (exitCallback != null) exitCallback();
            exitCallback = null;
        }
    }


    public override void Pop(PopupBuyButtonType buyBtn, PopupBuyButtonText buyBtnText, PopupCloseButtonType closeBtn, bool enableFinger)
    {
        if (enterCallback != null) enterCallback();
        enterCallback = null;

        InternalPop(buyBtn, buyBtnText, closeBtn, enableFinger);
    }

    /// <summary>
    /// Example: popCount 2 gives two pops, and then the GameOverExchange path, since isPopPayment
    /// is set true here. Missing data or an empty reward list leaves the previous itemList in
    /// place.
    /// </summary>
    public void ResetParameter(LevelStarNumber starNumber, int popCount, bool isPopPayment)
    {
        this.popCount = popCount;
        this.isPopPayment = true;

        FreePopUpData data = GameDataSet.Instance.GetFreePopUpData((int)starNumber);
        if (data == null) return;

        if (data.RewardList.Count <= 0) return;

        itemList.Clear();

        foreach (Reward reward in data.RewardList)
        {
            RewardItemModel itemModel = new RewardItemModel(reward);
            itemList.Add(itemModel);
        }
    }
}
