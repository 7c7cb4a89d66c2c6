/*
 * Holds a pet's star-up table: the star cap, the currency type and amount for each step, and the
 * fragment ID with per-step fragment counts.
 */
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class PetItemStarUpgradeData
    {
        [DisplayName("最大星级")]
        public int MaxStarLevel;
        [DisplayName("升星消耗货币类型")]
        public DataColumn<CurrencyType> CurrencyColumn;
        [DisplayName("升星消耗货币数量")]
        public ListDataColumn<int> CostColumn;
        [DisplayName("碎片ID")]
        public string FragmentID;
        [DisplayName("碎片数量")]
        public ListDataColumn<int> FragmentCostColumn;
        #region IItemData
        public string ItemID { get; set; }
        #endregion
    }
}
