/// <summary>
/// The player state an effect puts the player in (PlayerStateEffect.effectType).
/// </summary>
public enum StateEffectType
{
    None = 0,
    Invincible = 1,
    Boost = 2,
    DeadBoost = 3,
    Perfect = 4,
    Gaint = 5,
    Driving = 6,
    Flying = 7,
    Spring = 8,
}
