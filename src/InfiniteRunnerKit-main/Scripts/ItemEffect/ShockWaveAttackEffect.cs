using UnityEngine;

/// <summary>
/// 冲击波攻击效果
/// </summary>
public class ShockWaveAttackEffect : BaseEffect
{
}
