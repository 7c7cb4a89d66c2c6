using UnityEngine;

/// <summary>
/// Advances the first child particle system by real frame time each frame, so it keeps playing
/// while Time.timeScale is 0.
/// </summary>
public class UnscaleTimeParticleSystem : MonoBehaviour
{
    ParticleSystem fx;

    void Start()
    {
        this.fx = base.GetComponentInChildren<ParticleSystem>();

    }

    void Update()
    {
        // withChildren is true and restart is false, so each call continues the system and its
        // sub-emitters from where they were.
        this.fx.Simulate(Time.unscaledDeltaTime, true, false);
    }
}
