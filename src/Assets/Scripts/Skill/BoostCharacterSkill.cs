/*
 * Character skill whose own duration is only its animation. When it ends, it sets the player's
 * boost effect override and adds a boost player-state effect lasting effectDuration.
 */
using Gravity.IxvoVia;
using UnityEngine;

public class BoostCharacterSkill : BaseCharacterSkill
{
    public override string SkillName
    {
        get
        {
            return skillName;
        }
    }
    private void Awake()
    {
        base.OnAwake();
    }
    public override void ModifyValue(float newValue)
    {
        // newValue goes to the boost effect that follows the skill, while the skill itself is held
        // to animationTime.
        effectDuration = newValue;

        skillDuration = animationTime;
    }

    protected override bool CheckExtraDuration(ref float duration)
    {
        // Reports effectDuration as the extra duration and always returns true.
        duration = effectDuration;

        return true;
    }

    protected override void OnCharacterSkillEnd()
    {
        var effectManager = ItemEffectManager.Instance;

        // Assigned before the effect is added, even when no effect manager exists.
        PlayerController.Instance.boostController.runningTimeBoostFx = overrideFx;
        if (effectManager)
        {
            var effect = effectManager.AddEffect(EffectType.BoostPlayerStateEffect.ToString(), EffectDisplayType.None
                , false);

            var para = effect as IParaModifiable;
            if (para != null)
            {
                para.ModifyDuration(effectDuration);
            }
        }
    }

    private readonly string skillName = nameof(BoostCharacterSkill);

    public AttackBox attackBox;

    public float animationTime;

    //技能提速特效，作为一个示例
    public ParticleSystem overrideFx;

    private float effectDuration;
}
