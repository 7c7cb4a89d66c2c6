/*
 * A one-shot skill that, when taken, adds an "AttackPointModifyEffect" through ItemEffectManager
 * and sets that effect's duration and value from this component's fields. Cancelling removes the
 * stored effect while it is still running.
 */
using UnityEngine;
using Gravity.DataBinding;

/// <summary>
/// 攻击力200%技能
/// </summary>
public class AttackPointSkill : BaseSkill, ICancelableSkill {
    const string skillName = "AttackPointSkill";
    /// <summary>
    /// ModifyValue writes this duration, not attackPointAdd.
    /// </summary>
    public float attackPointDuration;
    public float attackPointAdd = 1f;

    BaseEffect effect;

    public override void TakeSkill() {
        base.TakeSkill();
        ItemEffectManager manager = ItemEffectManager.Instance;
        if (manager) {
            // Without an ItemEffectManager, only the base bookkeeping runs.
            effect = manager.AddEffect ("AttackPointModifyEffect", EffectDisplayType.Collected, false);
            // The icon is set on every returned effect, but duration and value are set only when
            // the effect implements IParaModifiable.
            var modifableSpeedUp = effect as IParaModifiable;
            effect.IconName = ConstIconName;
            if (modifableSpeedUp != null) {
                modifableSpeedUp.ModifyDuration (attackPointDuration);
                modifableSpeedUp.ModifyValue (attackPointAdd);
            }
        }
    }

    #region implemented abstract members of BaseSkill

    public override string SkillName {
        get {
            return skillName;
        }
    }

    public override void ModifyValue(float newValue) {
        attackPointDuration = newValue;
    }

    #endregion

    /// <summary>
    /// OnAwake builds TakeSkillCommand, which the UI binds to.
    /// </summary>
    void Awake() {
        OnAwake();
    }

    #region ICancelableSkill implementation

    /// <summary>
    /// Acts only on the effect from the last TakeSkill; an expired one is left alone.
    /// </summary>
    public void CancelSkill() {
        if (effect != null && !effect.IsTimeEnd) {
            ItemEffectManager.Instance.RemoveEffect (effect);
        }
    }

    #endregion
}
