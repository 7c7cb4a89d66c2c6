using UnityEngine;

/// <summary>
/// An element that starts when the player reaches its trigger.
/// </summary>
public interface ITriggeredGameElement
{
    GameObject Trigger { get; }

    void OnTriggered();
}
