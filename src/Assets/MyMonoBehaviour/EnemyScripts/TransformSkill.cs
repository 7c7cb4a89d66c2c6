/*
 * Runs the mecha transformation as an energy-based skill. CurrentTimer holds energy that rises in
 * the cooling state or through AddEnergy. TakeSkill turns the stored energy into skillDuration.
 * OnSkillPrepare locks pause, kills enemies nearby and starts the camera and fx, and
 * PrepareStateAction steps the animator and switches to the mecha partway through. While the skill
 * is taking, OnSkillTaking counts down and starts a flicker near the end, and OnCharacterSkillEnd
 * reverts the player and cancels the mecha skill. A separate mechaTimer limits how long the mecha
 * skill stays enabled after each take.
 */
using UnityEngine;
using Gravity.IxvoVia;

public class TransformSkill : BaseCharacterSkill
{
    private const string skillName = "TransformSkill";

    public override string SkillName
    {
        get { return skillName; }
    }

    public float flickTime;

    public float enableMechaTime;

    public ParticleSystem exitFx;

    public ParticleSystem transformBackFx;

    public AnimationCurve animationScale;

    public float switchAnimationPoint;

    public float damageRadius;

    public LayerMask killMask;

    public DamageArgs args;

    /// <summary>
    /// SkillCanTake refuses the skill while the stored energy is below this.
    /// </summary>
    public float minEnergyNeeded = 100f;
    /// <summary>
    /// Example: 100 energy times 0.01 gives a 1 s base duration, before TransformExtraDuration is
    /// added.
    /// </summary>
    public float energy2TimeScale = 0.01f;

    public float recoverSpeed = 1f;
    /// <summary>
    /// Reset on each take. When it ends, the transform-skill flag is cleared and the mecha skill is
    /// refreshed.
    /// </summary>
    Timer mechaTimer;

    bool enableMecha;

    bool switchAnimation;

    bool flickEnabled;

    /// <summary>
    /// Computed once in Awake. When true, the base update is skipped during the taking state.
    /// </summary>
    bool isForeverMecha;

    void Awake()
    {
        OnAwake();

        // Built from enableMechaTime as it stands at Awake, so later changes to that field are not
        // picked up.
        mechaTimer = new Timer ( enableMechaTime , false );

        SkillStateProperty = SkillState.CoolingState;

        isForeverMecha = CheckIfForeverMecha();

        coolDownMode = SkillCoolDownMode.Energy;
    }

    protected override void OnTakeCharacterSkill()
    {
        // Cleared so that the flicker can start once per take.
        flickEnabled = false;

        ParticleSystemPlayHelper.PlayFx ( skillFx , false );

        mechaTimer.Reset();

        enableMecha = true;

        CameraEffectManager.GetInstance().StartSkillCamera ( false );
        SkillHintController.Instance.DisableTransformSkill();

        // Releases the pause lock set in OnSkillPrepare.
        GamePropManager.Instance.gameResumeViewModel.lockPause = false;
    }

    protected override void OnCharacterSkillEnd()
    {
        PlayerController.Instance.Transform2Mecha ( false );

        PlayerController.Instance.skillManager.EnableTransformSkill = true;
      
        BaseCharacterSkill mechaSkill = PlayerController.Instance.skillManager.mechaSkill;

        mechaSkill.CancelSkill();

        enableMecha = false;

        ParticleSystemPlayHelper.PlayFx ( transformBackFx , true );

        ParticleSystemPlayHelper.PlayFx ( exitFx , false );
      
    }

    protected override void OnSkillTaking()
    {
        // Counts down during the taking state. The flicker starts once, the first frame the
        // remaining time drops below flickTime, and runs for flickTime.
        CurrentTimer -= Time.deltaTime;

        if(!flickEnabled)
        {
            if(CurrentTimer < flickTime)
            {
                PlayerController.Instance.flickerController.StartFlicker(flickTime);

                flickEnabled = true;
            }
        }

    }

    public override void TakeSkill()
    {
        // skillDuration is set before base.TakeSkill is called, from the energy level at that
        // moment.
        skillDuration = energy2TimeScale * CurrentTimer;

        skillDuration += GameData.Instance.dataSource.GetFloatParameter(ModifyDataType.TransformExtraDuration);

        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.BeMecha);
        }

        base.TakeSkill();
    }


    protected override void OnSkillPrepare()
    {
        // Pause stays locked from here until OnTakeCharacterSkill unlocks it.
        GamePropManager.Instance.gameResumeViewModel.lockPause = true;

        PlayerController.Instance.PrepareTransform();

        ParticleSystemPlayHelper.PlayFx ( skillFx , true );

        CameraEffectManager.GetInstance().StartSkillCamera ( true );

        RunnerCamera.Instance.SnapToTarget();
        SkillHintController.Instance.SetEnableTransformSkill();

        // Cleared so that PrepareStateAction switches to the mecha exactly once per take.
        switchAnimation = false;

        // 在技能开始的时候将周围的敌机直接干掉
        Collider [] results = Physics.OverlapSphere ( transform.position , damageRadius , killMask );

        // Player-tagged colliders are skipped. Enemy and FlyingEnemy colliders are damaged through
        // IDamageable, read from the rigidbody when there is one. Everything else gets a Kill
        // message, with no error if nothing handles it.
        foreach ( Collider item in results )
        {
            if ( item.CompareTag ( "Player" ) )
            {
                continue;
            }

            if ( item.CompareTag ( "Enemy" ) ||
                 item.CompareTag ( "FlyingEnemy" ) )
            {

                IDamageable damageable =  item.attachedRigidbody ? 
                                          item.attachedRigidbody.GetComponent<IDamageable>() 
                                        : item.GetComponent<IDamageable>();

                damageable.Damage ( args );
            }
            else if ( item.attachedRigidbody != null )
            {
                item.attachedRigidbody.SendMessage ( "Kill",  SendMessageOptions.DontRequireReceiver );
            }
            else
            {
                item.SendMessage ( "Kill" , SendMessageOptions.DontRequireReceiver );
            }
        }

    }

    
    protected override void PrepareStateAction()
    {
        // Example: with prepareDuration 2 and timer 0.5, time is 0.75. The curve value at that
        // point scales the unscaled delta fed to the animator.
        float time = Mathf.Clamp01 ( 1 - timer * 1 / prepareDuration );

        PlayerController.Instance.UpdateAnimator ( Time.unscaledDeltaTime * animationScale.Evaluate ( time ) );

        // The switch happens at most once per take, the first frame prepareDuration minus timer
        // exceeds switchAnimationPoint.
        if ( !switchAnimation &&
             ( prepareDuration - timer ) > switchAnimationPoint )
        {
            switchAnimation = true;
            PlayerController.Instance.Transform2Mecha ( true );

            ParticleSystemPlayHelper.PlayFx ( exitFx , true );
        }
    }

    /// <summary>
    /// Only reads bundle flags when external data is in use. Each known dragon character is checked
    /// against its own bundle bit, and any other character gives false.
    /// </summary>
    private bool CheckIfForeverMecha()
    {
        if (GameData.Instance.UseExternalData)
        {
            PlayerMessage playerMsg = PlayerCharacter.Instance.PlayerMsg;

            MechaItemModel modelData = BagManager.Instance.CurrentMechaItem;


            PackageCategoryFlag flag = playerMsg.PaymentState.PackageFlag;
            if (modelData.NestMechaItemData.CharacterID == CharacterEnum.RedDragon.ToString())
            {
                return (flag & PackageCategoryFlag.RayGuManMechaBundle) != 0;
            }

            if (modelData.NestMechaItemData.CharacterID == CharacterEnum.GoldDragon.ToString())
            {
                return (flag & PackageCategoryFlag.KaweiliMechaBundle) != 0;
            }

            if (modelData.NestMechaItemData.CharacterID == CharacterEnum.EarthDragon.ToString())
            {
                return (flag & PackageCategoryFlag.GiardaMechaBundle) != 0;
            }

            if (modelData.NestMechaItemData.CharacterID == CharacterEnum.LightDragon.ToString())
            {
                return (flag & PackageCategoryFlag.SorieMechaBundle) != 0;
            }

            if (modelData.NestMechaItemData.CharacterID == CharacterEnum.WaterDragon.ToString())
            {
                return (flag & PackageCategoryFlag.CabenetMechaBundle) != 0;
            }

            if (modelData.NestMechaItemData.CharacterID == CharacterEnum.WoodDragon.ToString())
            {
                return (flag & PackageCategoryFlag.SammyMechaBundle) != 0;
            }

            return false;
        }

        return false;
    }

    public override bool SkillCanTake()
    {
        PlayerController character = PlayerController.Instance;

        // tutorialMode bypasses both CanUseSkill and IsLocked. The use-count limit only applies
        // when canUseTimes is nonzero.
        bool canUse = !character.IsDead && GameInput.Instance.EnableInput && !character.IsSkillLocked && 
                      ( character.CanUseSkill || tutorialMode );

        if(!tutorialMode && IsLocked)
        {
            canUse = false;
        }

        if ( canUseTimes != 0 &&
             CurrentRemainCount <= 0 )
        {
            canUse = false;
        }

        if(CurrentTimer < minEnergyNeeded)
        {
            canUse = false;
        }

        // Each check also refreshes the icon and skill fx, so calling it has visible side effects.
        IconName = canUse ? enabledSkillIcon : disabledSkillIcon;

        EnableSkillFx = canUse;

        return canUse;
    }

    public override void OnUpdate()
    {
        if(isForeverMecha && SkillStateProperty == SkillState.TakingState)
        {
        }
        else
        {
            base.OnUpdate();
        }

        if(SkillStateProperty == SkillState.CoolingState)
        {
            // Example: with recoverSpeed 1, energy grows by about one per second, whatever the
            // frame rate.
            CurrentTimer += Time.deltaTime * recoverSpeed;

            CheckIfSkillCoolDown();
        }
        
        if ( !enableMecha )
        {
            return;
        }

        mechaTimer.Update();

        // The mecha skill is switched off when its own timer ends, independently of the transform
        // skill's duration.
        if ( mechaTimer.IsEnd )
        {
            PlayerController.Instance.skillManager.EnableTransformSkill = false;

            enableMecha = false;

            // 时间到自动回收技能
            BaseCharacterSkill mechaSkill = PlayerController.Instance.skillManager.mechaSkill;

            mechaSkill.RefeshSkill();

            ( mechaSkill as ContinousAttackSkill ).ResetSkillCount();
        }
    }

    public bool IsSkillTaking()
    {
        return SkillStateProperty == SkillState.TakingState;
    }

    public override void Init()
    {
        base.Init();

        coolDownMode = SkillCoolDownMode.Energy;

        CurrentTimer = 0;
    }

    /// <summary>
    /// Overridden without calling the base, so refreshing only clears the use count and stops the
    /// GUI fx. ForceUpdateSkill reaches the base version.
    /// </summary>
    public override void RefeshSkill()
    {
        CurrentUseTimes = 0;

        GameGUIInstance.Instance.PlayCharacterSkillFx ( false );
    }

    public void ForceUpdateSkill()
    {
        base.RefeshSkill();
    }

    public void AddEnergy(float value)
    {
        // Example: with coolDownTime 100, 90 energy plus 30 gives 100. Negative values cannot take
        // it below 0.
        CurrentTimer = Mathf.Clamp(CurrentTimer + value, 0, coolDownTime);

        CheckIfSkillCoolDown();
    } 
}
