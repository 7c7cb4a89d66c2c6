/*
 * Describes an appearance package item: its category, display text, repeat-purchase and VIP flags,
 * and one ability modifier with its added value. It also holds a reward list, the index where
 * reward display starts and the indexes flagged as extra gifts. Exchange pairs an item type and ID
 * with a price in Prices.
 */
using System.Collections.Generic;

using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia
{
    //外观道具
    public class PackageItemData : IItemData
    {   //物品分类
        [DisplayName("分类")]
        public PackageCategoryFlag ItemCategory;
        [DisplayName("图标名")]
        public string IconName;
        [DisplayName("物品名")]
        public string Name;
        [DisplayName("描述")]
        public string Description;
        [DisplayName("是否可重复购买")]
        public bool IsRepeatBuy;
        [DisplayName("是否拥有VIP特权")]
        public bool EnableVIPConfig;
        [DisplayName("额外能力类型")]
        public ModifyDataType AbilityType;
        [DisplayName("能力提升值")]
        public float Addtion;
        [DisplayName("奖励显示起始索引")]
        public int DataStartIndex;
        [DisplayName("额外赠送索引数组")]
        public List<int> GiveFlagIndexs;

        /// <summary>
        /// Data has no DisplayName label, unlike the fields above.
        /// </summary>
        public List<Reward> Data;

        #region IItemData
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
        #endregion
    }


    public class Exchange
    {
        public ItemType ItemType;
        public string ItemID;
        public int Prices;
    }
}
