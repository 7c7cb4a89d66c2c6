/*
 * Repeatedly applies a random effect from the current pet's skill. Once game data is initialized,
 * a pet with a non-revive skill enables the timer and supplies the effect names and the cooldown.
 * Update counts time only while no effect is alive; after a cooldown it adds a random named effect
 * and overrides its duration and value.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetSkillCountTimer : MonoBehaviour
{
    public List<string> randomTypes;

    float timer = 0f;

    public float createRandomEffectTime = 60f;

    public float effectDuration = 3f;

    bool enableCreateEffect;

    PetSkillModel petSkill;

    BaseEffect currentEffect;

    void Awake()
    {
        GameData.Instance.OnDataInitialized += Instance_OnDataInitialized;
        // Overrides any inspector value of effectDuration.
        effectDuration = 5;
    }

    void Update()
    {
        if(!enableCreateEffect)
        {
            return;
        }

        // The timer pauses while the current effect still exists, so each cooldown starts after
        // the previous effect ends.
        if(currentEffect)
        {
            return;
        }


        timer += Time.deltaTime;

        if (timer > createRandomEffectTime)
        {
            // The timer is reset before the checks below, so a skipped attempt waits a full
            // cooldown again.
            timer = 0f;
            ApplyCreateRandomEffect();
        }
    }



    void ApplyCreateRandomEffect()
    {
        if(LevelManager.Instance && LevelManager.Instance.levelType == LevelType.BossLevel)
        {
            return;
        }

        PlayerController playerController = PlayerController.Instance;
        if(playerController)
        {
            if(playerController.IsDead || playerController.tutorialMode || playerController.IsVictory)
            {
                return;
            }
        }

        GameObject pet = PlayerController.Instance.customization.currentPet;
        GameElementSplineMove.Instance.OnPetCreateEffect(pet.transform.position);
        ParticleSystemPlayHelper.PlayFx(PlayerController.Instance.petSkillFx, true);
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Count -
        // 1.
        int index = Random.Range(0, randomTypes.Count);
        string effectName = randomTypes[index];
        currentEffect = ItemEffectManager.Instance.AddEffect(effectName, EffectDisplayType.Collected);
        IParaModifiable paraItem = currentEffect as IParaModifiable;
        // With dragon runes applied, the effect keeps its own duration and value.
        if (paraItem != null && !petSkill.IsApplyDragonRunes)
        {
            paraItem.ModifyDuration(effectDuration);
            if(!petSkill.IsReviveSkill)
                paraItem.ModifyValue(petSkill.SkillPara);
        }
    }

    private void Instance_OnDataInitialized()
    {
        var pet = BagManager.Instance.CurrentPetItem;
        if (pet!=null && pet.PetSkillModel != null && !pet.PetSkillModel.IsReviveSkill)
        {
            enableCreateEffect = true;
            petSkill = pet.PetSkillModel;
            randomTypes = petSkill.EffectNames;
            createRandomEffectTime = petSkill.CoolDownTime;

        }
        else
        {
            enableCreateEffect = false;
        }
    }
}
