/*
 * Holds one passive skill. Its fixed fields come from an AbilitySkillInfoItemData record, while
 * Value is a plain settable number that callers fill in. FormatValue and SkillDescInfo both format
 * Value into text taken from the record. PassiveSkillType exposes the record's modifier type for
 * the score and coin test in AbilityInfo.
 */
using UnityEngine;
using Gravity.DevTools.MessageSystem;
using Gravity.DataBinding;
using Gravity.IxvoVia;

/// <summary>
/// 被动技能
/// </summary>
public class AbilitySkillModel : BindableObject, ISkillModel
{
    #region private memeber

    private AbilitySkillInfoItemData nestAbilitySkillInfoItemData;
    private float value;

    private bool isLocked;
    #endregion

    #region public property
    public AbilitySkillModel(AbilitySkillInfoItemData data)
    {
        if (data == null)
        {
            // A null record is only logged, and construction goes on.
            Debug.LogError("data is null.");
        }
        nestAbilitySkillInfoItemData = data;
    }

	internal ModifyDataType PassiveSkillType
    {
        get { return nestAbilitySkillInfoItemData.SkillType; }
    }

    #endregion

    #region public interface method
    public string FormatValue
    {
        // For example, a ValueFormat of "{0}%" with Value 5 gives "5%", while an empty format
        // falls back to plain "5".
        get {return string.IsNullOrEmpty(nestAbilitySkillInfoItemData.ValueFormat) ? string.Format("{0}", Value) : string.Format(nestAbilitySkillInfoItemData.ValueFormat, Value);}
    }

    public string ValueFormat
    {
        // Returns "{0}" when the record has no format, matching the fallback used by FormatValue.
        get { return string.IsNullOrEmpty(nestAbilitySkillInfoItemData.ValueFormat) ? "{0}" : nestAbilitySkillInfoItemData.ValueFormat; }
    }

    public float Value
    {
        get {return this.value;}
        set
        {
            // No change notice is raised here, so bound views do not refresh on their own.
            this.value = value;
        }
    }

    public float ExtraValue
    {
        get {return nestAbilitySkillInfoItemData.ExtraValue;}
    }

    public string SkillDescName
    {
        get { return nestAbilitySkillInfoItemData.SkillDescName; }
    }

    public string SkillDescInfo
    {
        // The description format receives only Value as {0}; ExtraValue is not passed in.
        get { return string.Format(nestAbilitySkillInfoItemData.SkillDescInfo, this.value); }
    }

	public string SkillIconName
    {
        get { return nestAbilitySkillInfoItemData.SkillIconName; }
    }

    public string BasicSkillDesc
    {
        get { return nestAbilitySkillInfoItemData.BasicDesc; }
    }

    public bool IsLocked
    {
        get
        {
            return isLocked;
        }
        set
        {
            isLocked = value;
        }
    }
    #endregion
}
