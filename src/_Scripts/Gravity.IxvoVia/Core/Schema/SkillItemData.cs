/*
 * Holds an active skill's tuning: its type, initial UI points, max skill value, unlock level and
 * star-up growth column. It also has an extra attribute with its own max value and growth column.
 */
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class ActiveSkillItemData
    {
        [DisplayName("主动技能类型")]
        public SkillType ActiveSkillType;
        [DisplayName("初始点")]
        public int InitUIPointCount;
        [DisplayName("主动技能值(MAX)")]
        public float SkillMaxValue;
        [DisplayName("主动技能解锁等级")]
        public int ActiveSkillUnlockLevel;
        [DisplayName("升级技能成长值")]
        public ListDataColumn<float> StarUpValueColumn;
        [DisplayName("附加属性(MAX)")]
        public float ExtraMaxValue;
        [DisplayName("技能附加属性成长")]
        public ListDataColumn<float> ExtraValueColumn;
        #region IItemData
        public string ItemID { get; set; }
        #endregion

    }
}
