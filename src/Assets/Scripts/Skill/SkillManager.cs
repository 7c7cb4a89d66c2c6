/*
 * Builds, ticks and exposes the player's skills for data binding. Start runs once and takes one of
 * two paths: with external data it builds a skill for each owner in BagManager that has an active
 * skill, and otherwise it builds skills from the inspector arrays. Both paths go through
 * CreateSkill, which loads a prefab from Resources, parents it here, applies its numbers, calls
 * Init and files it in a list. Start then initialises the transform skill and registers the mecha
 * skill, the transform skill and this manager with BindingManager; OnDestroy removes all three.
 * Update ticks every list each frame while StartUpdateSkill is true.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System.Collections.Generic;
using UnityEngine;


public class SkillManager : BindableMonoBehaviour {
    /// <summary>
    /// GetSkillPrefab appends the skill name to this prefix, so a skill name of Foo loads the
    /// prefab at "Skill/Foo".
    /// </summary>
    const string SkillPrefabPath = "Skill/";
    public PlayerController owner;
    public TransformSkill transformSkill;
    public bool enableDebug;
    public SkillConfig[] skillConfig;
    public SkillConfig[] equipmentConfig;
    /// <summary>
    /// Holds equipment skills and is only created on the inspector path, so it stays null with
    /// external data; Update checks for that.
    /// </summary>
    internal List<BaseSkill> debugPokerSkillList;
    /// <summary>
    /// Published under the first bind name. With external data it comes from a MechaItemModel
    /// owner; otherwise it is the first main skill, cast to BaseCharacterSkill.
    /// </summary>
    internal BaseCharacterSkill mechaSkill;
    bool enableTransformSkill = false;
    /// <summary>
    /// AddEnergy refuses energy while this is false.
    /// </summary>
    public bool EnableTransformSkill {
        get { return enableTransformSkill; }
        set { SetProperty(ref enableTransformSkill, value); }
    }
    /// <summary>
    /// When false, Update skips ticking every skill, the transform skill included.
    /// </summary>
    bool startUpdateSkill = true;

    ObservableList<BaseSkill> skillList;
    public ObservableList<BaseSkill> SkillList
    {
        get { return skillList; }
        set { SetProperty(ref skillList, value); }
    }
    internal bool StartUpdateSkill { get => startUpdateSkill; set => startUpdateSkill = value; }

    Dictionary<IActiveSkillOwner, BaseSkill> pokerSkillList;
    public Dictionary<IActiveSkillOwner, BaseSkill> PokerSkillList
    {
        get { return pokerSkillList; }
    }

    /// <summary>
    /// Index 0 is for the mecha skill, 1 for the transform skill and 2 for this manager.
    /// </summary>
    readonly string[] BindName = new string[] { "TransformSkillModel", "MainSkillModel", "SkillManager" };
    void Start()
    {
        // Both collections must exist before any CreateSkill call, because CreateSkill adds to
        // skillList.
        skillList = new ObservableList<BaseSkill>();
        pokerSkillList = new Dictionary<IActiveSkillOwner, BaseSkill>();
        BindingManager bindManager = BindingManager.Instance;
        // With no GameData instance, the inspector path is taken.
        bool useRmote = GameData.Instance ? GameData.Instance.UseExternalData : false;
        if (useRmote)
        {
                var SkillOwnerList = BagManager.Instance.SkillOwnerList;
                if(SkillOwnerList == null)
                {
                    // Returning here skips InitCharacterSkill and every binding registration, but
                    // Update still ticks the empty lists and the transform skill.
                    return;
                }
            foreach (var ownerItem in SkillOwnerList)
            {
                if (ownerItem == null)
                {
                    continue;
                }
                if (ownerItem.ActiveSkill != null)
                {
                    // This result is null when the prefab is missing, so a mecha owner then leaves
                    // mechaSkill null and the binding below is skipped.
                    BaseSkill obSkill = CreateSkill(ownerItem.ActiveSkill, ownerItem);
                    // When several owners are mecha items, the last one processed wins.
                    if(ownerItem is MechaItemModel)
                    {
                        PlayerSkill.Instance.skill = obSkill;
                        this.mechaSkill = obSkill as BaseCharacterSkill;
                    }
                }
            }
            if (mechaSkill != null)
                bindManager.AddSource(this.mechaSkill, BindName[0]);
        }
        else
        {
            // Created before the equipment loop, because CreateSkill with equipmentSkill set adds
            // to this list.
            this.debugPokerSkillList = new List<BaseSkill>();
            //Main Skills
            foreach (var config in skillConfig)
            {
                CreateSkill(config);
            }
            // Index 0 is the first config whose prefab loaded, not necessarily the first config in
            // the array.
            if (skillList.Count >= 1)
            {
                mechaSkill = skillList[0] as BaseCharacterSkill;
                bindManager.AddSource(this.mechaSkill, BindName[0]);
            }
            //Extra Skills
            foreach (var config in equipmentConfig)
            {
                CreateSkill(config, true);
            }
        }

        InitCharacterSkill();
        // Set only after initialisation, so AddEnergy returns false until Start gets this far.
        EnableTransformSkill = true;
        bindManager.AddSource(this.transformSkill, BindName[1]);
        bindManager.AddSource(this, BindName[2]);
    }

    private void OnDestroy()
    {
        BindingManager bindManager = BindingManager.Instance;
        if (bindManager != null){
            // mechaSkill can still be null here when no mecha skill was created.
            bindManager.RemoveSource(this.mechaSkill);
            bindManager.RemoveSource(this.transformSkill);
            bindManager.RemoveSource(this);
        }
    }

    void Update()
    {
        if (!startUpdateSkill) return;
        for (int i = 0; i < this.skillList.Count; i++)
        {
            BaseSkill skill = this.skillList[i];
            skill.OnUpdate();
        }
        foreach (var pokerSkill in this.pokerSkillList)
        {
            pokerSkill.Value.OnUpdate();
        }
        transformSkill.OnUpdate();

        // This list is null on the external-data path, so ticking ends here.
        if (debugPokerSkillList == null) return;
        for (int i = 0; i < this.debugPokerSkillList.Count; i++)
        {
            BaseSkill skill = this.debugPokerSkillList[i];
            skill.OnUpdate();
        }
    }

    /// <summary>
    /// Builds a skill from an inspector config: the cooldown goes to ModifyDuration and para goes
    /// to ModifyValue, both before Init, and the lock state and icons are applied after Init.
    /// </summary>
    public BaseSkill CreateSkill(SkillConfig config, bool equipmentSkill = false)
    {
        var skillPrefab = this.GetSkillPrefab(config.skillName.ToString());
        if (skillPrefab == null)
        {
            Debug.LogError("Invalid Skill " + config.skillName);
            return null; 
        }
        GameObject skillObject = GameObject.Instantiate(skillPrefab);
        skillObject.transform.parent = this.transform;
        skillObject.transform.localPosition = Vector3.zero;
        skillObject.transform.localRotation = Quaternion.identity;
        skillObject.transform.localScale = Vector3.one;
        BaseSkill skill = skillObject.GetComponent<BaseSkill>();
        if (skill == null)
        {
            Debug.LogError("Invalid skill prefab!");
        }

        IParaModifiable paraSkill = skill;
        paraSkill.ModifyDuration(config.coolDownTime);
        paraSkill.ModifyValue(config.para);

        skill.Init();
        skill.IsLocked = config.isLocked;
        skill.disabledSkillIcon = config.disabledIconName;
        skill.enabledSkillIcon = config.enabledIconName;

        // Equipment skills stay out of SkillList, so RefreshSkill and RemoveSkill never reach
        // them.
        if (equipmentSkill)
        {
            debugPokerSkillList.Add(skill);
        }
        else
        {
            skillList.Add(skill);
        }

        return skill;
    }

    /// <summary>
    /// External-data variant: Value becomes the duration and ExtraValue the value, and one icon
    /// name serves for the enabled, disabled and general icon.
    /// </summary>
    public BaseSkill CreateSkill(
        ActiveSkillModel config, IActiveSkillOwner owner)
    {
        var skillPrefab = this.GetSkillPrefab(config.ActiveSkillEffectName.ToString());
        if (skillPrefab == null)
        {
            Debug.LogError("Invalid Skill " + config.ActiveSkillEffectName);
            return null;
        }
        GameObject skillObject = GameObject.Instantiate(skillPrefab);
        skillObject.transform.parent = this.transform;
        skillObject.transform.localScale = Vector3.one;
        skillObject.transform.localPosition = Vector3.zero;
        skillObject.transform.localRotation = Quaternion.identity;
        BaseSkill skill = skillObject.GetComponent<BaseSkill>();
        if (skill == null)
        {
            Debug.LogError("Invalid skill prefab!");
        }

        IParaModifiable paraSkill = skill;
        paraSkill.ModifyDuration(config.Value);
        paraSkill.ModifyValue(config.ExtraValue);

        skill.Init();
        skill.IsLocked = config.IsLocked;
        skill.enabledSkillIcon = config.SkillIconName;
        skill.disabledSkillIcon = config.SkillIconName;
        skill.IconName = config.SkillIconName;

        // Only character skills take the description name.
        BaseCharacterSkill cskill = skill as BaseCharacterSkill;
        if (cskill)
        {
            cskill.descName = config.SkillDescName;
        }
        skillList.Add(skill);
        return skill;
    }

    /// <summary>
    /// Refreshes each skill in SkillList and then the transform skill; the poker and equipment
    /// collections are not touched.
    /// </summary>
    public void RefreshSkill()
    {
        foreach (var skill in this.SkillList)
        {
            skill.RefeshSkill();
        }

        this.transformSkill.RefeshSkill();
    }

    /// <summary>
    /// Scans the whole list, so when several skills share the name, only the last match is removed.
    /// </summary>
    public void RemoveSkill(string name)
    {
        BaseSkill target = null;
        foreach (var skill in skillList)
        {
            if (skill.SkillName != name)
                continue;

            target = skill;
        }

        skillList.Remove(target);
    }

    /// <summary>
    /// With no current character this returns before the cooldown is set and before Init runs on
    /// the transform skill.
    /// </summary>
    public void InitCharacterSkill()
    {
        var currentCharacter = BagManager.Instance.CurrentCharacterItem;
        if (currentCharacter == null) return;
        var dataSource = GameData.Instance;
        dataSource.dataSource.GetFloatParameter(ModifyDataType.ExtraBullet);
        // The cooldown is set before Init so that Init sees the value.
        transformSkill.coolDownTime = 300;

        transformSkill.Init();
    }

    public GameObject GetSkillPrefab(string name)
    {
        // Resources.Load returns null when nothing is found at the path, and both CreateSkill
        // overloads check for that.
        return Resources.Load<GameObject>(SkillPrefabPath + name);
    }

    /// <summary>
    /// Add skill energy value.
    /// </summary>
    /// <returns>Successfully</returns>
    public bool AddEnergy(float value)
    {
        // While disabled, the energy is dropped and false tells the caller.
        if (!EnableTransformSkill)
            return false;
        transformSkill.AddEnergy(value);
        return true;
    }

    /// <summary>
    /// Serializable so that the two config arrays can be edited in the Unity inspector.
    /// </summary>
    [System.Serializable]
    public class SkillConfig
    {
        public SkillType skillName;
        public string enabledIconName;
        public string disabledIconName;
        public float coolDownTime;
        [Header("Skill Duration")]
        public float para;
        public bool isLocked;
    }

    /// <summary>
    /// Builds a new model on every call from the ability data looked up by id.
    /// </summary>
    public static AbilitySkillModel GetSkill(ModifyDataType id)
    {
        GameDataSet gds = GameDataSet.Instance;
        AbilitySkillModel skill = null;
        skill = new AbilitySkillModel(gds.GetAbilitySkillInfoItemData(id));
        return skill;
    }

    /// <summary>
    /// Pairs the info data found by skill type with the item data found by the id string.
    /// </summary>
    public static ActiveSkillModel GetSkill(SkillType id, string skillID)
    {
        GameDataSet gds = GameDataSet.Instance;
        ActiveSkillModel skill = null;
        skill = new ActiveSkillModel(gds.GetActiveSkillInfoItemData(id), gds.GetActiveSkillItemData(skillID));
        return skill;
    }

    /// <summary>
    /// Plain data holder for a skill's id, kind, lock state and value.
    /// </summary>
    public class SkillLockInfo
    {
        public int skillID;
        public bool isActiveSkill;
        public bool isLocked;
        public float value;
    }

    /// <summary>
    /// The explicit values let each position be stored as 0 or 1.
    /// </summary>
    public enum SkillPosition
    {
        MainSkill = 0,
        ExtraSkill = 1,
    }
}
