/*
 * Holds the bindable display state of one equipment slot, which is either empty, showing
 * placeholder images, or showing an equipped EquipmentItemModel's grade and icon.
 * SetEquipmentSlotItemInfo copies the model's names in, or falls back to Reset when given null.
 * Every setter goes through SetProperty with its property name, so bound views are notified.
 * UnlockPositionCondition reads its value from an optional mission record passed to the second
 * constructor.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class EquipmentSlotItem : BindableObject
{

    /// <summary>
    /// Optional mission record. Only the constructor taking FeatureUnlockMissionData sets it, and
    /// only UnlockPositionCondition reads it.
    /// </summary>
    FeatureUnlockMissionData nestUnlockMissionData;

    bool enableEmptyBg;
    public bool EnableEmptyBg
    {
        get { return enableEmptyBg; }
        set { SetProperty(ref enableEmptyBg, value, "EnableEmptyBg"); }
    }

    bool enableEquipmentPosition;
    public bool EnableEquipmentPosition
    {
        get { return enableEquipmentPosition; }
        set { SetProperty(ref enableEquipmentPosition, value, "EnableEquipmentPosition"); }
    }

    string gradeImageName;
    public string GradeImageName
    {
        get { return gradeImageName; }
        set { SetProperty(ref gradeImageName, value, "GradeImageName"); }
    }

    string imgaeGradeBgName;
    public string ImgaeGradeBgName
    {
        get { return imgaeGradeBgName; }
        set { SetProperty(ref imgaeGradeBgName, value, "ImgaeGradeBgName"); }
    }

    string iconName;
    public string IconName
    {
        get { return iconName; }
        set { SetProperty(ref iconName, value, "IconName"); }
    }

    /// <summary>
    /// Returns 0 when no mission record was given, otherwise that record's TargetValue.
    /// </summary>
    public int UnlockPositionCondition
    {
        get {
            if(nestUnlockMissionData == null)
            {
                return 0;
            }

            return nestUnlockMissionData.TargetValue;

        }
    }

    /// <summary>
    /// Starts as a new instance, so subscribers can attach without checking for null.
    /// </summary>
    BooleanEvent unlockInitiativeSkillEvent = new BooleanEvent();
    public BooleanEvent UnlockInitiativeSkillEvent
    {
        get { return unlockInitiativeSkillEvent; }
        set { SetProperty(ref unlockInitiativeSkillEvent, value, "UnlockInitiativeSkillEvent"); }
    }

    public EquipmentSlotItem()
    {
        Reset();
    }


    /// <summary>
    /// This constructor does not call Reset, so the display fields keep their type defaults until
    /// SetEquipmentSlotItemInfo or Reset runs.
    /// </summary>
    public EquipmentSlotItem(FeatureUnlockMissionData missionData)
    {
        nestUnlockMissionData = missionData;
    }

    /// <summary>
    /// Null empties the slot. The non-null path never touches ImgaeGradeBgName, so that field keeps
    /// whatever value Reset last gave it.
    /// </summary>
    public void SetEquipmentSlotItemInfo(EquipmentItemModel model)
    {
        if(model == null)
        {
            Reset();
            return;
        }

        EnableEmptyBg = false;
        EnableEquipmentPosition = true;
        GradeImageName = model.GradeImageName;
        IconName = model.IconName;
    }

    /// <summary>
    /// Empty state: the placeholder background is on, the position is hidden, and all three image
    /// names are set to "bg_t".
    /// </summary>
    public void Reset()
    {
        EnableEmptyBg = true;
        EnableEquipmentPosition = false;
        GradeImageName = "bg_t";
        ImgaeGradeBgName = "bg_t";
        IconName = "bg_t";
    }
}
