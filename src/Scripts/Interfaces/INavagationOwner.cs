using UnityEngine;

/// <summary>
/// The owner that a NavagationGuider moves along its path.
/// </summary>
public interface INavagationOwner
{
    void UpdateTransform(Vector3 motion, Quaternion rotation);

    void OnNavagationAction(PathFindGuid.ActionType action);
}
