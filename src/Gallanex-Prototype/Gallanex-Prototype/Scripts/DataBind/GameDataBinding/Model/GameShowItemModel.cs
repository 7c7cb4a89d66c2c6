/*
 * Plain bindable shop item whose name, icon, description, price and buy command are all set by
 * callers. Each setter raises a change notification through SetProperty. ShopData holds two lists
 * of these items. Unlike GameShopItemModel, nothing here is read from game data.
 */
using Gravity.DataBinding;
using System.ComponentModel;
/// <summary>
/// 商店Item数据bind模型
/// </summary>
public class ShopItem : BindableObject
{
    /// <summary>
    /// 物品道具名称
    /// </summary>
    private string iconName;

    /// <summary>
    /// 物品名称
    /// </summary>
    private string name;

    /// <summary>
    /// 物品描述
    /// </summary>
    private string description;

    /// <summary>
    /// 货币数量
    /// </summary>
    private float price;

    /// <summary>
    /// 购买命令
    /// </summary>
    private ICommand buyCommand;

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            // The name string passed to SetProperty is what listeners receive, so it must match
            // the property name exactly.
            SetProperty(ref name, value, "Name");
        }
    }

    public string IconName
    {
        get
        {
            return iconName;
        }
        set
        {
            SetProperty(ref iconName, value, "IconName");
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            SetProperty(ref description, value, "Description");
        }
    }

    public float Price
    {
        get
        {
            return price;
        }
        set
        {
            SetProperty(ref price, value, "Price");
        }
    }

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
}
/// <summary>
/// 商店数据管理
/// </summary>
public class ShopData
{
    /// <summary>
    /// 体力商品列表
    /// </summary>
    public System.Collections.Generic.List<ShopItem> shopItemListA;
    
    /// <summary>
    /// 套餐商品列表
    /// </summary>
    public System.Collections.Generic.List<ShopItem> shopItemListB;
}
