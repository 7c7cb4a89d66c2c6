using UnityEngine;

/// <summary>
/// PlayParticleSystemHelper.PlayFx under the name the game's files call, static and as an extension
/// (`fx.PlayFx(true)`): play shows, clears and restarts the effect; stop stops, clears and hides it.
/// </summary>
public static class ParticleSystemPlayHelper
{
    public static void PlayFx(this ParticleSystem fx, bool play)
    {
        PlayParticleSystemHelper.PlayFx(fx, play);
    }

    public static void PlayFx(this GameObject fx, bool play)
    {
        PlayParticleSystemHelper.PlayFx(fx, play);
    }
}
