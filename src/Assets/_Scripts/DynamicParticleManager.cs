using UnityEngine;

/// Use for managing dynamic particle
public class DynamicParticleManager : MonoBehaviour {
    /// Cache particle objects
    public ObjectPool pool;
}
