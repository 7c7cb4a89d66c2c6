/*
 * While active, any non-boss enemy entering its trigger with one of enemyTags is turned into a
 * coin with an effect, told to Kill itself, and the camera shakes. On add, the timed duration gets
 * DangerConvertExtraDuration on top of the scaled base. CombineEffect and ModifyDuration work as a
 * pair: a combine saves the time left, and a later ModifyDuration rebuilds the total from that
 * saved value instead of restarting the timer.
 */
using UnityEngine;

public class DangerConvertEffect : BaseEffect, IEffectCombinable
{
    const string effectName = "DangerConvertEffect";
    public GameObject collectablePrefab;
    public GameObject fx;
    public Vector3 offset;
    public string[] enemyTags;
    bool combined = false;
    float timerBeforeCombined = 0f;

    public override string EffectName
    {
        get { return effectName; }
    }

    public override Gravity.IxvoVia.ModifyDataType ExtraDurationType
    {
        get { return Gravity.IxvoVia.ModifyDataType.DangerConvertExtraDuration; }
    }

    void OnTriggerEnter(Collider other)
    {
        bool shouldReturn = true;
        // The collider passes if its tag matches any entry; an empty enemyTags array ignores
        // everything.
        for (int i = 0; i < enemyTags.Length; i++)
        {
            if (other.CompareTag(enemyTags[i]))
            {
                shouldReturn = false;
                break;
            }
        }
        
        if(shouldReturn)
        {
            return;
        }

        IEnemy enemy = other.GetComponent<IEnemy>();
        // Boss battle elements are not converted even when their tag matches.
        if (enemy == null || enemy is IBossBattleElement)
            return;

        CollectableItemSpawner.Instance.SpawnCoin(collectablePrefab, other.transform.position + offset, true);
        ParticlePool.Instance.CreateFx(fx, other.transform.position, fx.transform.rotation);

        // Kill is sent by message so enemies without a Kill receiver raise no error.
        other.SendMessage("Kill", null, SendMessageOptions.DontRequireReceiver);

        if (CameraEffectManager.GetInstance())
        {
            CameraEffectManager.GetInstance().StartEffect("ShakeCameraEffect", null);
        }
    }

    public override void OnAddEffect()
    {
        base.OnAddEffect();

        GameData gd = GameData.Instance;
        if (gd != null && EffectDuration != 0f)
        {
            EffectDuration += gd.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.DangerConvertExtraDuration);
            CurrentTimer = EffectDuration;
        }
    }

    public override void ModifyValue(float newValue)
    {
    }

    public bool CombineEffect(BaseEffect other)
    {
        // The time left before the merge is kept so ModifyDuration can redo the sum with a scaled
        // duration.
        combined = true;
        timerBeforeCombined = CurrentTimer;
        // For example, 3 seconds left plus another effect of 10 gives 13. EffectDuration is set to
        // match, so the ratio restarts at 1.
        CurrentTimer = Mathf.Clamp(CurrentTimer + other.EffectDuration, 0, float.MaxValue);
        EffectDuration = CurrentTimer;
        return true;
    }

    public override void ModifyDuration(float newDuration)
    {
        // Once combined, the flag is never cleared, so every later ModifyDuration takes the
        // combined path.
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
        // For example, 3 seconds saved plus a scaled 12 gives 15. This replaces the other effect's
        // unscaled duration that CombineEffect had added.
        CurrentTimer = Mathf.Clamp(timerBeforeCombined + newDuration, 0, float.MaxValue);
        EffectDuration = CurrentTimer;
    }
}
