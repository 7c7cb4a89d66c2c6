/*
 * While active, coins entering its trigger have their value multiplied by value and take its
 * material. When added with a timer, the duration gets CoinUpgradeExtraDuration on top of the
 * scaled base. Combining adds half of the other effect's duration to the time left.
 */
using Gravity.DataBinding;
using UnityEngine;

public class CoinUpgradeEffect : BaseEffect, IEffectCombinable
{
    const string effectName = "CoinUpgradeEffect";
    public int value;
    public Material material;

    public override string EffectName
    {
        get { return effectName; }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Collectable"))
        {
            return;
        }

        CoinItem coin = other.attachedRigidbody.GetComponent<CoinItem>();
        if (coin == null)
        {
            return;
        }

        // A coin entering the trigger more than once is multiplied each time.
        coin.value *= value;

        MeshRenderer mR = other.GetComponentInChildren<MeshRenderer>();
        if (material != null && mR != null)
        {
            mR.sharedMaterial = material;
        }
    }

    public override void OnAddEffect()
    {
        base.OnAddEffect();

        GameData gd = GameData.Instance;
        if (gd != null && EffectDuration != 0f)
        {
            EffectDuration += gd.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.CoinUpgradeExtraDuration);
            CurrentTimer = EffectDuration;
        }
    }

    public bool CombineEffect(BaseEffect other)
    {
        // For example, another effect of 8 seconds adds 4 seconds. EffectDuration is not raised,
        // so DownCountRatio stays clamped at 1 until the timer falls below it.
        CurrentTimer += other.EffectDuration / 2;
        return true;
    }

    public override void ModifyValue(float newValue)
    {
        // The cast truncates, so 2.9 becomes 2.
        value = (int)newValue;
    }
}
