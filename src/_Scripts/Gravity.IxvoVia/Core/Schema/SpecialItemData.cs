/*
 * Describes a special item: a category from the nested enum, an icon, display text, and an
 * ExtraValue that carries one int and one float.
 */
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
	public class SpecialItemData : IItemData
	{
		/// <summary>
		/// The category values are explicit, from 0 to 4, so stored numbers keep mapping to the
		/// same names.
		/// </summary>
		public enum Category
        {
            TimeGachabox = 0,
            DoubleDailyReward = 1,
            GoldOnSaleDiscount = 2,
            HeartOnSaleDiscount = 3,
            Other = 4,
        }
        public Category ItemCategory;
        public string IconName;

        #region Display
        [DisplayName("名字")]
        public string Name;
        [DisplayName("背包描述")]
        public string BagDescription;
        [DisplayName("描述")]
        public string Description;
        #endregion
        [DisplayName("附加信息")]
        public ExtraValue ExtraInfo;

        #region IItemData
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
        #endregion
    }
    public class ExtraValue
    {
        public int IntValue;
        public float FloatValue;
    }
}
