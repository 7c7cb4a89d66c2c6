/*
 * Describes one chapter row: its ID and name, the chapter and the star count needed to unlock it,
 * the level IDs it contains, and the payment to unlock it.
 */
using System.Collections.Generic;

using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class LevelChapterData
    {
        [DisplayName("章节ID")]
        public int ChapterID;
        [DisplayName("章节名称")]
        public string ChapterName;
        [DisplayName("解锁需要的章节")]
        public int ConditionChapterID;
        [DisplayName("解锁需要的星级数")]
        public int UnlockStarNumber;
        [DisplayName("章节包含关卡IDs")]
        public List<int> levelIDs;
        [DisplayName("解锁章节花费")]
        public Payment UnlockPayment;
    }
}
