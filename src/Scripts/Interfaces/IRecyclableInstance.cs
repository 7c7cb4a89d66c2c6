using UnityEngine;

/// <summary>
/// A chunk element that is taken from the pool (ActiveInstance) and given back (DeActiveInstance).
/// </summary>
public interface IRecyclableInstance
{
    GameObject GameObject { get; }

    void ActiveInstance();

    void DeActiveInstance();
}
