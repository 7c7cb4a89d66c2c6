using UnityEngine;

public class DecreaseMinionDifficultyEffect : BaseEffect
{
    const string effectName = "DecreaseMinionDifficultyEffect";
    public float decreaseScale = .5f;

    public override string EffectName
    {
        get { return effectName; }
    }

    public override void OnAddEffect()
    {
        base.OnAddEffect();

        // Example: decreaseScale 0.5 sets the difficulty factor to 0.5. Removal restores it to 1.
        TaskViewModel.Instance.ResetTaskModelDifficulty(1 - decreaseScale);
    }

    public override void OnRemoveEffect()
    {
        base.OnRemoveEffect();

        TaskViewModel.Instance.ResetTaskModelDifficulty(1);
    }

    public override void ModifyValue(float newValue)
    {
        // The new scale takes effect immediately, not only on the next add.
        decreaseScale = newValue;

        TaskViewModel.Instance.ResetTaskModelDifficulty(1 - decreaseScale);
    }
}
