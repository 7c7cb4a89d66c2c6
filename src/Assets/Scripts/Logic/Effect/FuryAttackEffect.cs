/*
 * A timed attack effect whose attack box, once started, reports the player as the damage sender;
 * removal runs the base cleanup and ModifyValue ignores its argument.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class FuryAttackEffect : BaseEffect {
    const string effectName = "FuryAttackEffect";

    public AttackBox attackBox;

    public override string EffectName { get { return effectName; } }

    void Start() {
        attackBox.damage.sender = PlayerController.Instance.gameObject;
    }

    public override void OnRemoveEffect() {
        base.OnRemoveEffect();

        TaskViewModel taskViewModel = TaskViewModel.Instance;
    }

    public override void ModifyValue(float newValue) {
    }
}
