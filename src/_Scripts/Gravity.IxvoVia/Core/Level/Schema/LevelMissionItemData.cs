/*
 * Describes one chapter star milestone: the star count to reach in a chapter, the claim flag it
 * maps to and the rewards it grants.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia
{
    public class LevelChapterStarItemData
    {
        [DisplayName("ID")]
        public int MissionID;
        [DisplayName("章节ID")]
        public int ChapterID;
        [DisplayName("目标星星数量")]
        public int TargetStarNumber;
        [DisplayName("要求星星数量等级")]
        public ClaimLevelChapterRewardFlag ClaimLevel;
        [DisplayName("奖励")]
        public List<Reward> Rewards;
    }
}
