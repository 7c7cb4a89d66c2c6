/*
 * Exposes one call that plays the assigned skillFx particle system.
 */
using UnityEngine;

public class PetSkillEffect : MonoBehaviour {

    public ParticleSystem skillFx;

    public void PlaySkillFx()
    {
        ParticleSystemPlayHelper.PlayFx(skillFx, true);
    }
}
