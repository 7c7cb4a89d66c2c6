/*
 * What is read from a camera target: position, forward vector and a state string.
 */
using UnityEngine;

public interface ICameraTarget
{
    Vector3 TargetPosition { get; }

    Vector3 TargetForward { get; }

    string TargetState { get; }
}
