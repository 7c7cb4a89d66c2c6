/*
 * Describes an activity mission: its ID, the KPI it tracks, the target value and the rewards it
 * grants.
 */
using System;
using System.Collections.Generic;
using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia
{
    public class ActivityMissionData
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
