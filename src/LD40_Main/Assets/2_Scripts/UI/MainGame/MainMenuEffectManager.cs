/*
 * Switches named visual effects on and off and moves them, for callers that know only the effect's
 * name. Every OnEnable rebuilds a dictionary from the inspector-set EffectItem array and hides
 * every effect. SetEffectActive and SetEffectItemPosition look names up there and ignore unknown
 * ones. A static instance is set in Awake, cleared in OnDisable and otherwise found by scene
 * search.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MainMenuEffectManager : MonoBehaviour
{
    public const string RoleLevelUpString = "RoleLevelUp";
    public const string RoleSunshineString = "RoleSunshine";
    public const string RoleStarUpString = "RoleStarUp";

    public const string ConfirmButtonString = "ConfirmButton";

    public const string ProgressFxtring = "ProgressFx";

    public const string WeaponStarUp = "WeaponStarUp";
    public const string WeaponLevelUp = "WeaponLevelUp";

    public const string EquipmentStarUp = "EquipmentStarUp";
    public const string EquipmentLevelUp = "EquipmentLevelUp";

    public const string PetLotteryEggOpen = "PetLotteryEggOpen";
    public const string PetLotteryEggZoomOut = "PetLotteryEggZoomOut";

    public const string PetStarUpString = "PetStarUp";
    public const string PetLevelUpString = "PetLevelUp";
    public const string LotteryBoxOpenString = "LotteryBoxOpen";
    public const string LotteryBoxOpenning = "LotteryBoxOpenning";
    public const string RewardItemEffectString = "RewardItemEffect";

    public const string PetAdvanceEggZoomOut = "PetAdvanceEggZoomOut";

    public const string Star1String = "Star1";
    public const string Star2String = "Star2";
    public const string Star3String = "Star3";
    public const string Target1String = "Target1";
    public const string Target2String = "Target2";
    public const string Target3String = "Target3";
    public const string FullString = "FullStar";

    public EffectItem[] effectItems;

    private Dictionary<string, EffectItem> effectItemDic;

    private static MainMenuEffectManager instance;
    public static MainMenuEffectManager GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<MainMenuEffectManager>();
        }

        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // Rebuilt on every enable, so each re-enable hides all effects again; a repeated name
        // makes Dictionary.Add throw and leaves the later items unregistered.
        effectItemDic = new Dictionary<string, EffectItem>();
        foreach (EffectItem effectItem in effectItems)
        {
            effectItem.fx.SetActive(false);
            effectItemDic.Add(effectItem.name, effectItem);
        }
    }
    void OnDisable()
    {
        instance = null;
    }

    public void SetEffectActive(string name, bool isActive)
    {
        if (!effectItemDic.ContainsKey(name))
        {
            return;
        }
        // The GameObject is toggled first, so a particle system on it or below it is active before
        // Play is called.
        effectItemDic[name].fx.SetActive(isActive);

        // fxParticle is optional; when set, it is played or stopped together with the GameObject's
        // active state.
        if (effectItemDic[name].fxParticle != null)
        {
            if (isActive)
            {
                effectItemDic[name].fxParticle.Play();
            }
            else
            { 
                effectItemDic[name].fxParticle.Stop();
            }
        }
    }

    public void SetEffectItemPosition(string name, Vector3 position)
    {
        if (!effectItemDic.ContainsKey(name))
        {
            return;
        }
        // Sets the world-space position of the effect's GameObject.
        effectItemDic[name].fx.transform.position = position;
    }

    /// <summary>
    /// Serializable entry edited in the inspector; name is the lookup key.
    /// </summary>
    [Serializable]
    public class EffectItem
    {
        public string name;
        public GameObject fx;
        public ParticleSystem fxParticle;
    }
}
