/*
 * Two bindable view models for showing skills. AbilityInfo looks up a passive skill model from an
 * ability ID when it is built. Its display properties all read from that skill model, and its
 * level checks compare the stored current value with the stored maximum. SkillItemInfo is a plain
 * holder for one skill entry. It raises change notifications for everything except its ID.
 */
using System;
using UnityEngine;
using Gravity.DataBinding;
using Gravity.IxvoVia;

/// <summary>
/// 宠物, 涡轮等能力详细
/// </summary>
public class AbilityInfo : BindableObject
{
    #region private memeber

    private AbilitySkillModel nestAbilitySkillModel;     // 持有的被动技能
    private PetItemModel     nestPetItemModel;           // 涡轮或宠物的model
    private float 			 maxValue;                   // 最大值

    private float     currentValue;       // 当前属性值
    private float     progress;           // 当前等级的加成比例
    private int       maxValueUpgradeTimes;   // 最大升级次数
    private int       curValueUpgradeTimes;   // 当前属性升级次数
    private int       nextValueUpgradeTimes;  // 下一个级别升级次数

    #endregion

    #region constructor

    public AbilityInfo(PetItemModel petItemModel, string abilityID)
    {
        nestPetItemModel = petItemModel;
        // The skill is found in two steps: the ability ID gives suit-skill item data, and that
        // data's SuitSkillType is passed to SkillManager.GetSkill. The icon, name, description,
        // type check and formatted value all read this model, so those properties depend on the
        // lookup having returned one.
        nestAbilitySkillModel = SkillManager.GetSkill(GameDataSet.Instance.GetSuitSkillItemData(abilityID).SuitSkillType);
    }
    #endregion

    public AbilitySkillModel NestAbilitySkillModel
    {
        get { return nestAbilitySkillModel; }
    }

    #region public properties
    ///IconName
    public string IconName
    {
        get { return nestAbilitySkillModel.SkillIconName; }
    }

    /// <summary>
    /// 被动技能Name
    /// </summary>
    public string AbilityName
    {
        get { return nestAbilitySkillModel.SkillDescName; }
    }

    /// <summary>
    /// 被动技能的Desc
    /// </summary>
    public string Desc
    {
        get {return nestAbilitySkillModel.SkillDescInfo;}
    }

    public bool IsNotScoreOrCoinScale
    {
        get
        {
            // This is true for any passive type except CoinScale and ScoreScale, so it separates
            // score and coin multipliers from the other passive effects.
            return nestAbilitySkillModel.PassiveSkillType != ModifyDataType.CoinScale
                   && nestAbilitySkillModel.PassiveSkillType != ModifyDataType.ScoreScale;
        }
    }

    /// <summary>
    /// 可以由等级提升的属性(属性部分技能, 和分数, 金币加成)
    /// </summary>
    public float LevelValue
    {
        get { return 0f;}
    }

    public string CurrentValue
    {
        get { return nestAbilitySkillModel.FormatValue;}
    }

    #region button values
    public float Progress
    {
        get 
        {
            return this.progress;
        }
        set
        {
            // SetProperty is given the name "Progress". That name has to match the property name,
            // or bound views will not refresh.
            this.SetProperty(ref this.progress, value, "Progress");
        }
    }

    /// <summary>
    /// 是否满级 （满升级, 满增幅都为满级）
    /// </summary>
    public bool IsLevelMax
    {
        // IsLevelMax and IsMaxStarLevel both return IsGrowthMax, so changing the growth check
        // changes all three.
        get { return IsGrowthMax; }
    }

    /// <summary>
    /// 没有年份概念, 所以升星和增幅为一个概念
    /// </summary>
    public bool IsMaxStarLevel
    {
        get { return IsGrowthMax; }
    }

    /// <summary>
    /// 是否增幅满了
    /// </summary>
    public bool IsGrowthMax
    {
        get 
        {
            // Mathf.Approximately allows for float rounding: a current value of 9.9999995 against
            // a maximum of 10 counts as full. While both fields keep their default of 0, this
            // returns true.
            return Mathf.Approximately(currentValue, maxValue);
        }
    }

    public int MaxValueUpgradeTimes
    {
        get { return maxValueUpgradeTimes; }
    }

    /// <summary>
    /// 加成等级
    /// </summary>
    public int CurValueUpgradeTimes
    {
        get { return curValueUpgradeTimes; }
    }

    public int NextValueUpgradeTimes
    {
        get { return nextValueUpgradeTimes; }
    }
    #endregion

    #endregion

    public void UpdateCurrentValue()
    {
    }

    public void LevelUp(int level)
    {
    }
}

/// <summary>
/// 技能item
/// </summary>
public class SkillItemInfo : BindableObject
{
    private int   skillID;
    private string skillName;           //技能名字
    private string skillIconName;       //技能icon的文件名
    private string skillDesc;           //技能描述
    private ICommand clickDetailCommond;


    public SkillItemInfo()
    { }
    /// <summary>
    /// 技能id
    /// </summary>
    public int SkillID
    {
        // SkillID is assigned directly without SetProperty, so views bound to it get no change
        // notice when it is set.
        set { this.skillID = value; }
        get { return this.skillID; }
    }

    /// <summary>
    /// 技能名字
    /// </summary>
    public string SkillName
    {
        get
        {
            return this.skillName;
        }

        set
        {
            // As with the other setters here, the string passed to SetProperty must match the
            // property name for bindings to update.
            this.SetProperty(ref this.skillName, value, "SkillName");
        }
    }

    /// <summary>
    /// 技能icon 的名称
    /// </summary>
    public string SkillIconName
    {
        get
        {
            return this.skillIconName;
        }

        set
        {
            this.SetProperty(ref this.skillIconName, value, "SkillIconName");
        }
    }

    /// <summary>
    /// 技能描述
    /// </summary>
    public string SkillDesc
    {
        get
        {
            return this.skillDesc;
        }

        set
        {
            this.SetProperty(ref this.skillDesc, value, "SkillDesc");
        }
    }

    /// <summary>
    /// 点击技能详情的commond
    /// </summary>
    public ICommand ClickDetailCommond
    {
        get
        {
            return this.clickDetailCommond;
        }

        set
        {
            // The command is stored and announced like the text fields, so a view can bind its
            // click action before or after the command is assigned.
            this.SetProperty(ref this.clickDetailCommond, value, "ClickDetailCommond");
        }
    }
}
