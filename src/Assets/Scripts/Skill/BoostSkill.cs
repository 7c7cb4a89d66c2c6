/*
 * On use, adds a boost player-state effect lasting boostDuration and keeps a reference to it so
 * that CancelSkill can remove it early.
 */
using Gravity.IxvoVia;
using UnityEngine;

public class BoostSkill : BaseSkill,ICancelableSkill
{
    public float boostDuration;

    private readonly string skillName = nameof(BoostSkill);

    private BaseEffect effect;

    public override string SkillName
    {
        get
        {
            return skillName;
        }
    }
    //更新技能数值

    public override void ModifyValue(float newValue)
    {
        // Changes only the duration used by the next TakeSkill; an effect that is already running
        // keeps the duration it was given.
        boostDuration = newValue;
    }

    public override void TakeSkill()
    {
        base.TakeSkill();

        var effectManager = ItemEffectManager.Instance;
        if (effectManager)
        {
            effect=effectManager.AddEffect(EffectType.BoostPlayerStateEffect.ToString(), 
                EffectDisplayType.Collected, false);
            var para = effect as IParaModifiable;
            if (para!=null)
            {
                para.ModifyDuration(boostDuration);
            }           
        }
    }

    private void Awake()
    {
        OnAwake();
    }

    public void CancelSkill()
    {
        // Only an effect that is still running is removed; one that has finished or was never
        // created is left alone.
        if (effect!=null&&!effect.IsTimeEnd)
        {
            ItemEffectManager.Instance.RemoveEffect(effect);
        }
    }
}
