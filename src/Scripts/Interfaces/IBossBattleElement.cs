/*
 * Boss battle participant: camera points and hold time, taunt, HP fill and enemy access, plus
 * commands to attack, move in, taunt and reset its AI.
 */
using UnityEngine;
using System;

/// <summary>
/// boss战怪
/// </summary>
public interface IBossBattleElement
{
    float CameraHoldTime { get; }

    float TauntDuration { get; }

    IEnemy EnemyInstance { get; }

    Transform CameraFollowPoint { get; }

    Transform[] CameraPoints { get; }

    Transform EnemyTransform { get; }

    float HpFillAmount { get; }

    void Attack();

    void ChangeToMoveState();

    void StartTaunt(bool enableTaunt);

    void MoveIn();

    void ResetBossAI();

    /// <summary>
    /// Assignable delegate that takes a string, so holders of the interface can set or replace it.
    /// </summary>
    Action<string> NotifyPropertyChanged { get; set; }
}
