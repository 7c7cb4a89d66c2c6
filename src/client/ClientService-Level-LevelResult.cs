/*
 * Outcome codes for level requests, carried by the IClientService replies for story, endless,
 * crush, reset and chapter unlock. Success is 0, and each other member names a refusal reason.
 */
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    [IgnoreEnumValidation]
    public enum LevelResult
    {
        Success,
        InvalidLevelID,
        InvalidCount,
        LockedLevelChapter,
        LockedLevel,
        NotEnoughChallengeCount,
        NotEnoughHeart,
        NotEnoughStarNumber,
        NotEnoughLevelTicket,
        NotStarted,
        ChallengeCountReachMax,
        ResetChallengeCountReachUpperLimit,
        ALreadyUnlockChapter,
        InvalidChapterID,
        NotEnoughGold,
        NotEnoughRuble,
        NotUsePayForUnlock, // 未使用钻石解锁
    }
}
