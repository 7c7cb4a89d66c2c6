/*
 * Describes a pet: its numeric PetID, display text and assets, grade, faction data, and a fragment
 * purchase exchange. It also gives the fragment ID and amount the pet converts to, its skill ID,
 * and the IItemData type and ID.
 */
using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia
{
    public class PetItemData : IItemData
    {
        [DisplayName("宠物ID")]
        public uint PetID;

        #region Display
        [DisplayName("图标名")]
        public string IconName;
        [DisplayName("资源名")]
        public string AssetName;
        [DisplayName("名字")]
        public string Name;
        [DisplayName("描述")]
        public string Description;
        [DisplayName("背包描述")]
        public string BagDescription;
        #endregion

        [DisplayName("阶级")]
        public MechaSlot Grade;
        /// <summary>
        /// FactionItem holds a nested FactionItemData and has no DisplayName label.
        /// </summary>
        public FactionItemData FactionItem;
        [DisplayName("碎片购买")]
        public Exchange FragmentPayment;
        [DisplayName("换算碎片ID")]
        public string ConvertFragmentID;
        [DisplayName("碎片数量")]
        public int ConvertFragmentAmount;
        [DisplayName("宠物技能ID")]
        public string SkillID;
        #region IItemData
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
        #endregion
    }
}
