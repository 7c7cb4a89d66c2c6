/*
 * Holds inspector-set boss data: attack patterns, each with a wait time, a wave count range, a
 * bullet prefab and summon prefabs, plus escape settings and a rest-time range.
 */
using UnityEngine;
using System;

public class BossEnemyConfig : MonoBehaviour
{
    public AttackConfig[] attackPatterns;

    [Serializable]
    public class AttackConfig
    {
        public BossAttackPattern attackPattern;
        public float bossWaveWaitTime = 1f;
        public int attackWaveMin;
        public int attackWaveMax;
        public GameObject bulletPrefab;
        public GameObject[] summonPrefab;
    }

    public int escapeCount;
    public int escapeDuration;

    // 战斗休息时间范围
    public Vector2 relaxTimeRange;
}
