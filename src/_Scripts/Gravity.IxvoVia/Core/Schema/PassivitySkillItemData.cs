/*
 * Describes a passive skill: its modifier type, activation text and growth format text, the value
 * on activation, and a float growth column.
 */
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class PassivitySkillItemData
    {
        [DisplayName("类型")]
        public ModifyDataType SuitSkillType;
        [DisplayName("激活描述")]
        public string ActivateDescription;
        [DisplayName("成长格式化描述")]
        public string GrowthFormatDescription;
        [DisplayName("激活初始值")]
        public float OriginalValue;
        [DisplayName("技能成长值")]
        public FloatDataColumn GrowthValueColumn;

        #region IItemData
        public string ItemID { get; set; }
        #endregion
    }
}
