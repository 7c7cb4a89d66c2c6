/*
 * Holds one star mission: an integer MissionID, a KPI type, a single integer target and the list
 * of Rewards it grants.
 */
using Gravity.ExcelSerializer;
using System.Collections.Generic;
using Gravity.IxvoVia;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// 星级任务数据
    /// </summary>
    public class StarMissionData
    {
        [DisplayName("任务ID")]
        public int MissionID;
        [DisplayName("KPI类型")]
        public KPIType Type;
        [DisplayName("目标数值")]
        public int TargetValue;
        [DisplayName("奖励列表")]
        public List<Reward> Rewards;
    }
}
