/*
 * Describes a character's active skill for display and for stat use. It pairs an info record
 * (type, name, icon, description text) with a per-level data record, and derives the cooldown
 * Value and the ExtraValue by looking up table columns at the current Level. Next-level values
 * clamp the lookup to MaxLevel, which the owner sets after construction. The two max checks
 * compare the current values with the table maxima within a 0.001 tolerance.
 */
using System;
using Gravity.DataBinding;
using Gravity.DevTools.MessageSystem;
using Gravity.IxvoVia;
using UnityEngine;

/// <summary>
/// 主动技能
/// </summary>
public class ActiveSkillModel : BindableObject, ISkillModel
{
    #region private member
    /// <summary>
    /// Set by the owner right after construction, as CharacterItemModel does from its upgrade data;
    /// the next-level lookups clamp to it.
    /// </summary>
    public int MaxLevel;
    private ActiveSkillInfoItemData nestActiveSkillInfoItemData;
    private ActiveSkillItemData nestSkillData;

    private bool isLocked;
    private int level;
    #endregion

    #region constructor

    public ActiveSkillModel(ActiveSkillInfoItemData data, ActiveSkillItemData skillData)
    {
        // A null info record is only logged and construction goes on, so the properties that read
        // that record would then hit a null reference.
        if (data == null)
        {
            Debug.LogError("data is null.");
        }
        nestActiveSkillInfoItemData = data;
        nestSkillData = skillData;
        // Starts at level 1 so the level lookups have a valid row before the owner copies in the
        // real level.
        Level = 1;
    }
    #endregion

    #region public property

    /// <summary>
    /// 当前等级
    /// </summary>
    public int Level
    {
        get
        {
            return level;
        }

        set
        {
            this.SetProperty(ref this.level, value, "Level");
        }
    }
    
    public SkillType ActiveSkillEffectName
    {
        get { return nestActiveSkillInfoItemData.SkillType; }
    }
    
    /// <summary>
    /// 当前冷却时间
    /// </summary>
    public float Value
    {
        get 
        {
            // Reads the per-level column at the current level, so Value changes whenever Level is
            // set.
            return nestSkillData.StarUpValueColumn.GetValue(level); 
        }
    }

    /// <summary>
    /// 下一级冷却时间
    /// </summary>
    public float NextValue
    {
        get 
        {
            // Clamped with Math.Min: with MaxLevel 10 and level 10, Min(10, 11) is 10, so at max
            // the next value equals the current one.
            return nestSkillData.StarUpValueColumn.GetValue(System.Math.Min(MaxLevel, level + 1));
        }
    }

    public float ExtraValue
    {
        get { return nestSkillData.ExtraValueColumn.GetValue(level); }
    }

    public float NextExtraValue
    {
        get { return nestSkillData.ExtraValueColumn.GetValue(System.Math.Min(MaxLevel, level + 1)); }
    }
    
    /// <summary>
    /// 冷却时间是否加满了
    /// </summary>
    public bool IsCoolDownTimeMax
    {
        // The 0.001 tolerance means a Value of 5.0004 against a SkillMaxValue of 5.0 counts as
        // max.
        get { return MathUtility.Approximately(Value, nestSkillData.SkillMaxValue, 0.001f); }
    }
    /// <summary>
    /// 最大时间
    /// </summary>
    public float MaxCoolDownTime
    {
        get { return nestSkillData.SkillMaxValue; }
    }
    /// <summary>
    /// 最大技能加成
    /// </summary>
    public float MaxSkillPara
    {
        get 
        {
            return nestSkillData.ExtraMaxValue;
        }
    }
    /// <summary>
    /// 技能攻击值是否加满了
    /// </summary>
    public bool IsParaMax
    {
        get 
        {
            return MathUtility.Approximately(ExtraValue, nestSkillData.ExtraMaxValue, 0.001f);
        }
    }
    #endregion

    /// <summary>
    /// 描述名字
    /// </summary>
    public string SkillDescName
    {
        get { return nestActiveSkillInfoItemData.SkillDescName; }
    }

    public string SkillDescInfo
    {
        // The info text is a format string with {0} filled by the cooldown Value and {1} by
        // ExtraValue, both taken at the current level.
        get { return string.Format(nestActiveSkillInfoItemData.SkillDescInfo,Value , ExtraValue ); }
    }

    public string SkillIconName
    {
        get { return nestActiveSkillInfoItemData.SkillIconName; }
    }

    public string BasicSkillDesc
    {
        get { return nestActiveSkillInfoItemData.BasicDesc; }
    }

    public bool IsLocked
    {
        get
        {
            return isLocked;
        }
        set
        {
            // Plain field with no change notice, unlike Level.
            isLocked = value;
        }
    }
}
