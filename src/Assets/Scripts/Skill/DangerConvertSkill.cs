/*
 * On use, adds a danger convert effect lasting effectDuration, gives it this skill's icon name,
 * and keeps a reference so that CancelSkill can remove it while it is still running.
 */
using Gravity.IxvoVia;
using UnityEngine;

public class DangerConvertSkill : BaseSkill,ICancelableSkill
{
    private const string skillName = nameof(DangerConvertSkill);

    public float effectDuration;

    private BaseEffect effect;

    public override void TakeSkill()
    {
        base.TakeSkill();

        var effectManager = ItemEffectManager.Instance;
        if (effectManager)
        {
            EffectType type = EffectType.DangerConvertEffect;
            effect = effectManager.AddEffect(type.ToString(), EffectDisplayType.Collected, false);

            var para = effect as IParaModifiable;
            // The icon is set on the effect itself, whether or not it accepts a duration.
            effect.IconName = ConstIconName;
            if (para != null)
            {
                para.ModifyDuration(effectDuration);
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
        // Affects only effects added by later TakeSkill calls.
        effectDuration = newValue;
    }
    private void Awake()
    {
        OnAwake();
    }   

    public void CancelSkill()
    {
        // Removes the effect only if it has not yet run out; otherwise nothing happens.
        if (effect != null && !effect.IsTimeEnd)
        {
            ItemEffectManager.Instance.RemoveEffect(effect);
        }
    }
}
