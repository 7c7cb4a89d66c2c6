using UnityEngine;

/// <summary>
/// A member of an EnemyGroup, deployed with the group.
/// </summary>
public interface IEnemyGroup
{
    void ResetGravitySpeed(float speed);

    void SetupGroupItem();

    void GroupDeployed(Vector3 targetPosition, Vector3 speed);
}
