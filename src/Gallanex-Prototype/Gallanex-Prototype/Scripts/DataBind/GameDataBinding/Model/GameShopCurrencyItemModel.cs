/*
 * Shop entry for a currency pack. The amounts come from the pack's CurrencyItemData, and the bonus
 * amount comes from a second currency item looked up by the pack's Extra value. Pricing depends on
 * the pack's own currency type: diamond packs use the base class's discount and price text, while
 * every other type applies the player's CoinSaleDiscount.
 */
using Gravity;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

public class GameShopCurrencyItemModel: GameShopItemModel
{
    /// <summary>
    /// 物品数据模型
    /// </summary>
   private CurrencyItemData nestedCurrencyItemData;

    /// <summary>
    /// 物品数据模型的构造处理
    /// </summary>
    /// <param name="shopItemID">固定id</param>
    /// <param name="shopItemData">商店数据类型</param>
    /// <param name="currencyItemData">持有的实际数据模型</param>
    public GameShopCurrencyItemModel(int shopItemID, ShopItemData shopItemData, CurrencyItemData currencyItemData)
        : base(shopItemID, shopItemData)
    {
        nestedCurrencyItemData = currencyItemData;
    }

    /// <summary>
    /// 持有商店信息
    /// </summary>
    public CurrencyItemData NestedCurrencyItemData
    {
        get { return nestedCurrencyItemData; }
    }

    /// <summary>
    /// 购买数量
    /// </summary>
    public int SellAmount
    {
        get { return nestedCurrencyItemData.Amount; }
    }

    /// <summary>
    /// 赠送数量
    /// </summary>
    public int ExtraAmount
    {
        get { 
            // An empty Extra, or one that finds no currency item, adds nothing. Otherwise the
            // bonus is that item's Amount.
            if(string.IsNullOrEmpty(nestedCurrencyItemData.Extra))
            {
                return 0;
            }
            CurrencyItemData itemData =  GameDataSet.Instance.GetCurrencyItemData(nestedCurrencyItemData.Extra);
            if(itemData == null)
            {
                return 0;
            }
            return itemData
        .Amount; }
    }

    public int AllAmount
    {
        get
        {
            return SellAmount + ExtraAmount;
        }
    }

    /// <summary>
    /// 图标名称
    /// </summary>
    public string IconName
    {
        get { return nestedCurrencyItemData.IconName; }
    }

    public string Name
    {
        get { return nestedCurrencyItemData.Name; }
    }

    public string Description
    {
        get { return nestedCurrencyItemData.Description; }
    }

    /// <summary>
    /// Here only null counts as no extra. ExtraAmount also treats an empty Extra as no bonus.
    /// </summary>
    public bool IsExtra
    {
        get { return nestedCurrencyItemData.Extra != null; }
    }

    public override bool IsDiscount
    {
        get
        {
            if (nestedCurrencyItemData.CurrencyType == CurrencyType.Diamond)
            {
                return base.IsDiscount;
            }
            else
            {
                float discount = PlayerCharacter.Instance.PlayerMsg.PaymentState.CoinSaleDiscount;
                // A discount factor of approximately 1 means full price, so there is no discount.
                if (Mathf.Approximately(discount, 1f))
                {
                    return false;
                }
                return true;
            }
        }
    }

    /// <summary>
    /// 购买打几折
    /// </summary>
    public override float Discount
    {
        get
        {
            if (nestedCurrencyItemData.CurrencyType == CurrencyType.Diamond)
            {
                return base.Discount;
            }
            // The factor is shown in tenths, so 0.8 becomes 8.
            return PlayerCharacter.Instance.PlayerMsg.PaymentState.CoinSaleDiscount * 10;
        }
    }

    public override string PaymentFormat
    {
        get
        {
            if (nestedCurrencyItemData.CurrencyType == CurrencyType.Diamond)
            {
                return base.PaymentFormat;
            }
            else
            {
                //因为金币折扣的原因导致价格改变
                float saleDiscount = PlayerCharacter.Instance.PlayerMsg.PaymentState.CoinSaleDiscount;
                // The discounted price is rounded up. A price of 99 at 0.85 gives 84.15, which
                // becomes 85.
                int currencyValue = Mathf.CeilToInt(saleDiscount * NestedShopItemData.IntPrice);
                // This branch tests the pack's own currency type, while the base class tests the
                // shop item's Currency.
                if (nestedCurrencyItemData.CurrencyType == CurrencyType.CNY)
                {
                    return string.Format("{0}元购买", currencyValue);
                }
                // Uses the same hint-text format as the base class, with the discounted value in
                // place of the listed price.
                return string.Format(paymentFormatText, CostCurrencyName, currencyValue);
            }
        }
    }
}
