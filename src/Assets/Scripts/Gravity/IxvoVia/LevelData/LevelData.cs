/*
 * Describes one level's data. That covers its chapter and scene, heart cost and challenge count, a
 * suggested attack value, a dog-food drop chance with an amount range, a KPI task with three star
 * thresholds, and first-clear, fixed and random reward lists. The nested Range class supplies the
 * min/max pairs for the drop amount and ThresholdRange. Each RandomReward carries its own amount
 * bounds and a Threshold value.
 */
using System;
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class LevelData
    {
        [DisplayName("关卡ID")]
        public int LevelID = 0;
        [DisplayName("章节ID")]
        public int ChapterID = 0;
        [DisplayName("资源名")]
        public string SceneName = null;

        [DisplayName("体力消耗")]
        public int HeartCount = 0;
        [DisplayName("挑战次数")]
        public int ChallengeCount = 0;
        /// <summary>
        /// This field has no DisplayName label, unlike its neighbours, and its lower-case name is
        /// kept as declared.
        /// </summary>
        public int heartCountFailedReturn = 0;

        [DisplayName("关卡分类")]
        public LevelCategory levelCategory;

        [DisplayName("战力提示")]
        public int adviceAttack = 0;

        [DisplayName("战力因素")]
        public float attackFactor;

        [DisplayName("狗粮掉落概率")]
        public float dogFoodProbability = 0;

        [DisplayName("狗粮掉落数量")]
        public Range dogFoodRange;

        /// <summary>
        /// 关卡KPI数据
        /// </summary>
        [DisplayName("KPI任务类型")]
        public KPIType TaskType;
        [DisplayName("KPI任务Icon")]
        public string TaskTypeIconName = null;
        [DisplayName("KPI任务描述")]
        public string TaskTypeDescription = null;
        /// <summary>
        /// TargetValueA, TargetValueB and TargetValueC are the one-, two- and three-star targets
        /// for the same TaskType, in that order.
        /// </summary>
        [DisplayName("一星目标数值")]
        public int TargetValueA = 0;
        [DisplayName("二星目标数值")]
        public int TargetValueB = 0;
        [DisplayName("三星目标数值")]
        public int TargetValueC = 0;

        [DisplayName("首次通关奖励")]
        public List<Reward> FirstClearRewards;

        [DisplayName("固定奖励列表")]
        public List<Reward> FixedRewards;

        /// <summary>
        /// Each entry has its own MinAmount and MaxAmount and a Threshold. How Threshold relates to
        /// ThresholdRange is not set in this class.
        /// </summary>
        [DisplayName("随机奖励列表")]
        public List<RandomReward> RandomRewards;
        /// <summary>
        /// This field reuses the nested Range type and has no DisplayName label.
        /// </summary>
        public Range ThresholdRange;

        /// <summary>
        /// Each random reward points at an item through ItemReferenceData and sets integer amount
        /// bounds for it.
        /// </summary>
        public class RandomReward
        {
            public ItemReferenceData ItemRef;
            public int MinAmount;
            public int MaxAmount;
            public int Threshold;
        }

        /// <summary>
        /// A plain min/max pair of ints, used by both dogFoodRange and ThresholdRange. Nothing here
        /// checks that MinValue is at most MaxValue.
        /// </summary>
        public class Range
        {
            public int MinValue;
            public int MaxValue;
        }
    }
}
