using UnityEngine;

/// <summary>
/// MaxCount is last, so its value, 5, counts every stage before it, None included.
/// </summary>
public enum GuideStageType
{
    None,
    /// <summary>
    /// 第一次挑战第一关
    /// </summary>
    ChallengeLevel1,
    /// <summary>
    /// 查看人物面板
    /// </summary>
    CharacterPanel,
    /// <summary>
    /// 机甲面板
    /// </summary>
    MechaPanel,
    /// <summary>
    /// 挑战第二关
    /// </summary>
    ChallengeLevel2,
    MaxCount
}
