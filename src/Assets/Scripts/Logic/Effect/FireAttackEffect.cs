/*
 * A named timed effect with no behaviour of its own; ModifyValue ignores its argument.
 */
using UnityEngine;

public class FireAttackEffect : BaseEffect {
    private const string effectName = "FireAttackEffect";

    public override string EffectName { get { return effectName; } }

    public override void ModifyValue(float newValue) {
    }
}
