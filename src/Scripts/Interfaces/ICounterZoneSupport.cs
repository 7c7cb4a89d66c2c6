using UnityEngine;

/// <summary>
/// A counter target that is moved into the counter zone.
/// </summary>
public interface ICounterZoneSupport
{
    void SetTarget2CounterZone(Vector3 position);
}
