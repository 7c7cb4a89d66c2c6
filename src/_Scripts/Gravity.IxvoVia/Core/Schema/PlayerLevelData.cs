/*
 * Describes one player level: the level number, the experience needed to level up, score and coin
 * multipliers, a description and the rewards granted.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class PlayerLevelData
    {
        [DisplayName("等级")]
        public int Level;
        [DisplayName("升级所需经验值")]
        public int Experience;
        [DisplayName("分数加成")]
        public float ScoreScale;
        [DisplayName("金币加成")]
        public float CoinScale;
        [DisplayName("描述")]
        public string Description;
        [DisplayName("奖励列表")]
        public List<Reward> Rewards;
    }
}
