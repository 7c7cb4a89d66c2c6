/*
 * Describes a tutorial mission: its ID, the KPI it tracks, the target value and the value it
 * starts from.
 */
using System;
using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia
{
    public class TutorialMissionData
    {
        [DisplayName("任务ID")]
        public int MissionID;
        [DisplayName("KPI类型")]
        public KPIType Type;
        [DisplayName("目标数值")]
        public int TargetValue;

        [DisplayName("任务初始值")]
        public int InitialValue;

    }
}
