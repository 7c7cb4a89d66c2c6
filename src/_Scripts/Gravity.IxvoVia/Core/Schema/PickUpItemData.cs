/*
 * Describes a pickup item: its icon, display text, an ability type held as a string, and the
 * IItemData type and ID.
 */
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class PickUpItemData : IItemData
    {
        #region Display
        [DisplayName("图标名")]
        public string IconName;
        [DisplayName("物品名")]
        public string Name;
        [DisplayName("描述")]
        public string Description;
        [DisplayName("背包描述")]
        public string BagDescription;
        #endregion
        /// <summary>
        /// AbilityType is a plain string here, not a ModifyDataType as in some other tables.
        /// </summary>
        [DisplayName("道具能力类型")]
        public string AbilityType;

        #region IItemData
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
        #endregion
    }
}
