/*
 * Per-character upgrade table row: level cap and maximum stats, plus per-level columns of HP,
 * attack, fighting capacity and next-level cost.
 */
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    //角色升级表: 每一级的数值(行 = 等级)
    public class CharacterItemUpgradeData
    {
        public string ItemID;
        public uint ActorID;
        public int MaxLevel;
        public int MaxHP;
        public int MaxAttack;
        public int MaxFightingCapacity;
        public ListDataColumn<int> HP;
        public ListDataColumn<int> Attack;
        public ListDataColumn<int> FightingCapacity;
        //升到下一级的花费
        public ObjectListDataColumn<Payment> Payments;
    }
}
