/*
 * Holds a pet's level table: the level cap, experience, score and coin multipliers, and fighting
 * capacity at max level together with its growth column.
 */
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class PetItemUpgradeData
    {

        [DisplayName("宠物ID")]
        public uint PetID;
        [DisplayName("最大等级")]
        public int MaxLevel;
        /// <summary>
        /// MaxExp is labelled as accumulated experience, while ExpColumn holds the experience
        /// needed for each level.
        /// </summary>
        [DisplayName("累计经验值")]
        public int MaxExp;
        [DisplayName("升级所需经验值")]
        public ListDataColumn<int> ExpColumn;
        [DisplayName("分数加成")]
        public ListDataColumn<float> ScoreScaleColumn;
        [DisplayName("金币加成")]
        public ListDataColumn<float> CoinScaleColumn;
        [DisplayName("最大战力值")]
        public int MaxFightingCapacity;
        [DisplayName("战斗力成长值")]
        public ListDataColumn<int> FightingCapacity;
        #region IItemData
        public string ItemID { get; set; }
        #endregion
    }
}
