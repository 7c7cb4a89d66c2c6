/*
 * Lets a boss enemy be set up from a BossEnemyConfig.
 */
using UnityEngine;

public interface IBossEnemy
{
    void SetupBossEnemy(BossEnemyConfig config);
}
