/*
 * Changes one game-data parameter while the effect lasts. OnAddEffect registers the effect with
 * GameData as a modifier and extends its duration, Modify adds value to the parameter or
 * multiplies it by value, and OnRemoveEffect unregisters the effect. While active, its trigger
 * also flags matching collectables it touches for doubled scale. Merging and later duration
 * changes follow the same timer rules as the other combinable effects.
 */
using UnityEngine;
using Gravity.IxvoVia;

/// <summary>
/// 除分数之外的数值增减效果。强化跳跃，加速等。
/// </summary>
public class ScoreModifyEffect : BaseEffect, IDataModifier, IEffectCombinable, IParaModifiable
{
    private const string effectName = "ModifyEffect";
    public enum OprationType
    {
        Add,
        Multiple
    }
    public OprationType oprationType;
    public ModifyDataType modifyType;
    public float value;
    //合并有效次数
    private bool combined = false;
    private float timerBeforeCombined;
    public override string EffectName
    {
        get
        {
            // Hp gets a fixed name; the other types give names such as "ScoreScaleModifyEffect".
            if(modifyType == ModifyDataType.Hp)
            {
                return "HPModifyEffect";
            }
            return modifyType.ToString() + effectName;
        }
    }
    public override ModifyDataType ExtraDurationType
    {
        get
        {
            if (modifyType == ModifyDataType.ScoreScale)
                return ModifyDataType.ScoreScaleExtraDuration;
            if (modifyType == ModifyDataType.CoinScale)
                return ModifyDataType.CoinUpgradeExtraDuration;
            return base.ExtraDurationType;
        }
    }

    #region Interface
    /// <summary>
    /// Example: a current value of 1 and a value of 2 give 3 with Add or 2 with Multiple; any other
    /// operation leaves the parameter unchanged.
    /// </summary>
    public void Modify(GameDataSourceModel sourceModel)
    {
        float currentValue = sourceModel.GetFloatParameter(modifyType);
        if (oprationType == OprationType.Add)
        {
            sourceModel.SetFloatParameter(currentValue + value, modifyType);
        }else if(oprationType == OprationType.Multiple)
        {
            sourceModel.SetFloatParameter(currentValue * value, modifyType);
        }
    }
    public override void OnRemoveEffect()
    {
        base.OnRemoveEffect();
        if (GameData.Instance)
        {
            GameData.Instance.RemoveModifier(this);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Collectable"))
        {
            return;
        }

        // The CollectableItem is read from the collider's rigidbody, not from the collider itself.
        var item = other.attachedRigidbody.GetComponent<CollectableItem>();

        // Score and coin multipliers affect only their own kind of item; other modify types mark
        // any collectable.
        if (modifyType == ModifyDataType.ScoreScale && !(item is ScoreItem))
        {
            return;
        }
        if(modifyType == ModifyDataType.CoinScale && !(item is CoinItem))
        {
            return;
        }
        var anim = item.GetComponentInChildren<Animator>();
        anim.SetTrigger("Scale");
        item.isDoubleScale = true;
    }


    #endregion


    public override void OnAddEffect()
    {
        base.OnAddEffect();
        if (GameData.Instance)
        {
            GameData.Instance.AddModifier(this);
        }
        GameData gameData = GameData.Instance;
        // A zero duration skips the extra time and the timer restart.
        if (gameData && (EffectDuration != 0))
        {
            if (modifyType == ModifyDataType.ScoreScale)
            {

                EffectDuration += gameData.dataSource.GetFloatParameter(ModifyDataType.ScoreScaleExtraDuration);
            }
            else if(modifyType == ModifyDataType.CoinScale)
            {
                EffectDuration += gameData.dataSource.GetFloatParameter(ModifyDataType.CoinScaletExtraDuration);
            }
            CurrentTimer = EffectDuration;
        }
    }

    /// <summary>
    /// Asks GameData to Refresh after the value changes; without a GameData only the field is
    /// updated.
    /// </summary>
    public override void ModifyValue(float newValue)
    {
        value = newValue;
        if(GameData.Instance)
        GameData.Instance.Refresh();
    }

    #region IEffectCombinable 接口实现
    /// <summary>
    /// Remaining time plus the other's duration, capped at 999, becomes the full duration, e.g. 4 +
    /// 10 = 14.
    /// </summary>
    public bool CombineEffect(BaseEffect other)
    {
        combined = true;
        timerBeforeCombined = CurrentTimer;
        CurrentTimer += other.EffectDuration;
        CurrentTimer = Mathf.Clamp(CurrentTimer, 0, 999);//一个很长的时间，避免回复之前的时长
        EffectDuration = CurrentTimer;
        return true;
    }
    /// <summary>
    /// After a merge, the new duration is scaled by EffectDurationScale and added to the timer
    /// saved at merge time, e.g. 4 + 10 × 2 = 24.
    /// </summary>
    public override void ModifyDuration(float newDuration)
    {
        if (!combined)
        {
            base.ModifyDuration(newDuration);
        }
        else
        {
            GameData gameData = GameData.Instance;
            if (gameData)
            {
                newDuration *= gameData.dataSource.GetFloatParameter(ModifyDataType.EffectDurationScale);
            }
            CurrentTimer = CurrentTimer = Mathf.Clamp(timerBeforeCombined + newDuration, 0, float.MaxValue); ;

            EffectDuration = CurrentTimer;
        }
    }
    #endregion
}
