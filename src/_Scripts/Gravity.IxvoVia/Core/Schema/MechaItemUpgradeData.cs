/*
 * Holds a mecha's level-up table: the level cap, and for attack, fighting capacity and defense
 * both the value at max level and a growth column. Per-level payments and skill cooldowns come
 * with it.
 */
using UnityEngine;
using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia
{
	//升级数据
    public class MechaItemUpgradeData
    {
        //最大级
        [DisplayName("最大等级")]
        public int MaxLevel;
        //在max级的攻击
        [DisplayName("最大攻击力")]
        public int MaxAttack;
        //攻击力成长
        [DisplayName("攻击力成长值")]
        public ListDataColumn<float> Attack;
        //在max级的战力
        [DisplayName("最大战力值")]
        public int MaxFightingCapacity;
        //战力成长
        [DisplayName("战斗力成长值")]
        public ListDataColumn<int> FightingCapacity;
        //在max级的防御
        [DisplayName("最大防御值")]
        public int MaxDefense;
        //防御力成长
        [DisplayName("防御力成长值")]
        public ListDataColumn<float> Defense;
        //花费
        [DisplayName("升级消耗类型")]
        public ObjectListDataColumn<Payment> CurrencyColumn;
        //技能cd
        [DisplayName("技能CD")]
        public ListDataColumn<int> SkillCD;

        #region IItemData
        /// <summary>
        /// ItemID has no DisplayName label, unlike the table fields above.
        /// </summary>
        public string ItemID { get; set; }
		#endregion

    }
}
