/*
 * Holds one storyline mission: a KPI type with an initial and a target value, a description, a
 * panel prefab and page to open, the experience it gives and its rewards. PanelName and PageName
 * have no DisplayName label, unlike the other fields.
 */
using Gravity.ExcelSerializer;
using System.Collections.Generic;
using Gravity.IxvoVia;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// 剧情任务数据
    /// </summary>
    public class StorylineMissionData
    {
        [DisplayName("任务ID")]
        public int MissionID;
        [DisplayName("KPI类型")]
        public KPIType Type;
        [DisplayName("目标数值")]
        public int TargetValue;
        [DisplayName("任务初始值")]
        public int InitialValue;
        [DisplayName("描述")]
        public string Description;

        /// <summary>
        /// 打开面板Prefab资源名
        /// </summary>
        public string PanelName;
        /// <summary>
        /// 打开面板页面
        /// </summary>
        public OpenPageType PageName;
        /// <summary>
        /// Experience is kept as its own integer, separate from the Rewards list.
        /// </summary>
        [DisplayName("获得经验值")]
        public int ExperienceValue;
        [DisplayName("奖励列表")]
        public List<Reward> Rewards;
    }
}
