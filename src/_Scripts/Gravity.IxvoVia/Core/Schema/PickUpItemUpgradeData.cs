/*
 * Holds a pickup item's upgrade table: the level cap, per-level boost values, and the fragment ID
 * with per-level costs.
 */
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class PickUpItemUpgradeData
    {
        [DisplayName("最大等级")]
        public int MaxLevel;
        [DisplayName("道具提升值")]
        public ListDataColumn<float> ValueColumn;
        [DisplayName("碎片ID")]
        public string FragmentID;
        [DisplayName("升级成本")]
        public ListDataColumn<int> CostColumn;
        #region IItemData
        public string ItemID { get; set; }
        #endregion
    }
}
