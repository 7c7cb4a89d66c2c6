using UnityEngine;

/// <summary>
/// A target that the player's slice attack can lock on to.
/// </summary>
public interface ISlicableTarget
{
    bool IsValidTarget { get; }

    Vector3 CurrentPosition { get; }

    LaneLocomotion Locomotion { get; }

    void UpdateSliceDeadTask();
}
