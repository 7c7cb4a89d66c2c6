/// <summary>
/// The kind of level that is running (LevelManager.levelType).
/// </summary>
public enum LevelType
{
    EndlessLevel = 0,
    MissionLevel = 1,
    BossLevel = 2,
    TaskLevel = 3,
}
