/*
 * Describes ladder tournament data in three shapes. Reward sets are keyed by a string RewardID.
 * Each mission has one KPI type, one integer target and a list of promotion Rewards. Each group
 * names a LadderTournamentGroup, refers to a mission through a MissionID string and keeps its rank
 * rewards as a string column. All identifiers here are strings, unlike the integer mission IDs
 * used in the achievement, star and storyline data.
 */
using System.Collections.Generic;
using Gravity.IxvoVia;
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class LadderRewardData
    {
        [DisplayName("奖励ID")]
        public string RewardID;
        [DisplayName("奖励列表")]
        public List<Reward> Rewards;
    }

    public class LadderMissionData
    {
        [DisplayName("任务ID")]
        public string MissionID;
        [DisplayName("任务描述")]
        public string Description;
        [DisplayName("KPI类型Icon")]
        public string TypeIconName;
        [DisplayName("KPI类型")]
        public KPIType Type;
        /// <summary>
        /// Stored separately from Description, so the KPI type text and the mission text can
        /// differ.
        /// </summary>
        [DisplayName("KPI类型描述")]
        public string TypeFormatDescription;
        [DisplayName("目标数值")]
        public int TargetValue;
        [DisplayName("晋级奖励")]
        public List<Reward> Rewards;
    }

    public class LadderGroupData
    {
        [DisplayName("天梯组")]
        public LadderTournamentGroup Group;
        [DisplayName("名字")]
        public string Name;
        [DisplayName("Icon")]
        public string IconName;

        [DisplayName("任务ID")]
        public string MissionID;
        /// <summary>
        /// This column holds strings, not Reward objects, unlike the Rewards lists in the two
        /// classes above.
        /// </summary>
        [DisplayName("排名奖励")]
        public ObjectDataColumn<string> RankRewardColumn;
    }
}
