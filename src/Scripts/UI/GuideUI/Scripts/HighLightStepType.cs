using UnityEngine;

/// <summary>
/// None is 0, so a default value highlights no step.
/// </summary>
public enum HighLightStepType
{
    None,
    /// <summary>
    /// 查看角色信息
    /// </summary>
    CharacterInfo,
    /// <summary>
    /// 查看关卡奖励
    /// </summary>
    StoryLevelReward,

}
