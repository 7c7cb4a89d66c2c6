/*
 * Plays a particle system while the effect is active and stops it when the effect ends.
 */
using UnityEngine;

public class CameraParticleEffect : BaseCameraEffect
{
    public ParticleSystem particle;

    protected override void EffectOnEnable()
    {
        particle.Play();
    }

    protected override void EffectOnDisable()
    {
        particle.Stop();
    }
}
