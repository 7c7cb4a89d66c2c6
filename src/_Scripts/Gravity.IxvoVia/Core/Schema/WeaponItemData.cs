/*
 * Describes a weapon item: an amount, icon, name and description, plus the IItemData type and ID.
 */
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class WeaponItemData : IItemData
    {
        [DisplayName("数量")]
        public int Amount;
        #region Display
        [DisplayName("图标名")]
        public string IconName;
        [DisplayName("物品名")]
        public string Name;
        [DisplayName("描述")]
        public string Description;
        #endregion
        #region IItemData
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
        #endregion
    }
}
