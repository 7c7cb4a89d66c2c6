/*
 * Two attack states: CanAttack is 0 and AttackCooling is 1.
 */
using Gravity.DataBinding;
using Gravity.DataBinding.GenericAdapter;
using UnityEngine;

public enum EnemyAttackState
{
    CanAttack,
    AttackCooling,
}
