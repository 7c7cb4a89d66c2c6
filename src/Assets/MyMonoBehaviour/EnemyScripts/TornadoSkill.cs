/*
 * Runs a timed area attack. Taking the skill turns on attackBox and adds a double-score effect
 * with its fx hidden, and ending the skill turns both off again. Each object the box hits goes
 * through DamageEvent: dead enemies add bonus score, and every hit is passed to OnDamagedTarget.
 * ModifyValue lengthens durations by a data-driven extra.
 */
using UnityEngine;
using System.Collections.Generic;
using Gravity.IxvoVia;

public class TornadoSkill : BaseCharacterSkill {

    private readonly string skillName = "TornadoSkill";

    public override string SkillName
    {
        get { return skillName; }
    }

    public AttackBox attackBox;
    private List<BaseEffect> effects = new List<BaseEffect>();
    void Awake()
    {
        // The box stays off until the skill is taken. Damage it deals names the player object as
        // its sender.
        attackBox.SetEnable(false);
        attackBox.damage.sender = PlayerController.Instance.gameObject;
        OnAwake();
        attackBox.DamageEvent += DamageEvent;
    }

    protected override void OnTakeCharacterSkill()
    {
        attackBox.SetEnable(true);
        if (GameAudioManager.GetInstance())
        {
           
        }
         var doubleScore = ItemEffectManager.Instance.AddEffect("DoubleScoreEffect", EffectDisplayType.None, false);
        doubleScore.ModifyDuration(0f);
        // Effects added by each take are tracked so that OnCharacterSkillEnd can remove all of
        // them.
        effects.Add(doubleScore);
        DoubleScoreEffect doubleScoreEffect = doubleScore as DoubleScoreEffect;
        if (doubleScoreEffect)
        {
            doubleScoreEffect.DisableFx();
        }
    }

    protected override void OnCharacterSkillEnd()
    {
        attackBox.SetEnable(false);
        if (GameAudioManager.GetInstance())
        {
          
        }
        foreach(var item in effects)
        {
            ItemEffectManager.Instance.RemoveEffect(item);
        }
        effects.Clear();
    }

    void DamageEvent(GameObject other)
    {
        IEnemy enemy = other.GetComponent<IEnemy>();

        GameData data = GameData.Instance;

        if (enemy != null && enemy.IsDead && data)
        {
            // Example: with SkillExtraScoreScale 0.2, a killed enemy adds 1.2 times its converted
            // score.
            data.Score += GameData.CalculateFloatScore(enemy.Score) *
                          (1 + data.dataSource.GetFloatParameter(ModifyDataType.SkillExtraScoreScale));
        }

        IDamageable damageable = other.GetComponent<IDamageable>();

        OnDamagedTarget(damageable);
    }

    public override void ModifyValue(float newDuration)
    {
        GameData data = GameData.Instance;

        if (data)
        {
            // Example: a requested duration of 5 with an extra of 2 passes 7 to the base.
            newDuration += data.dataSource.GetFloatParameter(ModifyDataType.SkillExtraDuration);
        }

        base.ModifyValue(newDuration);
    }
}
