/*
 * Holds display data for an active skill: its SkillType, an extra value, and name, format text,
 * icon and base description strings.
 */
using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia
{
    public class ActiveSkillInfoItemData
    {
        public SkillType SkillType;
        [DisplayName("辅助属性值")]
        public float ExtraValue;
        [DisplayName("技能名字")]
        public string SkillDescName;
        [DisplayName("技能格式化描述")]
        public string SkillDescInfo;
        [DisplayName("技能IconName")]
        public string SkillIconName;
        [DisplayName("基础描述")]
        public string BasicDesc;
    }
}
