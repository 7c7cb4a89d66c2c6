using UnityEngine;

/// <summary>
/// Put on a one-shot fx prefab that is instantiated on its own (not from the ParticlePool): the instance
/// destroys itself once its particles have played.
/// </summary>
public class ParticleDestroyer : MonoBehaviour
{
    /// <summary>Seconds the fx plays before it is destroyed.</summary>
    public float lifeTime = 2f;

    private void Start()
    {
        Destroy(gameObject, lifeTime);
    }
}
