using UnityEngine;

/// <summary>
/// Holds the ground and air attack particle systems to set in the Inspector.
/// </summary>
public class AttackFxOverrider : MonoBehaviour
{
    public ParticleSystem attackFx;

    public ParticleSystem airAttackFx;

}
