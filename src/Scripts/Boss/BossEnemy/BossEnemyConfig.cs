/*
 * Boss attack pattern kinds, numbered implicitly from 0 in declaration order.
 */
using UnityEngine;

public enum BossAttackPattern
{
	ForwardShoot,
	BackShoot,
	BigShoot,
	BigFireBallAttack,
	SpikeAttack,
	WaterCannon,
	BigCycloneAttack,
	SmallFireBall,
	SmallCycloneAttack,
}
