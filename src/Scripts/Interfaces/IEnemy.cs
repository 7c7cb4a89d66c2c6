using UnityEngine;

/// <summary>
/// An enemy of the run: its values set by the spawner, its state read by the player and the counter.
/// </summary>
public interface IEnemy
{
    float HP { get; set; }

    float Score { get; set; }

    float FeverEnergy { get; set; }

    float Exp { get; set; }

    bool IsDead { get; }

    bool IsPreparingAttack { get; }

    AttackBox CurrentAttackBox { get; }

    void Init(InitConfig config);

    void UpdateSlideTask();
}
