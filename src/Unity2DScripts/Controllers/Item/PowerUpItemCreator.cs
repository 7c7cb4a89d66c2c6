/*
 * Runs the player's pet, weapon and character skills from inspector configs and publishes a
 * countdown ratio and a charge ratio through data binding. When GameData reports its data
 * initialized, Init picks from each config array the last entry whose data parameter is positive.
 * The pet config fires its effect every time its repeating timer ends. The weapon and character
 * configs charge a condition counter, which other controllers feed through AddConditionNumber,
 * UpdateConditionNumber and the character variants. A charged weapon skill waits for
 * TakeWeaponSkill, exposed as a command, while a charged character skill fires as soon as it
 * charges. All skills apply their effect through CreateEffect.
 */
using System;
using UnityEngine;
using Gravity.DataBinding;
using Gravity.IxvoVia;

/// <summary>
/// item 创建器
/// </summary>
public class PowerUpItemCreator : BindableMonoBehaviour
{
    const string BindName = "PowerUpItemCreator";

    [Serializable]
    public class ConfigData
    {
        public CreateTargetType creatorType;
        public float duration;
        public ModifyDataType dataType;
        public string iconName;

        /// <summary>
        /// Created by Init with the parameter's value as its length; it stays null for entries
        /// whose parameter is not positive.
        /// </summary>
        internal Timer timer;
    }

    [Serializable]
    public class WeaponConfigData
    {
        public CreateTargetType creatorType;
        public float duration;
        public ModifyDataType dataType;
        public string iconName;
        public ConditionType conditionType;

        /// <summary>
        /// Set by Init; the counter writes ConditionRatio on this object.
        /// </summary>
        internal PowerUpItemCreator owner;

        private int conditionNumber;
        private bool canTakeSkill;
        internal int ConditionNumber
        {
            get { return conditionNumber; }
            set
            {
                // Writes are ignored once the skill is charged, so further hits do not count until
                // TakeSkill. Writing the current value also does nothing.
                if (conditionNumber == value || canTakeSkill)
                {
                    return;
                }

                // The charge threshold is the data parameter for this entry's dataType.
                var dataValue = GameData.Instance.dataSource.GetFloatParameter(dataType);

                conditionNumber = value;
                // With a threshold of 10, a counter of 4 gives ConditionRatio 0.6, and 10 or more
                // charges the skill with ratio 0. A threshold of 9.6 needs 10 to charge, but the
                // ratio still divides by 9.6.
                if (conditionNumber >= Mathf.RoundToInt(dataValue))
                {
                    if (!canTakeSkill)
                    {
                        canTakeSkill = true;
                    }
                    owner.ConditionRatio = 0.0f;
                }
                else
                {
                    owner.ConditionRatio = Mathf.Clamp01(1.0f - conditionNumber / dataValue);
                }
            }
        }

        public bool CanTakeSkill()
        {
            return canTakeSkill;
        }

        /// <summary>
        /// Spends the charge: the counter goes to 0 through the field, bypassing the setter, the
        /// ratio goes back to 1, and the effect is applied as a non-pet skill.
        /// </summary>
        public void TakeSkill()
        {
            if (!canTakeSkill)
            {
                return;
            }
            canTakeSkill = false;

            conditionNumber = 0;
            owner.ConditionRatio = 1;
            owner.CreateEffect(creatorType, duration, iconName, false);
            GameGUIInstance.Instance.PlayPetSkillEffectFx();
        }
    }

    /// <summary>
    /// Gameplay event that charges a skill. Add and update calls with a different type are ignored.
    /// </summary>
    public enum ConditionType
    {
        PerfectCombo,
        DamageObstacleCombo,
        KillEnemy,
        PerfectCollection,
    }

    public enum CreateTargetType
    {
        ShiledItem,
        AttackPointItem,
        ScoreConvertItem,
        DangerConvertItem,
        AddBulletItem,
        FireAttackItem,
        InvincibleItem,
        ShockWaveItem,
        PerfectAttackItem,
        StaticItem,
        MagnetItem,
    }

    public Vector3 bulletOffset;
    public GameObject shockWavePrefab;
    public GameObject bombFxPrefab;
    public GameObject moveOverFx;
    public ConfigData[] configs;
    public WeaponConfigData[] weaponSkillConfigs;
    public WeaponConfigData[] characterSkillConfigs;

    /// <summary>
    /// Pet config chosen by Init. Its timer drives Update, and its icon feeds PetSkillIcon.
    /// </summary>
    private ConfigData validConfig;
    private WeaponConfigData weaponConfig;
    private WeaponConfigData characterConfig;

    #region Proprety
    /// <summary>
    /// Pet countdown progress, copied each frame from the pet timer's NormalizedTime.
    /// </summary>
    private float downCountRatio;
    public float DownCountRatio
    {
        get { return downCountRatio; }
        set
        {
            SetProperty(ref downCountRatio, value);
        }
    }

    /// <summary>
    /// Charge display shared by the weapon and character configs: 1 means empty and 0 means
    /// charged.
    /// </summary>
    private float conditionRatio;
    public float ConditionRatio
    {
        get { return conditionRatio; }
        set
        {
            SetProperty(ref conditionRatio, value);
        }
    }

    private bool enableWeaponView;
    public bool EnableWeaponView
    {
        get { return enableWeaponView; }
        set
        {
            SetProperty(ref enableWeaponView, value);
        }
    }

    private bool enablePetView;
    public bool EnablePetView
    {
        get { return enablePetView; }
        set
        {
            SetProperty(ref enablePetView, value);
        }
    }

    public string PetSkillIcon
    {
        get
        {
            return validConfig != null ? validConfig.iconName : string.Empty;
        }
    }

    public string WeaponSkillIcon
    {
        get
        {
            return weaponConfig != null ? weaponConfig.iconName : string.Empty;
        }
    }
    #endregion

    #region Command
    ICommand takeWeaponSkillCommand;
    public ICommand TakeWeaponSkillCommand
    {
        get { return takeWeaponSkillCommand; }
        set
        {
            SetProperty(ref takeWeaponSkillCommand, value);
        }
    }
    #endregion

    private static PowerUpItemCreator instance;
    public static PowerUpItemCreator Instance
    {
        get
        {
            // Found by search when unset. OnDisable clears it, so the next access searches again.
            if (!instance)
            {
                instance = FindObjectOfType<PowerUpItemCreator>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        // Configs stay null until GameData raises this event, and until then the Add and Update
        // methods return early.
        GameData.Instance.OnDataInitialized += Init;

        TakeWeaponSkillCommand = new RelayCommand(TakeWeaponSkill);

        var bindManager = BindingManager.Instance;
        if (bindManager != null)
        {
            bindManager.AddSource(this, BindName);
        }
    }

    void OnDisable()
    {
        instance = null;
    }

    void OnDestroy()
    {
        var bindManager = BindingManager.Instance;
        if (bindManager != null)
        {
            bindManager.RemoveSource(this);
        }

        if (GameData.Instance == null)
        {
            return;
        }

        GameData.Instance.OnDataInitialized -= Init;
    }

    void Init()
    {
        // Later positive entries overwrite earlier ones. With parameters 0, 5 and 3, the third
        // entry is chosen, though both positive entries get a timer.
        foreach (var config in configs)
        {
            var value = GameData.Instance.dataSource.GetFloatParameter(config.dataType);
            if (value <= 0)
            {
                continue;
            }
            config.timer = new Timer(value, false);
            validConfig = config;
        }

        foreach (var config in weaponSkillConfigs)
        {
            var value = GameData.Instance.dataSource.GetFloatParameter(config.dataType);
            if (value <= 0)
            {
                continue;
            }
            weaponConfig = config;
            weaponConfig.owner = this;
            // WeaponSkillIcon is computed, so bound views are told to reread it.
            NotifyPropertyChanged("WeaponSkillIcon");
        }

        foreach (var config in characterSkillConfigs)
        {
            var value = GameData.Instance.dataSource.GetFloatParameter(config.dataType);
            if (value <= 0)
            {
                continue;
            }
            characterConfig = config;
            characterConfig.owner = this;
        }

        UpdateWeaponView();
        UpdatePetView();
    }

    void Update()
    {
        var selectConfig = validConfig;
        if (selectConfig == null)
        {
            return;
        }

        // A StaticItem pet has no countdown and never fires.
        if (selectConfig.creatorType == CreateTargetType.StaticItem)
        {
            return;
        }

        selectConfig.timer.Update();
        DownCountRatio = selectConfig.timer.NormalizedTime;

        // The timer repeats: on expiry it is rewound and the pet effect fires.
        if (selectConfig.timer.IsEnd)
        {
            selectConfig.timer.Reset();
            CreateEffect(selectConfig.creatorType, selectConfig.duration, selectConfig.iconName, true);
        }
    }

    void UpdateWeaponView()
    {
        if(weaponConfig == null)
        {
            EnableWeaponView = false;
            return;
        }


        // A StaticItem weapon is shown as fully charged (ratio 0); any other weapon starts empty
        // (ratio 1).
        if(weaponConfig.creatorType == CreateTargetType.StaticItem)
        {
            EnableWeaponView = true;
            ConditionRatio = 0f;
        }
        else
        {
            ConditionRatio = 1f;
            EnableWeaponView = true;
        }
    }

    void UpdatePetView()
    {
        if (validConfig == null || validConfig.creatorType == CreateTargetType.StaticItem)
        {
            EnablePetView = false;
        }
        else
        {
            EnablePetView = true;
        }
    }

    private void CreateEffect(CreateTargetType type, float duration,string iconName, bool isPet)
    {
        if (isPet)
        {
            PlayerController.Instance.customization.PlayPetEffect();
        }

        var effectManager = ItemEffectManager.Instance;
        BaseEffect effect = null;
        // AddBulletItem and StaticItem have no case and create nothing. ShockWaveItem fires a
        // bullet, so effect stays null and the duration and icon are skipped.
        switch (type)
        {
            case CreateTargetType.ShiledItem:
                effect = effectManager.AddEffect("ShieldEffect", EffectDisplayType.Collected);
                break;
            case CreateTargetType.AttackPointItem:
                effect = effectManager.AddEffect("AttackPointModifyEffect", EffectDisplayType.Collected);
                // The attack point effect gets a value of 1 when it supports parameter
                // modification.
                var attackPoint = effect as IParaModifiable;
                if(attackPoint != null)
                {
                    attackPoint.ModifyValue(1);
                }
                break;
            case CreateTargetType.ScoreConvertItem:
                effect = effectManager.AddEffect("ScoreConvertEffect", EffectDisplayType.Collected);
                break;
            case CreateTargetType.DangerConvertItem:
                effect = effectManager.AddEffect("DangerConvertEffect", EffectDisplayType.Collected);
                break;
            case CreateTargetType.FireAttackItem:
                effect = effectManager.AddEffect("FireAttackEffect", EffectDisplayType.Collected);
                break;
            case CreateTargetType.InvincibleItem:
                effect = effectManager.AddEffect("InvinciblePlayerStateEffect", EffectDisplayType.Collected);
                break;
            case CreateTargetType.ShockWaveItem:
                SkillShoot();
                break;
            case CreateTargetType.PerfectAttackItem:
                effect = effectManager.AddEffect("PerfectPlayerStateEffect", EffectDisplayType.Collected);
                break;
            case CreateTargetType.MagnetItem:
                effect = effectManager.AddEffect("MagnetEffect", EffectDisplayType.Collected);
                break;
        }

        if (effect)
        {
            effect.ModifyDuration(duration);
            effect.IconName = iconName;
        }
    }

    void SkillShoot()
    {
        var go = (GameObject)Instantiate(shockWavePrefab);
        var furySkill = go.GetComponent<FurySkillBullet>();
        var player = PlayerController.Instance;
        // The bullet starts at the player's position plus bulletOffset on the player's centre
        // spline.
        furySkill.Init(player.GetCenterSpline(), player.transform.position + bulletOffset, null);
    }

    /// <summary>
    /// Hiding always works, but showing needs a weapon config.
    /// </summary>
    public void SetEnableWeaponView(bool flag)
    {
        if (!flag)
        {
            EnableWeaponView = false;
            return;
        }

        if (weaponConfig != null)
        {
            EnableWeaponView = true;
        }
    }

    public void TakeWeaponSkill()
    {
        if (weaponConfig == null)
        {
            return;
        }

        // A charged skill stays charged while the player's skills are locked.
        if (PlayerController.Instance.IsSkillLocked)
        {
            return;
        }

        if (!weaponConfig.CanTakeSkill())
        {
            return;
        }

        weaponConfig.TakeSkill();

        var taskModel = TaskViewModel.Instance;
        // Skill use is counted only after TakeSkill ran.
        taskModel.AddData(1, KPIType.UseSkillTimes);
    }

    public void AddCharacterSkillConditionNumber(int number, ConditionType type)
    {
        if (characterConfig == null)
        {
            return;
        }
    
        // Only a non-static character skill whose condition type matches is counted.
        if (characterConfig.conditionType != type || characterConfig.creatorType == CreateTargetType.StaticItem)
        {
            return;
        }

        characterConfig.ConditionNumber += number;
        // Unlike the weapon skill, the character skill fires on the same call that charges it.
        if (characterConfig.CanTakeSkill())
        {
            characterConfig.TakeSkill();
        }
    }

    public void UpdateCharacterSkillConditionNumber(int number, ConditionType type)
    {
        if (characterConfig == null)
        {
            return;
        }

        if (characterConfig.conditionType != type || characterConfig.creatorType == CreateTargetType.StaticItem)
        {
            return;
        }

        // Sets the count outright, for example to 0 when a chain ends; the setter ignores this
        // while the skill is charged.
        characterConfig.ConditionNumber = number;
    }

    public void AddConditionNumber(int number, ConditionType type, bool perfectEffect = false)
    {
        if (weaponConfig == null)
        {
            return;
        }

        if (weaponConfig.conditionType != type || weaponConfig.creatorType == CreateTargetType.StaticItem)
        {
            return;
        }

        // While the perfect player state effect is active, a PerfectAttackItem weapon does not
        // charge.
        if(perfectEffect && weaponConfig.creatorType == CreateTargetType.PerfectAttackItem)
        {
            return;
        }

        // Goes through the setter, so the ratio updates and the skill charges when the counter
        // reaches the threshold.
        weaponConfig.ConditionNumber += number;
    }

    public void UpdateConditionNumber(int number, ConditionType type)
    {
        if (weaponConfig == null)
        {
            return;
        }

        if (weaponConfig.conditionType != type || weaponConfig.creatorType == CreateTargetType.StaticItem)
        {
            return;
        }

        // Writing 0 empties the charge display back to ratio 1, unless the skill is already
        // charged.
        weaponConfig.ConditionNumber = number;
    }
}
