/*
 * Holds the data for one achievement mission: its KPI type, a starting value, a column of long
 * target values and reward IDs stored as strings. AchievementRewardData pairs an item ID string
 * with a Reward.
 */
using System.Collections.Generic;
using Gravity.IxvoVia;
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class AchievementMissionData
    {
        [DisplayName("任务ID")]
        public int MissionID = 0;
        [DisplayName("任务名字")]
        public string AchievmentName = null;
        [DisplayName("任务描述")]
        public string Description = null;
        /// <summary>
        /// Unlike the fields around it, this field carries no DisplayName label.
        /// </summary>
        public int MaxLevel;
        [DisplayName("KPI类型")]
        public KPIType Type;
        [DisplayName("任务初始值")]
        public int InitialValue = 0;
        /// <summary>
        /// The targets are stored as long, while the mission types in the other files use int
        /// targets.
        /// </summary>
        [DisplayName("目标数值")]
        public ListDataColumn<long> TargetValues;
        [DisplayName("奖励列表")]
        public List<string> RewardIDList = null;
        public string GotoWayItemID;
    }

    public class AchievementRewardData
    {
        public string ItemID;
        public Reward RewardData;
    }
}
