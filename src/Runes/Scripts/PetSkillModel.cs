/*
 * Exposes one pet skill at a chosen level to data binding. Text, icons and flags come straight
 * from a PetSkillData, and the level-dependent numbers are looked up in its cooldown and parameter
 * columns on every read. Level starts at 1. The Next values step one level up but are capped at
 * MaxLevel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gravity.DataBinding;
using Gravity.DataBinding.Converter;
using Gravity.IxvoVia;
using UnityEngine;

public class PetSkillModel : BindableObject {
    /// <summary>
    /// Caps the Next lookups. It is a plain field that starts at 0, so it must be set before those
    /// values are read, or Math.Min clamps them to level 0.
    /// </summary>
    public int MaxLevel;
    private PetSkillData nestSkillData;
    int level;

    public PetSkillModel(PetSkillData data) {
        if (data == null) {
            Debug.LogError("data is null");
        }
        nestSkillData = data;
        Level = 1;
    }
    public int Level {
        get { return level; }
        set {
            // Only "Level" is announced; bindings on CoolDownTime, SkillPara or SkillDescInfo are
            // not told that the level changed.
            SetProperty(ref level, value, "Level");
        }
    }

    public string SkillDescName {
        get {
            return nestSkillData.SkillDescName;
        }
    }

    public string SkillDescInfo {
        get {
            // The data's description is a format string: {0} receives the current cooldown and {1}
            // the current parameter.
            return string.Format(nestSkillData.SkillDescInfo, CoolDownTime, SkillPara);
        }
    }


    public string SkillIconName {
        get {
            return nestSkillData.SkillIconName;
        }
    }

    public float CoolDownTime {
        get {
            return nestSkillData.CoolDownColumn.GetValue(level);
        }
    }

    public float NextCoolDownTime {
        get {
            // With MaxLevel 5, level 3 looks up level 4, while level 5 looks up 5 again, so at the
            // cap the next value equals the current one.
            return nestSkillData.CoolDownColumn.GetValue(Math.Min(this.MaxLevel, Level + 1));
        }
    }

    public float SkillPara {
        get {
            return nestSkillData.SkillParaColumn.GetValue(this.level);
        }
    }

    public float NextSkillPara {
        get {
            return nestSkillData.SkillParaColumn.GetValue(Math.Min(this.MaxLevel, Level + 1));
        }
    }

    public bool IsReviveSkill {
        get {
            return nestSkillData.IsReviveSkill;
        }
    }

    public bool IsApplyDragonRunes {
        get { return nestSkillData.IsApplyDragonRunes; }
    }

    public bool IsCoolDownTimeMax {
        get {
            // Counts as maxed when the current cooldown is within 0.001 of the data's MaxCoolDown.
            return MathUtility.Approximately(this.CoolDownTime, this.nestSkillData.MaxCoolDown, 0.001f);
        }
    }

    public bool IsParaMax {
        get {
            return MathUtility.Approximately(this.SkillPara, this.nestSkillData.MaxPara, 0.001f);
        }
    }

    public float MaxCoolDownTime {
        get {

            return nestSkillData.MaxCoolDown;
        }
    }

    public float MaxSkillPara {
        get {
            return nestSkillData.MaxPara;
        }
    }

    public string TitleA {
        get { return nestSkillData.TitleA; }
    }
    public bool EnableTitleA {
        get { return !string.IsNullOrEmpty(nestSkillData.TitleA); }
    }
    public string TitleB {
        get { return nestSkillData.TitleB; }
    }
    public bool EnableTitleB {
        get { return !string.IsNullOrEmpty(nestSkillData.TitleB); }
    }
    public string SkillParaFormat {
        get { return nestSkillData.SkillParaFormat; }
    }
    public string SkillCoolDownFormat {
        get { return nestSkillData.SkillCoolDownFormat; }
    }
    public List<string> EffectNames {
        get { return nestSkillData.EffectNames; }
    }

    /// <summary>
    /// Looks up any level directly, without the MaxLevel clamp that the Next properties apply.
    /// </summary>
    public float GetTargetCoolDown(int level) {
        return nestSkillData.CoolDownColumn.GetValue(level);
    }

    public float GetTargetPara(int level) {
        return nestSkillData.SkillParaColumn.GetValue(level);
    }
}
