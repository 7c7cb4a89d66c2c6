/// <summary>
/// The red-point nodes that RedPointManager observes.
/// </summary>
public enum ObserverType
{
    /// <summary>
    /// Values count up by one from None = 0 in declaration order, so inserting or reordering
    /// members changes the number of every member after it.
    /// </summary>
    None = 0,
    DailyMissionTab,
    AchievementMissionTab,
    MissionIcon,
    VIPIcon,
    DailyRewardIcon,
    PetLotteryIcon,
    PetIcon,
    ImprintIcon,
    ImprintTab,
    StoryLevelTreasureA,
    StoryLevelTreasureB,
    StoryLevelTreasureC,
    StoryLevelTabA,
    StoryLevelTabB,
    StoryLevelTabC,
    StoryLevelIcon,
    TimeGachaboxIcon,
    EndlessIcon,
    EndlessRankIcon,
    EvolutionIcon,
    RuneIcon,
    RoleIcon,
    MechaIcon,
    MailIcon,
}
