/*
 * Keeps a shield on the player until it is hit. OnAddEffect extends its duration, starts its sound
 * and glow, and registers the effect on PlayerController. HandleDamage cuts the remaining time to
 * delayBrokenTime, plays the break fx, records how long the shield lived and stops its sound.
 * Another shield pickup merges into this one and restores the glow.
 */
using UnityEngine;

using Gravity.IxvoVia;

/// <summary>
/// 护盾效果
/// </summary>
public class ShieldEffect : BaseEffect, IEffectCombinable
{
    public float delayBrokenTime;
    public float invicinbleTime;
    public GameObject glowFx;
    public ParticleSystem brokenFx;

    /// <summary>
    /// Seconds since the shield was added, summed in OnUpdate and reported as the shield KPI on
    /// damage.
    /// </summary>
    float ownTime;
    private readonly string effectName = "ShieldEffect";

    //合并有效次数
    private bool combined = false;
    private float timerBeforeCombined;
    public override string EffectName
    {
        get { return effectName; }
    }
    public override ModifyDataType ExtraDurationType
    {
        get{ return ModifyDataType.ShieldExtraDuration;}
    }
    public override void OnAddEffect()
    {
        base.OnAddEffect();
        GameData gameData = GameData.Instance;
        if (gameData && (EffectDuration != 0))
        {
            ///应用额外效果时间
            EffectDuration += gameData.dataSource.GetFloatParameter(ModifyDataType.ShieldExtraDuration);
            CurrentTimer = EffectDuration;
            if (GameAudioManager.GetInstance())
            {
                GameAudioManager.GetInstance().PlayMultipleAudio(AudioName.Shield, this);
            }
        }
        PlayerController.Instance.shieldEffect = this;
        glowFx.SetActive(true);
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        ownTime += Time.deltaTime;

    }
    public void HandleDamage()
    {
        // Both the duration and the timer become delayBrokenTime, so the effect ends that many
        // seconds after the hit, with the countdown shown.
        EffectDuration = delayBrokenTime;
        CurrentTimer = delayBrokenTime;
        DisplayCount = true;
        glowFx.SetActive(false);
        ParticleSystemPlayHelper.PlayFx(brokenFx, true);

        TaskViewModel task = TaskViewModel.Instance;
        if (task)
        {
            task.AddData(ownTime, KPIType.ShiledDuration);
        }
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().StopMultipleAudio(AudioName.Shield, this);
        }
    }

    public bool CombineEffect(BaseEffect other)
    {
        combined = true;
        timerBeforeCombined = CurrentTimer;
        CurrentTimer = Mathf.Clamp(CurrentTimer + other.EffectDuration, 0, 999);//一个很长的时间，避免回复之前的时长
        EffectDuration = CurrentTimer;
        // Registering again and turning the glow back on lets a new pickup revive a shield whose
        // glow damage switched off.
        PlayerController.Instance.shieldEffect = this;
        glowFx.SetActive(true);
        return true;
    }

    /// <summary>
    /// After a merge, the scaled new duration is added to the timer saved at merge time.
    /// </summary>
    public override void ModifyDuration(float newDuration)
    {
        if (!combined)
        {
            base.ModifyDuration(newDuration);
        }
        else
        {
            GameData gameData = GameData.Instance;
            if (gameData)
            {
                newDuration *= gameData.dataSource.GetFloatParameter(ModifyDataType.EffectDurationScale);
            }
            CurrentTimer = CurrentTimer = Mathf.Clamp(timerBeforeCombined + newDuration, 0, float.MaxValue); ;

            EffectDuration = CurrentTimer;
        }
    }
}
