using UnityEngine;

/// <summary>
/// Holds an ObjectPool reference for particle objects and has no behaviour of its own.
/// </summary>
public class ParticleSystemManager : MonoBehaviour {
    /// Cache particle objects
    public ObjectPool pool;
}
