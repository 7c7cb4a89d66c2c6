/*
 * Grants one effect chosen at random, by EffectType name, through ItemEffectManager, with a shared
 * icon and a duration set by ModifyValue. CancelSkill removes that effect if it is still running.
 */
using System;
using Gravity.IxvoVia;
using UnityEngine;

public class RandomEffectSkill : BaseSkill , ICancelableSkill
{
	const string skillName = "RandomEffectSkill";
    public float effectDuration = 0;
    
    
    BaseEffect effect;

    public override void TakeSkill()
    {
        base.TakeSkill();

        ItemEffectManager itemEffectManager = ItemEffectManager.Instance;

        if (itemEffectManager)
        {
            // The int overload of Range excludes 18, so the values are 0 to 17 cast to EffectType,
            // and the enum's name is what is looked up.
            EffectType type = (EffectType) UnityEngine.Random.Range(0, 18);
            effect = itemEffectManager.AddEffect(type.ToString(), EffectDisplayType.Collected, false);
            // If the manager returns no effect for that name, no icon or duration is set and
            // effect stays null, so CancelSkill does nothing.
            if (effect == null)
            {
                return;
            }
            var paraModifiable = effect as IParaModifiable;
            effect.IconName = "icon_skill_15";
            if (paraModifiable != null)
                paraModifiable.ModifyDuration(effectDuration);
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
        effectDuration = newValue;
	}

	void Awake()
	{
		OnAwake();
	}

    public void CancelSkill()
    {
        if (effect != null && !effect.IsTimeEnd)
        {
            ItemEffectManager.Instance.RemoveEffect(effect);
        }
    }
}
