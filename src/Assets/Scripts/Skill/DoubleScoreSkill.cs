/*
 * On use, adds a double score effect lasting scoreScaleDuration and labelled with this skill's
 * icon, keeping a reference so that CancelSkill can stop it early.
 */
using Gravity.IxvoVia;
using UnityEngine;

public class DoubleScoreSkill : BaseSkill,ICancelableSkill
{
    private const string skillName = nameof(DoubleScoreSkill);

    //倍率持续时间
    public float scoreScaleDuration;

    private BaseEffect effect;
    public override void TakeSkill()
    {
        base.TakeSkill();

        var effectManager = ItemEffectManager.Instance;
        if (effectManager)
        {
            effect = effectManager.AddEffect(EffectType.DoubleScoreEffect.ToString(), EffectDisplayType.Collected, false);
            // The icon is assigned even when the effect does not accept a duration.
            effect.IconName = ConstIconName;
            var para = effect as IParaModifiable;
            if (para != null)
            {
                para.ModifyDuration(scoreScaleDuration);
            }
        }
    }

    public override string SkillName
    {
        get
        {
            return skillName;
        }
    }
    public override void ModifyValue(float newValue)
    {
        // Takes effect on the next TakeSkill; an effect already added keeps its original duration.
        scoreScaleDuration = newValue;
    }
    private void Awake()
    {
        OnAwake();
    }

    public void CancelSkill()
    {
        // Only a running effect is removed; a finished or missing one is skipped.
        if (effect != null && !effect.IsTimeEnd)
        {
            ItemEffectManager.Instance.RemoveEffect(effect);
        }
    }
}
