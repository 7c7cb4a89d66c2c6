/*
 * Abstract base for bindable shop entries. It holds the shop item's purchase ID and ShopItemData,
 * and loads the "Payment_Format" hint text when each instance is built. Price and discount
 * properties are virtual so subclasses can apply their own sale factors. By default nothing is
 * discounted and the price text uses the listed Price. BuyCommand is assigned from outside through
 * its notifying setter.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;
/// <summary>
/// 商店Item数据bind模型
/// </summary>
public abstract class GameShopItemModel : BindableObject
{
    /// <summary>
    /// 支付形式
    /// </summary>
    protected string paymentFormatText;
    #region 数据
    /// <summary>
    /// 持有的商店真实数据信息
    /// </summary>
    private ShopItemData nestedShopItemData;

    /// <summary>
    /// 物品购买ID
    /// </summary>
    private int shopItemID;

    /// <summary>
    /// 购买命令
    /// </summary>
    private ICommand buyCommand;
    #endregion
    #region 构造函数

    /// <summary>
    /// 构造商店物品
    /// </summary>
    /// <param name="shopItemID">物品购买ID</param>
    /// <param name="shopItemData">商店数据</param>
    public GameShopItemModel(int shopItemID, ShopItemData shopItemData)
    {
        this.shopItemID = shopItemID;
        nestedShopItemData = shopItemData;
        // Subclasses reuse this text in their own PaymentFormat overrides.
        paymentFormatText = GameDataSet.GetHintText("Payment_Format");
     }
    #endregion

    #region 属性
    /// <summary>
    /// 持有商店真实数据信息
    /// </summary>
    public ShopItemData NestedShopItemData
    {
        get { return nestedShopItemData; }
    }

    /// <summary>
    /// 物品商店类型
    /// </summary>
    public ShopType ItemShopType
    {
        get
        {
            return nestedShopItemData.Type;
        }
    }

    /// <summary>
    /// 物品购买ID
    /// </summary>
    public int ShopItemID
    {
        get { return shopItemID; }
    }

    /// <summary>
    /// 货币类型
    /// </summary>
    public string CostCurrencyName
    {
        // The shop item's currency type is turned into its icon name.
        get { return PlayerCharacter.ConvertMoneyTypeToIconName(nestedShopItemData.Currency);}
    }

    /// <summary>
    /// 货币数量
    /// </summary>
    public virtual string CostCurrencyCount
    {
        get { return nestedShopItemData.IntPrice.ToString(); }
    }

    /// <summary>
    /// 是否打折
    /// </summary>
    public virtual bool IsDiscount
    { 
        get{ return false; }
    }

    /// <summary>
    /// 购买打几折
    /// </summary>
    public virtual float Discount
    {
        // Full price by default. Overrides return the sale factor times 10, so 1 here is not on
        // the same scale as their values.
        get { return 1f; }
    }

    /// <summary>
    /// 支付信息
    /// </summary>
    public virtual string PaymentFormat
    {
        get {
            // CNY prices get a fixed purchase text. Other currencies pass the currency icon name
            // and the price as the first two format arguments.
            if (nestedShopItemData.Currency == CurrencyType.CNY)
            {
                return string.Format("{0}元购买", nestedShopItemData.Price);
            }
            return string.Format(paymentFormatText, CostCurrencyName, nestedShopItemData.Price); 
        }
    }

    /// <summary>
    /// 购买商品命令
    /// </summary>
    public ICommand BuyCommand
    {
        get
        {
            return buyCommand;
        }
        set
        {
            SetProperty(ref buyCommand, value, "BuyCommand");
        }
    }
    #endregion

    #region 方法

    /// <summary>
    /// Re-notifies the two price properties, whose text depends on the shop data.
    /// </summary>
    private void OnStoreInitCompleted()
    {
        NotifyPropertyChanged("CostCurrencyCount");
        NotifyPropertyChanged("PaymentFormat");
    }
    #endregion
}
