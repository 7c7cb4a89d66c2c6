/*
 * Describes a pet skill's display and tuning: name, format text and icon. Cooldown or
 * revive-health growth and the skill value each come as a max value plus a per-level column. It
 * also lists the names of produced items, flags for dragon runes and revive, two attribute titles
 * and two format strings.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class PetSkillData
    {

        //技能id
        public string SkillID;
        //技能名字
        [DisplayName("技能名字")]
        public string SkillDescName;
        //技能format描述
        [DisplayName("技能格式化描述")]
        public string SkillDescInfo;
        //技能icon
        [DisplayName("技能IconName")]
        public string SkillIconName;
        //cd or 复活血量时间增长(max)
        [DisplayName("冷却时间成长/复活血量(Max)")]
        public float MaxCoolDown;
        //cd or 复活血量时间增长
        [DisplayName("冷却时间成长/复活血量")]
        public ListDataColumn<float> CoolDownColumn;
        //技能有效时间(max)
        [DisplayName("技能数值(Max)")]
        public float MaxPara;
        //技能有效时间
        [DisplayName("技能数值")]
        public ListDataColumn<float> SkillParaColumn;
        //用于显示产生道具的名称，用;分割
        [DisplayName("产生道具名称")]
        public List<string> EffectNames;
        //是否使用龙印
        [DisplayName("是否使用龙印效果")]
        public bool IsApplyDragonRunes;
        //复活
        [DisplayName("是否为复活技能")]
        public bool IsReviveSkill;

        [DisplayName("属性TitleA")]
        public string TitleA;

        [DisplayName("属性TitleB")]
        public string TitleB;

        /// <summary>
        /// SkillCoolDownFormat and SkillParaFormat are the format strings for the cooldown value
        /// and the skill value.
        /// </summary>
        [DisplayName("冷却时间格式化")]
        public string SkillCoolDownFormat;

        [DisplayName("技能数值格式化")]
        public string SkillParaFormat;
    }
}
