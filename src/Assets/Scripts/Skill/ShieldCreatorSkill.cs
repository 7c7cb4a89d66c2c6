/*
 * Grants a shield effect through ItemEffectManager, with its duration set by ModifyValue, and can
 * cancel it early. Only the most recent effect is tracked.
 */
using UnityEngine;

public class ShieldCreatorSkill : BaseSkill, ICancelableSkill
{
	const string skillName = "ShieldCreatorSkill";
	public float shiledDuration = 0; 
	BaseEffect effect;

	public override string SkillName
	{
		get
		{
			return skillName;
		}
	}

	public override void TakeSkill()
	{
		base.TakeSkill();
        
	    ItemEffectManager itemEffectManager = ItemEffectManager.Instance;

        if (itemEffectManager)
        {
            // Without an ItemEffectManager nothing is added and effect keeps its previous value.
            effect = itemEffectManager.AddEffect("ShieldEffect", EffectDisplayType.Collected, false);			
			var paraModifiable = effect as IParaModifiable;
			effect.IconName = ConstIconName;
			if (paraModifiable != null)
				paraModifiable.ModifyDuration(shiledDuration);
        }
    }

	void Awake()
	{
		OnAwake();
	}

	public override void ModifyValue(float newValue)
	{
		shiledDuration = newValue;
	}

	public void CancelSkill()
	{
		// A shield whose time has ended is not removed again.
		if (effect != null && !effect.IsTimeEnd)
		{
			ItemEffectManager.Instance.RemoveEffect(effect);
		}
	}
}
