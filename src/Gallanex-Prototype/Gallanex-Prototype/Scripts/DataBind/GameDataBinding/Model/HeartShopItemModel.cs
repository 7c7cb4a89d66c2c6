/*
 * Shop entry for a heart pack. The constructor looks up HeartItemData by ID; its amount, plus the
 * amount of a second heart item named in Extra, gives the totals. Unlike the currency pack, every
 * price property applies the player's HeartSaleDiscount whatever the shop currency is.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

/// <summary>
/// 体力类型
/// </summary>
public class HeartShopItemModel : GameShopItemModel
{
    /// <summary>
    /// 物品数据模型
    /// </summary>
    private HeartItemData nestedHeartItemData;


    /// <summary>
    /// 构造物品数据
    /// </summary>
    /// <param name="shopItemID">商店固定ID</param>
    /// <param name="shopItemData">商店数据管理的对应模型</param>
    /// <param name="heartItemID">体力道具ID</param>
    public HeartShopItemModel(int shopItemID, ShopItemData shopItemData,string heartItemID)
        : base(shopItemID, shopItemData)
    {
        // The heart data is looked up once, at construction. All amount, icon and text properties
        // read this result.
        nestedHeartItemData = GameDataSet.Instance.GetHeartItemData(heartItemID);
    }


    /// <summary>
    /// 持有商店真实数据信息
    /// </summary>
    public HeartItemData NestedHeartItemData
    {
        get { return nestedHeartItemData; }
    }

    /// <summary>
    /// 购买数量
    /// </summary>
    public int SellAmount
    {
        get { return nestedHeartItemData.Amount; }
    }

    /// <summary>
    /// 图标名称
    /// </summary>
    public string IconName
    {
        get { return nestedHeartItemData.IconName; }
    }

    public string Name
    {
        get { return nestedHeartItemData.Name; }
    }

    public string Description
    {
        get { return nestedHeartItemData.Description; }
    }

    public bool IsExtra
    {
        // Either null or empty Extra means there is no bonus item.
        get { return !string.IsNullOrEmpty(nestedHeartItemData.Extra); }
    }

    /// <summary>
    /// 赠送数量
    /// </summary>
    public int ExtraAmount
    {
        get
        {
            if(IsExtra)
            {
                // The bonus is the Amount of the heart item named in Extra. The lookup's result is
                // used directly.
                HeartItemData itemData = GameDataSet.Instance.GetHeartItemData(nestedHeartItemData.Extra);
                return itemData.Amount;
            }
            return 0;
        }
    }

    /// <summary>
    /// 购买加赠送数量
    /// </summary>
    public int AllAmount
    {
        get
        {
            return SellAmount +ExtraAmount;
        }
    }

    /// <summary>
    /// 是否打折
    /// </summary>
    public override bool IsDiscount
    {
        get
        {
            float discount = PlayerCharacter.Instance.PlayerMsg.PaymentState.HeartSaleDiscount;
            // A factor of approximately 1 is treated as no discount.
            if (Mathf.Approximately(discount, 1f))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// 购买打几折
    /// </summary>
    public override float Discount
    {
        get
        {
            // The factor is shown in tenths, so 0.5 becomes 5.
            return PlayerCharacter.Instance.PlayerMsg.PaymentState.HeartSaleDiscount * 10;
        }
    }

    public override string PaymentFormat
    {
        get
        {
            float saleDiscount = PlayerCharacter.Instance.PlayerMsg.PaymentState.HeartSaleDiscount;
            // The discounted price is rounded up. A price of 30 at a factor of 0.5 gives 15, and
            // 29 at 0.5 gives 14.5, which becomes 15.
            int currencyValue = Mathf.CeilToInt(saleDiscount * NestedShopItemData.IntPrice);
            if (NestedShopItemData.Currency == CurrencyType.CNY)
            {
                return string.Format("{0}元购买", currencyValue);
            }
            return string.Format(paymentFormatText, CostCurrencyName, currencyValue);
        }
    }
}
