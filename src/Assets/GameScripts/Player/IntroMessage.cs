/// <summary>
/// The signals of the level's intro sequences (PlayerController.OnSignal).
/// </summary>
public enum IntroMessage
{
    GameStartIntroStart = 0,
    GameStartIntroEnd = 1,
    BossIntroStart = 2,
    BossIntroEnd = 3,
    PlayerFury = 4,
}
