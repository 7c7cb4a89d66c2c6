/*
 * Extends a skill model with a display state and wraps the inherited SkillDescInfo in a rich-text
 * color tag chosen by that state. An owned effect gets one color, the next effect another, and any
 * other state gets no tag.
 */
using Gravity.DataBinding;
using Gravity.DataBinding.Converter;
using Gravity.IxvoVia;
using UnityEngine;

public class RunesEffectModel : AbilitySkillModel {
    const string OwnEffectColor = "#FDFF3DFF";
    const string NextEffectColor = "#52FFC0FF";

    internal int unlockLevel;

    RunesEffectState effectState;

    public RunesEffectModel(AbilitySkillInfoItemData data, RunesEffectState state)
        : base(data) {
        EffectState = state;
    }

    public RunesEffectState EffectState {
        get { return effectState; }
        set {
            // ColoredSkillDescInfo depends on the state, so it is re-announced, but only when
            // SetProperty reports a change.
            if (SetProperty(ref effectState, value, "EffectState")) {
                NotifyPropertyChanged("ColoredSkillDescInfo");
            }
        }
    }

    public string ColoredSkillDescInfo {
        get {
            switch (effectState) {
                case RunesEffectState.CurrentOwn:
                    return string.Format("<color={0}>{1}</color>", OwnEffectColor, SkillDescInfo);
                case RunesEffectState.NextEffect:
                    return string.Format("<color={0}>{1}</color>", NextEffectColor, SkillDescInfo);
                default:
                    return SkillDescInfo;
            }
        }
    }
}
