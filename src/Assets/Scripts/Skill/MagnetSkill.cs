/*
 * Grants a timed magnet effect through ItemEffectManager, with its duration set by ModifyValue,
 * and can cancel that effect early. Only the most recent effect is kept, so CancelSkill affects
 * only the last activation.
 */
using UnityEngine;

public class MagnetSkill : BaseSkill , ICancelableSkill
{
	const string skillName = "MagnetSkill";
	public float magnetDuration = 0;
	BaseEffect effect;
	
	public override void TakeSkill()
	{
		base.TakeSkill();
		ItemEffectManager itemEffectManager = ItemEffectManager.Instance;
		
		if (itemEffectManager)
		{
			// Skipped when no ItemEffectManager exists, so effect stays as it was.
			effect = itemEffectManager.AddEffect("MagnetEffect", EffectDisplayType.Collected, false);
			var paraModifiable = effect as IParaModifiable;
            effect.IconName = ConstIconName;
			if (paraModifiable != null)
				paraModifiable.ModifyDuration(magnetDuration);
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
		magnetDuration = newValue;
	}

	void Awake()
	{
		OnAwake();
	}

	public void CancelSkill()
	{
		// An effect whose time has already ended is left for the manager to clear.
		if (effect != null && !effect.IsTimeEnd)
		{
			ItemEffectManager.Instance.RemoveEffect(effect);
		}
	}
}
