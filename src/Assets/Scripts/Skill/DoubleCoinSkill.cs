/*
 * On use, adds a double coin effect lasting coinScaleDuration and labelled with this skill's icon,
 * and keeps it so that CancelSkill can end it before it runs out.
 */
using Gravity.IxvoVia;
using UnityEngine;

public class DoubleCoinSkill : BaseSkill, ICancelableSkill
{
    private const string skillName = nameof(DoubleCoinSkill);

    //金币倍率持续时间
    public float coinScaleDuration;

    private BaseEffect effect;
    public override void TakeSkill()
    {
        base.TakeSkill();

        var effectManager = ItemEffectManager.Instance;
        if (effectManager)
        {
            effect = effectManager.AddEffect(EffectType.DoubleCoinEffect.ToString(), EffectDisplayType.Collected, false);
            var para = effect as IParaModifiable;
            // The icon name goes on the effect before its duration is set, and is applied even if
            // the duration cannot be changed.
            effect.IconName = ConstIconName;
            if (para != null)
            {
                para.ModifyDuration(coinScaleDuration);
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
        // Only later uses pick up the new duration; a running effect is untouched.
        coinScaleDuration = newValue;
    }

    private void Awake()
    {
        OnAwake();
    }
    

    public void CancelSkill()
    {
        // An effect that has already ended, or was never added, is not removed again.
        if (effect != null && !effect.IsTimeEnd)
        {
            ItemEffectManager.Instance.RemoveEffect(effect);
        }
    }
}
