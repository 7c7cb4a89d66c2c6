/*
 * Effect kinds, including player state effects, score and coin modifiers, shields, HP changes and
 * a Random entry, with implicit values from 0 in order.
 */
using UnityEngine;
using Gravity.DataBinding.GenericAdapter;
using Gravity.ExcelSerializer;
[IgnoreEnumValidation]
public enum EffectType
{
    /// <summary>
    /// Adding a member anywhere but the end renumbers every member after it.
    /// </summary>
    MagnetEffect,
    DangerConvertEffect,
    CoinUpgradeEffect,
    PlayerStateEffect,
    ScoreScaleModifyEffect,
    BoostPlayerStateEffect,

    PerfectPlayerStateEffect,
    InvinciblePlayerStateEffect,
    ShieldEffect,
    HPModifyEffect,
    CoinScaleModifyEffect,
    DecreaseMinionDifficultyEffect,
    FuryAttackEffect,
    GaintPlayerStateEffect,
    DrivingPlayerStateEffect,
    FlyingPlayerStateEffect,
    SpringPlayerStateEffect,
    AttackPointModifyEffect,
    Random,
    DeadBoostPlayerStateEffect,
    DoubleScoreEffect,
    DoubleCoinEffect,

}
