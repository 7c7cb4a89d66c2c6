/*
 * While active, its trigger enlarges coins marked effectByDoubleEffect to 1.5 times their size,
 * flags them isDoubleScale and plays a particle burst at each one. On add, the timed duration gets
 * DoubleCoinExtraDuration on top of the scaled base and the detect collider is switched on.
 * Combining and ModifyDuration follow the same saved-timer scheme as DangerConvertEffect, except
 * that a combine caps the time left at 999 seconds.
 */
using UnityEngine;

public class DoubleCoinEffect : BaseEffect, IEffectCombinable
{
    const string effectName = "DoubleCoinEffect";
    public ParticleSystem fx;
    public GameObject detectCollider;
    public Vector3 fxOffset;
    bool combined = false;
    float timerBeforeCombined = 0f;

    public override string EffectName
    {
        get { return effectName; }
    }

    public override void ModifyValue(float newValue)
    {
    }

    public override Gravity.IxvoVia.ModifyDataType ExtraDurationType
    {
        get { return Gravity.IxvoVia.ModifyDataType.DoubleCoinExtraDuration; }
    }

    public override void OnAddEffect()
    {
        base.OnAddEffect();

        GameData gd = GameData.Instance;
        if (gd != null && EffectDuration != 0f)
        {
            EffectDuration += gd.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.DoubleCoinExtraDuration);
            CurrentTimer = EffectDuration;
        }
        // The collider is enabled only after the timer has been set up.
        EnableCollider();
    }

    public override void OnRemoveEffect()
    {
        base.OnRemoveEffect();

        // The particle system is destroyed on its own because PlayFx unparents it, so destroying
        // the effect's object would leave it behind.
        Destroy(fx.gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Collectable"))
        {
            return;
        }

        CoinItem coin = other.attachedRigidbody.GetComponent<CoinItem>();
        // Only coins that opt in are doubled; others pass through unchanged.
        if (coin == null || !coin.effectByDoubleEffect)
        {
            return;
        }
        coin.isDoubleScale = true;
        coin.transform.localScale = Vector3.one * 1.5f;
        PlayFx(coin.transform.position + fxOffset);

    }

    public void PlayFx(Vector3 position)
    {
        // A single particle system is reused: it is detached so it stays where the coin was, then
        // cleared and replayed for each coin.
        fx.transform.SetParent(null);
        fx.transform.position = position;
        fx.Clear();
        fx.gameObject.SetActive(true);
        fx.Play();
    }

    public void EnableCollider()
    {
        if (detectCollider != null)
        {
            detectCollider.SetActive(true);
        }
    }

    public bool CombineEffect(BaseEffect other)
    {
        combined = true;
        timerBeforeCombined = CurrentTimer;
        // For example, 995 seconds left plus another effect of 10 gives 999, not 1005.
        CurrentTimer = Mathf.Clamp(CurrentTimer + other.EffectDuration, 0f, 999f);
        EffectDuration = CurrentTimer;
        return true;
    }

    public override void ModifyDuration(float newDuration)
    {
        if(!combined)
        {
            base.ModifyDuration(newDuration);
            return;
        }
        GameData gd = GameData.Instance;
        if (gd != null)
        {
            newDuration *= gd.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.EffectDurationScale);
        }
        CurrentTimer = Mathf.Clamp(timerBeforeCombined + newDuration, 0f, float.MaxValue);
        EffectDuration = CurrentTimer;
    }
}
