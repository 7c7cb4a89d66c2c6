/*
 * Runs a timed player state such as boost, invincibility or giant form. OnAddEffect extends the
 * duration from game data, tells PlayerController the state began and starts the camera and
 * particle effects; Boost also adds a magnet effect. OnUpdate starts the flicker near the end,
 * drives the giant grow, hold and shrink sequence through FadeStateProperty, and reverts the
 * camera. OnRemoveEffect notifies the player and, except for Perfect and DeadBoost, restores
 * scale, input, magnet and camera. CombineEffect and ModifyDuration keep the timer consistent when
 * a second pickup merges in.
 */
using UnityEngine;
using Gravity.IxvoVia;

/// <summary>
/// 玩家状态类型的体积效果
/// </summary>
public class PlayerStateEffect : BaseEffect, IEffectCombinable {

    #region 效果配置
    private const string effectName = "PlayerStateEffect";
    /// <summary>
    /// Selects which branches run: the source of extra duration, whether removal cleans up, the
    /// giant scale fade, and the camera handling.
    /// </summary>
    public StateEffectType effectType;
    //怪物的体型
    public float gaintScaleFadeTime;
    public float gaintScale;
    public float gaintMoveSpeed;
    public AnimationCurve fadeCurve;
    public ParticleSystem fx;

    //相机状态变化参数
    public CameraRotateAroundEffect.RotateAroundArgs args;
    public CameraRotateEffect.RotateCameraArgs rotateArgs;
    public CameraFovEffect.FovEffectArgs fovArgs;
    #endregion
    #region 内部参数
    private FadeState fadeState = FadeState.None;
    public enum FadeState
    {
        None,
        FadeIn,
        Hold,
        FadeOut,
        Exit
    }
    /// <summary>
    /// Side effects run only on an actual change, so assigning the same state every frame does
    /// nothing. The giant sequence goes FadeIn (save speed, use gaintMoveSpeed, block input), then
    /// Hold (input back, saved speed restored), then FadeOut (block input, revert camera), then
    /// Exit.
    /// </summary>
    internal FadeState FadeStateProperty
    {
        get
        {
            return fadeState;
        }
        set
        {
            if(fadeState != value)
            {
                PlayerController player = PlayerController.Instance;
                fadeState = value;
                switch (fadeState)
                {
                    case FadeState.None:
                        break;
                    case FadeState.FadeIn:
                        // Saved here and restored on entering Hold, so the giant speed lasts only
                        // through the grow phase.
                        originalPlayerSpeed = player.MoveSpeed;
                        player.MoveSpeed = gaintMoveSpeed;
                        GameInput.Instance.EnableInput = false;
                        break;
                    case FadeState.FadeOut:
                        GameInput.Instance.EnableInput = false;
                        ApplyEndcameraEffect();
                        break;

                    case FadeState.Hold:
                        GameInput.Instance.EnableInput = true;
                        player.MoveSpeed = originalPlayerSpeed;
                        break;

                    case FadeState.Exit:
                        break;

                    default:
                        break;
                }
            }
        }
    }
    private float originalPlayerSpeed;
    private float fadeTimer = 0;
    private BaseEffect magnetEffect;
    private bool cameraEffectEnabled = false;

    #endregion

    #region 实现基类接口
    /// <summary>
    /// Perfect and DeadBoost return false, so OnRemoveEffect stops after the notify and fx steps
    /// and leaves scale, input, magnet and camera as they are.
    /// </summary>
    public override bool WillCancelOnSpecailState
    {
        get
        {
            return (effectType != StateEffectType.Perfect) && (effectType != StateEffectType.DeadBoost);
        }
    }
    public override ModifyDataType ExtraDurationType
    {
        get
        {
            if(effectType == StateEffectType.Perfect)
            	return ModifyDataType.PerfectExtraDuration;
            if(effectType == StateEffectType.Boost)
                return ModifyDataType.BoostExtraDuration;
            return base.ExtraDurationType;
        }
    }
    public override string EffectName
    {
        get
        {
            // Example: Boost gives "BoostPlayerStateEffect", so each state type gets its own name.
            return effectType.ToString() + effectName;
        }
    }
    public override void OnAddEffect()
    {
        base.OnAddEffect();
        // The fov duration is taken from EffectDuration before the extra time below is added.
        if (!fovArgs.disabled)
        {
            fovArgs.duration = EffectDuration;
        }
        GameData gameData = GameData.Instance;
        // A zero duration skips the extra time and leaves CurrentTimer untouched.
        if(gameData && (EffectDuration != 0))
        {
            if (effectType == StateEffectType.Boost)
            {
                //应用额外效果时间
                EffectDuration += gameData.dataSource.GetFloatParameter(ModifyDataType.BoostExtraDuration);
                // Boost brings its own magnet effect, with its fx hidden and the same total
                // duration; OnRemoveEffect removes it again unless it has since been combined with
                // another magnet.
                magnetEffect = ItemEffectManager.Instance.AddEffect("MagnetEffect");
                magnetEffect.effectFx.gameObject.SetActive(false);
                if (magnetEffect is IParaModifiable)
                {
                    (magnetEffect as IParaModifiable).ModifyDuration(EffectDuration);
                }
                if (GameAudioManager.GetInstance())
                {
                    GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Shoose);
                }

            }
            else if(effectType == StateEffectType.Invincible)
            {
                EffectDuration += gameData.dataSource.GetFloatParameter(ModifyDataType.InvincibleExtraDuration);
            }
            else if (effectType == StateEffectType.Perfect)
            {
				EffectDuration += gameData.dataSource.GetFloatParameter(ModifyDataType.PerfectExtraDuration);
            }
            else if(effectType == StateEffectType.Driving)
            {
                if (GameAudioManager.GetInstance())
                {
                }
            }
            else if(effectType == StateEffectType.Flying)
            {
                if (GameAudioManager.GetInstance())
                {
                }
            }
            // Restarts the countdown from the extended duration, e.g. 8 s plus 2 s extra gives 10
            // s.
            CurrentTimer = EffectDuration;
        }
        if (PlayerController.Instance)
        {
            PlayerController.Instance.EffectStartNotify(this, effectType);
        }
        if(effectType == StateEffectType.Gaint)
        {
            // Starts the grow phase; UpdateGaintScale then advances the state each frame.
            FadeStateProperty = FadeState.FadeIn;
        }
        ApplyBeginCameraEffect();
        if (fx)
        {
            fx.gameObject.SetActive(true);
            fx.Play();
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // flickerEnabled makes the flicker start once, when the remaining time first falls under
        // flickerTime.
        if((CurrentTimer < flickerTime) && !flickerEnabled)
        {
            flickerEnabled = true;
            PlayerController.Instance.flickerController.StartFlicker(flickerTime);
        }
        // The shrink starts once the remaining time is shorter than the fade length, so it
        // finishes about when the effect expires. A state still in FadeIn switches straight to
        // FadeOut, and Exit stops this from restarting it.
        if(effectType == StateEffectType.Gaint && 
            CurrentTimer < gaintScaleFadeTime &&
            FadeStateProperty != FadeState.Exit)
        {
            FadeStateProperty = FadeState.FadeOut;
        }
        UpdateGaintScale();
        // Non-giant types revert the camera once the remaining time drops under the manager's
        // resumeTime, and ApplyEndcameraEffect clears cameraEffectEnabled so this runs once. The
        // giant type does this on entering FadeOut instead.
        if(effectType != StateEffectType.Gaint && cameraEffectEnabled 
            && CurrentTimer < CameraEffectManager.GetInstance().resumeTime)
        {
            ApplyEndcameraEffect();
        }
    }
    public override void OnRemoveEffect()
    {
        base.OnRemoveEffect();
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().StopSingleAudio(AudioName.Shoose);
        }
        if(PlayerController.Instance)
        {
            PlayerController.Instance.EffectEndNotify(this, effectType);
        }
        if (fx)
        {
            fx.gameObject.SetActive(false);
        }
        if (!WillCancelOnSpecailState)
            return;
        PlayerController.Instance.transform.localScale = Vector3.one;
        GameInput.Instance.EnableInput = true;
        if (effectType == StateEffectType.Boost)
        {
            //Task
            TaskViewModel task = TaskViewModel.Instance;
            if (task)
            {
                // EffectDuration minus the remaining timer is how long the boost actually ran,
                // e.g. 10 - 3 = 7 s.
                task.AddData(EffectDuration - CurrentTimer, KPIType.BoostDuration);
            }
        }

        // magnetEffect is null for non-Boost types, and the cast yields null for anything that is
        // not a MagnetEffect, so no removal happens then.
        MagnetEffect magnet = magnetEffect as MagnetEffect;
        //非合并情况下移除
        //在没有其他磁铁效果的情况下移除
        if(magnet != null && !magnet.IsCombinedEffect())
            ItemEffectManager.Instance.RemoveEffect(magnetEffect);
        CameraEffectManager.GetInstance().ResumeCameraImmediately();
    }
    #endregion

    #region IEffectCombinable 接口实现
    //合并有效次数
    private bool combined = false;
    private float timerBeforeCombined;
    /// <summary>
    /// Folds a new pickup into this effect: the remaining time grows by the other's duration,
    /// capped at 999, and becomes the full duration, e.g. 3 s left plus 10 s gives 13. The timer
    /// from before the merge is kept for ModifyDuration.
    /// </summary>
    public bool CombineEffect(BaseEffect other)
    {
        combined = true;
        timerBeforeCombined = CurrentTimer;
        CurrentTimer += other.EffectDuration;
        CurrentTimer = Mathf.Clamp(CurrentTimer, 0, 999);//一个很长的时间，避免回复之前的时长
        EffectDuration = CurrentTimer;
        return true;
    }
    /// <summary>
    /// Before any merge, the base handles the change and the fov args are sent again. After a
    /// merge, the new duration is scaled by EffectDurationScale and added to the timer saved at
    /// merge time, e.g. 3 + 10 × 1.5 = 18.
    /// </summary>
    public override void ModifyDuration(float newDuration)
    {
        if (!combined)
        {
            base.ModifyDuration(newDuration);
            fovArgs.duration = EffectDuration;
            CameraEffectManager.GetInstance().ReApplyEffectArgs("FovEffect", fovArgs);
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
            fovArgs.duration = EffectDuration;
            CameraEffectManager.GetInstance().ReApplyEffectArgs("FovEffect", fovArgs);
        }
    }
    #endregion
    #region 逻辑
    /// <summary>
    /// Every branch leaves taskType at None, so each call records 1 under KPIType.None.
    /// </summary>
    private void UpdateTask()
    {
        TaskViewModel task = TaskViewModel.Instance;
        if (task)
        {
            KPIType taskType = KPIType.None;
            switch (effectType)
            {
                case StateEffectType.None:
                    break;
                case StateEffectType.Invincible:
                    break;
                case StateEffectType.Boost:
                    break;
                case StateEffectType.Perfect:
                    break;
                case StateEffectType.Gaint:
                    break;
                case StateEffectType.Driving:
                    break;
                case StateEffectType.Flying:
                    break;
                case StateEffectType.Spring:
                    break;
                case StateEffectType.DeadBoost:
                    break;
                default:
                    break;
            }
            
            task.AddData(1f, taskType);
        }
    }
    private void UpdateGaintScale()
    {
        // The scale on each axis is 1 + curve(t) × gaintScale, so curve 1 with gaintScale 2 gives
        // 3. The animation speed is passed -t while growing and t - 1 while shrinking.
        if(FadeStateProperty == FadeState.FadeIn)
        {
            //增大尺寸至正常
            fadeTimer += Time.deltaTime;
            float t = fadeTimer / gaintScaleFadeTime;
            PlayerController.Instance.transform.localScale = fadeCurve.Evaluate(t) * gaintScale * Vector3.one + Vector3.one;
            PlayerController.Instance.SetMoveAnimationSpeed(-t);
            // t can slightly exceed 1 on the frame that ends the phase; fadeTimer resets so the
            // next phase starts from 0.
            if(fadeTimer > gaintScaleFadeTime)
            {
                fadeTimer = 0;
                FadeStateProperty = FadeState.Hold;//保持
            }
        }else if (FadeStateProperty == FadeState.FadeOut)
        {
            //尺寸渐变还原为1
            fadeTimer += Time.deltaTime;
            float t = fadeTimer / gaintScaleFadeTime;
            // Evaluating at 1 - t plays the grow curve backwards, bringing the scale back to 1 at
            // t = 1.
            PlayerController.Instance.transform.localScale = fadeCurve.Evaluate(1 - t) * gaintScale * Vector3.one + Vector3.one;
            PlayerController.Instance.SetMoveAnimationSpeed(t -1);
            if (fadeTimer > gaintScaleFadeTime)
            {
                fadeTimer = 0;
                FadeStateProperty = FadeState.Exit;
            }
        }
    }
    /// <summary>
    /// 应用进入效果时相机的变化
    /// </summary>
    private void ApplyBeginCameraEffect()
    {
        CameraEffectManager cameraEffectManager = CameraEffectManager.GetInstance();
        cameraEffectManager.StartEffect("RotateAround", args);
        cameraEffectManager.StartEffect("RotateCameraEffect", rotateArgs);
        cameraEffectManager.StartEffect("FovEffect", fovArgs);
        cameraEffectEnabled = true;
    }

    /// <summary>
    /// 应用结束效果相机的状态变化
    /// </summary>
    private void ApplyEndcameraEffect()
    {
        // revert stays true on args afterwards, so any later start of RotateAround from this
        // instance also runs reverted.
        args.revert = true;
        CameraEffectManager.GetInstance().StartEffect("RotateAround", args);
        // Perfect only reverts the rotation and does not ask the manager to resume the camera.
        if(effectType != StateEffectType.Perfect)
            CameraEffectManager.GetInstance().StartResumeCamera();
        cameraEffectEnabled = false;
    }

    /// <summary>
    /// Adds Boost's or Gaint's extra time from the data source, with 0 for other types, and sends
    /// the fov args again; the fov duration is updated only when fov is enabled.
    /// </summary>
    private void ApplyExtraDuration()
    {
        GameData gameData = GameData.Instance;
        float extraDuration = 0;
        switch (effectType)
        {
            case StateEffectType.None:
                break;
            case StateEffectType.Invincible:
                break;
            case StateEffectType.Boost:
                extraDuration = gameData.dataSource.GetFloatParameter(ModifyDataType.BoostExtraDuration);
                break;
            case StateEffectType.Perfect:
                break;
            case StateEffectType.Gaint:
                extraDuration = gameData.dataSource.GetFloatParameter(ModifyDataType.GaintExtraDuration);
                break;
            case StateEffectType.Driving:
                break;
            case StateEffectType.Flying:
                break;
            case StateEffectType.Spring:
                break;
            default:
                break;
        }
        EffectDuration += extraDuration;
        if (!fovArgs.disabled)
        {
            fovArgs.duration = EffectDuration;
        }
        CameraEffectManager.GetInstance().ReApplyEffectArgs("FovEffect", fovArgs);
    }
    #endregion
}
