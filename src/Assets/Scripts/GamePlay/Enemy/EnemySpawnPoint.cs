using FluffyUnderware.Curvy;
using UnityEngine;

/// <summary>
///     生成怪物使用的生成数据
/// </summary>
public class EnemySpawnPoint : MonoBehaviour, ISplineSetter
{
    public EnemySpawner.EnemyType enemyType;

    /// <summary>
    ///     敌人的HP
    /// </summary>
    public float enemyHP = 0f;

    /// <summary>
    ///     敌人的分数
    /// </summary>
    public float enemyScore = 0f;

    /// <summary>
    ///     杀死敌人获取的能量
    /// </summary>
    public float feverEnergy = 0f;

    /// <summary>
    ///     有些敌人没有任何移动能力，只能待在原地等待玩家触发
    /// </summary>
    public bool canMove;

    /// <summary>
    ///     敌人换车道
    /// </summary>
    public EenemySwitchDirection switchLane = EenemySwitchDirection.None;

    /// <summary>
    ///     是否使用默认的HP
    /// </summary>
    public bool useDefaultHP = false;

    /// <summary>
    ///     生成怪物使用的示例配置
    /// </summary>
    public InitConfig initConfig;

    /// <summary>
    ///     敌人成群结队
    /// </summary>
    public bool groupEnemy = false;

    /// <summary>
    ///     保证生成点只触发一次
    /// </summary>
    internal bool triggered;

    /// <summary>
    /// Write-only. Routes the spline into initConfig, which Init passes to locomotion.
    /// </summary>
    public CurvySpline Spline
    {
        set
        {
            initConfig.curvySpline = value;
        }
    }

    /// <summary>
    /// Re-enabling the object re-arms the point, so it can trigger again.
    /// </summary>
    void OnEnable()
    {
        triggered = false;
    }
}
