/*
 * Runs a timed area attack through an AttackBox. On take, it enables the box and effects, detaches
 * from its parent and follows it according to followType. On end, it reattaches, starts a delay
 * after which the skill effect stops, and may grant an immediate recast. Kills add score, and hit
 * breakables and knock-out objects get a score multiplier. Character-specific audio starts on take
 * and is stopped on end.
 */
using Gravity.IxvoVia;
using Lean.Pool;
using System.Collections.Generic;
using UnityEngine;

public class ContinousAttackSkill : BaseCharacterSkill
{
    /// <summary>
    /// FollowZAxis and XOZAxis both follow only the parent's z; the first pins x and y to 0, the
    /// second to the values captured on take.
    /// </summary>
    public enum FollowType
    {
        None,       //不跟随
        FollowBoth, //两轴都跟随
        FollowZAxis, //跟随Z轴
        XOZAxis // 水平轴都跟随
    }

    public string skillName;
    public AttackBox attackBox;
    public Animator fxAnimator;
    public float fxDisableTime;
    public FollowType followType;
    public override string SkillName
    {
        get
        {
            return skillName;
        }
    }

    /// <summary>
    /// Counts fxDisableTime after the skill ends; when it finishes, the skill effect is stopped.
    /// </summary>
    private Timer fxTimer;
    /// <summary>
    /// True from skill end until fxTimer finishes; while it is true the skill keeps following its
    /// parent and cannot be taken.
    /// </summary>
    private bool enableDelay;
    private List<BaseEffect> effects = new List<BaseEffect>();
    private int extraSkillCount;
    /// <summary>
    /// Immediate recasts left in the current cooldown cycle, refilled from extraSkillCount.
    /// </summary>
    private int runnintTimeSkillCount;
    private Transform parentNode;
    /// <summary>
    /// World x and y captured when the skill detaches, used by XOZAxis.
    /// </summary>
    private float xPosition;
    private float yPosition;
    private void Awake()
    {
        // The box stays off until OnTakeCharacterSkill enables it.
        attackBox.SetEnable(false);
        attackBox.damage.sender = PlayerController.Instance.gameObject;
        base.OnAwake();
        attackBox.DamageEvent += DamageEvent;
        fxTimer = new Timer(fxDisableTime, false);
    }
    public override void OnUpdate()
    {
        if(SkillStateProperty== SkillState.TakingState|| enableDelay)
        {
            if(parentNode)
            {
                Vector3 tempPosition =Vector3.zero;
                switch (followType)
                {
                    case FollowType.None:
                        break;
                    case FollowType.FollowBoth:
                        transform.position = parentNode.position;
                        break;
                    case FollowType.FollowZAxis:

                        // Example: a parent at (3, 2, 10) puts the skill at (0, 0, 10).
                        tempPosition = parentNode.position;
                        tempPosition.y = 0;
                        tempPosition.x = 0;
                        transform.position = tempPosition;
                        break;
                    case FollowType.XOZAxis:

                        // Example: released at (1, 0.5, 0) with the parent now at (4, 2, 20), the
                        // skill goes to (1, 0.5, 20).
                        tempPosition = parentNode.position;
                        tempPosition.y = yPosition;
                        tempPosition.x = xPosition;
                        transform.position = tempPosition;
                        break;
                    default:
                        break;
                }
            }
        }
        base.OnUpdate();
        if (!enableDelay)
        {
            return;
        }
        // After the skill ends, the effect keeps playing for fxDisableTime before it is stopped.
        fxTimer.Update();
        if (fxTimer.IsEnd)
        {
            ParticleSystemPlayHelper.PlayFx(skillFx, false);
            enableDelay = false;
        }
    }
    public override void Init()
    {
        if(GameData.Instance)
        {
            GameDataSourceModel model = GameData.Instance.dataSource;
            // Cooldown shrinks by the SkillCoolDown fraction before base.Init runs; for example,
            // 10 with 0.2 becomes 8.
            coolDownTime -= coolDownTime * model.GetFloatParameter(ModifyDataType.SkillCoolDown);
        }
        base.Init();
        // Rounded to a whole count; for example, 1.6 gives 2 extra recasts per cooldown.
        extraSkillCount = Mathf.RoundToInt(  GameData.Instance.dataSource.GetFloatParameter(ModifyDataType.ExtraSkillCount));
        // Each finished cooldown refills the extra recast count.
        OnCoolDown += OnSkillCoolDown;
    }

    protected override void OnSkillPrepare()
    {
        // A preparation sound plays only for the red, earth and light dragons.
        switch (BagManager.Instance.CurrentCharacterItem.CharacterType)
        {
            case CharacterEnum.None:
                break;
            case CharacterEnum.RedDragon:
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.FireSkill);
                break;
            case CharacterEnum.EarthDragon:
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.EarthSkill);
                break;
            case CharacterEnum.GoldDragon:
                break;
            case CharacterEnum.WoodDragon:
                break;
            case CharacterEnum.WaterDragon:
                break;
            case CharacterEnum.LightDragon:
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.LightSkill);
                break;
            default:
                break;
        }
        PlayerController.Instance.PrepareMechaSkill();
        SkillHintController.Instance.EnableSkillHint();

    }

    protected override void OnTakeCharacterSkill()
    {
        base.OnTakeCharacterSkill();
        attackBox.SetEnable(true);
        ParticleSystemPlayHelper.PlayFx(skillFx, true);
        if (fxAnimator)
        {
            fxAnimator.SetTrigger("StartSkill");
        }
        SkillHintController.Instance.DisableSkillHint();

        // The original parent is recorded only once, and later casts reuse it.
        if (!parentNode)
        {
            parentNode = transform.parent;
        }
        // Zeroing the local position before detaching leaves the skill at the parent's pivot in
        // world space.
        transform.localPosition = Vector3.zero;
        transform.SetParent(null);
        xPosition = transform.position.x;
        yPosition = transform.position.y;
        // A new cast cancels any effect stop still pending from the previous end.
        enableDelay = false;


        PlayActiveSkill();
    }

    protected override void OnCharacterSkillEnd()
    {
        attackBox.SetEnable(false);
        if (fxAnimator)
        {
            fxAnimator.SetTrigger("EndSkill");
        }
        // Starts the effect-stop countdown that OnUpdate checks.
        enableDelay = true;
        fxTimer.Reset();
        // With extra recasts left, the use count and timer are set as if the cooldown had
        // finished, so the skill is ready again at once. Example: with extraSkillCount 2, two ends
        // in a row each grant a recast, and the third grants none until the next cooldown refills
        // the count.
        if (runnintTimeSkillCount > 0)
        {
            CurrentUseTimes= 0;

            CurrentTimer = coolDownTime;
            if (CurrentTimer >= CoolDownTime && !SkillCoolDown)
            {
                SkillCoolDown = true;
            }
            EnableSkillFx= true;
            runnintTimeSkillCount--;
        }

        // Returns the skill to its parent's origin, where the next cast detaches it again.
        if(parentNode)
        {
            transform.SetParent(parentNode);
            transform.localPosition = Vector3.zero;
        }
        //计算技能是否具有连击属性
        float atkDuration = GameData.Instance.dataSource.GetFloatParameter(ModifyDataType.TookSkillATKDuration);
        // A positive TookSkillATKDuration adds an attack modify effect for that long, with value 2
        // and the multiply operation, then refreshes game data.
        if (atkDuration >0)
        {
            BaseEffect effect = ItemEffectManager.Instance.AddEffect
                (EffectType.AttackPointModifyEffect.ToString(), EffectDisplayType.None, false);

            var para = effect as IParaModifiable;
            if(para!=null)
            {
                para.ModifyDuration(atkDuration);
                para.ModifyValue(2);
            }

            ScoreModifyEffect ef = effect as ScoreModifyEffect;
            ef.oprationType = ScoreModifyEffect.OprationType.Multiple;

            GameData.Instance.Refresh();
        }

        DisActiveSkill();

        // The skill-end event is dispatched last, after the box, effects, position and audio have
        // been settled.
        GlobleEvent.DisPatchSkillEnd();
    }

    protected override void PrepareStateAction()
    {
        // Uses unscaled time so the player's animator keeps advancing during the prepare state
        // whatever Time.timeScale is.
        PlayerController.Instance.UpdateAnimator(Time.unscaledDeltaTime);
    }
    void DamageEvent(GameObject other)
    {
        IEnemy enemy = other.GetComponent<IEnemy>();
        GameData target = GameData.Instance;
        // Score for a kill is CalculateFloatScore(enemy.Score) times 1 plus SkillExtraScoreScale;
        // for example, a calculated 100 with scale 0.5 adds 150.
        if (enemy!=null&&enemy.IsDead&& target)
        {
            target.Score += GameData.CalculateFloatScore(enemy.Score) * (1 + target.dataSource.GetFloatParameter(ModifyDataType.SkillExtraScoreScale));
        }
        IDamageable damageable = other.GetComponent<IDamageable>();
        OnDamagedTarget(damageable);

        //计算额外技能加成

        BreakableEnement damagable = damageable as BreakableEnement;
        // Hit obstacles get a multiplier of 1 plus SkillDamageObstacleScore; for example, 0.3
        // gives 1.3.
        if (damagable)
        {
            damagable.multiplier = 1 + GameData.Instance.dataSource.GetFloatParameter(ModifyDataType.SkillDamageObstacleScore);
        }

        KnockOutController controller= damageable as KnockOutController;
        if (controller)
        {
            controller.multiplier= 1 + GameData.Instance.dataSource.GetFloatParameter(ModifyDataType.SkillDamageObstacleScore);

        }
    }

    /// <summary>
    /// Subscribed to OnCooldown in Init, so it runs each time the cooldown finishes.
    /// </summary>
    void OnSkillCoolDown()
    {
        runnintTimeSkillCount = extraSkillCount;
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.InitiativeSkill);
        }
    }
    /// <summary>
    /// Refills the extra recasts outside the cooldown event.
    /// </summary>
    public void ResetSkillCount()
    {
        runnintTimeSkillCount = extraSkillCount;
    }
    public override void ModifyValue(float newDuration)
    {
        
    }
    public override bool SkillCanTake()
    {
        // Blocks a new cast until the previous cast's effect has stopped.
        return base.SkillCanTake()&&!enableDelay;
    }


    private void PlayActiveSkill()
    {
        if (!GameAudioManager.GetInstance())
        {
            return;
        }
        // Character voice lines play only when game data exists and UseExternalData is set;
        // DisActiveSkill stops the matching clip for the same character.
        if (GameData.Instance && GameData.Instance.UseExternalData)
        {
            CharacterEnum type = BagManager.Instance.CurrentCharacterItem.CharacterType;
            switch (type)
            {
                //大地龙
                case CharacterEnum.EarthDragon:
                    GameAudioManager.GetInstance().PlaySingleAudio(AudioName.EarthDragonSkill);
                    break;
                //金龙
                case CharacterEnum.GoldDragon:
                    GameAudioManager.GetInstance().PlaySingleAudio(AudioName.GoldDragonSkill);
                    break;
                //光龙
                case CharacterEnum.LightDragon:
                    GameAudioManager.GetInstance().PlaySingleAudio(AudioName.LightDragonSkill);
                    break;
                //火龙
                case CharacterEnum.RedDragon:
                    GameAudioManager.GetInstance().PlaySingleAudio(AudioName.FireDragonSkill);
                    break;
                //水龙
                case CharacterEnum.WaterDragon:
                    GameAudioManager.GetInstance().PlaySingleAudio(AudioName.WaterDragonSkill);
                    break;
                //木龙
                case CharacterEnum.WoodDragon:
                    GameAudioManager.GetInstance().PlaySingleAudio(AudioName.WoodDragonSkill);
                    break;
                default:
                    break;
            }
        }
    }
    private void DisActiveSkill()
    {
        if (!GameAudioManager.GetInstance())
        {
            return;
        }
        if (GameData.Instance && GameData.Instance.UseExternalData)
        {
            CharacterEnum type = BagManager.Instance.CurrentCharacterItem.CharacterType;
            switch (type)
            {
                //大地龙
                case CharacterEnum.EarthDragon:
                    GameAudioManager.GetInstance().StopSingleAudio(AudioName.EarthDragonSkill);
                    break;
                //金龙
                case CharacterEnum.GoldDragon:
                    GameAudioManager.GetInstance().StopSingleAudio(AudioName.GoldDragonSkill);
                    break;
                //光龙
                case CharacterEnum.LightDragon:
                    GameAudioManager.GetInstance().StopSingleAudio(AudioName.LightDragonSkill);
                    break;
                //火龙
                case CharacterEnum.RedDragon:
                    GameAudioManager.GetInstance().StopSingleAudio(AudioName.FireDragonSkill);
                    break;
                //水龙
                case CharacterEnum.WaterDragon:
                    GameAudioManager.GetInstance().StopSingleAudio(AudioName.WaterDragonSkill);
                    break;
                //木龙
                case CharacterEnum.WoodDragon:
                    GameAudioManager.GetInstance().StopSingleAudio(AudioName.WoodDragonSkill);
                    break;
                default:
                    break;
            }
        }
    }
}
