/*
 * Describes a daily reward: its type, day, title and description, whether VIP players get double
 * rewards, the VIP level needed and the reward list.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia {
    public class DailyRewardData
    {
        [DisplayName("类型")]
        public DailyRewardType type;
        public int Day;

        public string Title;
        [DisplayName("描述")]
        public string Description;
        [DisplayName("VIP双倍奖励")]
        public bool DoubleRewards;
        [DisplayName("VIP等级要求")]
        public int MinVipLevel;
        [DisplayName("奖励列表")]
        public List<Reward> Rewards;
    }
}
