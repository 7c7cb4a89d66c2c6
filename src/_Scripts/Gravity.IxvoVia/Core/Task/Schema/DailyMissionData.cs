/*
 * Describes a daily mission: its ID, type, description, tracked KPI and target, activity points
 * and rewards. It also has a GotoWayItemID, which, unlike the other fields, has no DisplayName
 * label.
 */
using System;
using System.Collections.Generic;

using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia {
    public class DailyMissionData
    {
        [DisplayName("任务ID")]
        public int MissionID;
        [DisplayName("每日任务类型")]
        public DailyMissionType MissionType;
        [DisplayName("任务描述")]
        public string Description;
        [DisplayName("KPI类型")]
        public KPIType Type;
        [DisplayName("目标数值")]
        public int TargetValue;
        [DisplayName("活跃度积分")]
        public int ActivityScore;
        [DisplayName("奖励列表")]
        public List<Reward> Rewards;
        public string GotoWayItemID;
    }
}
