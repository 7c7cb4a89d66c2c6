/*
 * Holds the float tuning values the game reads as modifiers: scales, extra coins and scores,
 * chances, durations and counts. Most are plain public fields. A few private ones sit behind
 * properties that raise change notifications through BindableObject, so bound views of
 * ViewScoreScale and ViewCoinScale refresh; AttackPoint and Hp instead push into the live
 * PlayerController while inGamePlay is true. GetFloatParameter and SetFloatParameter map each
 * ModifyDataType member to one field, so data tables can pick a value by enum, and CheckHasAbility
 * and CheckCriticalDamage read through that getter. CopyClone copies the float values across
 * through the same properties, and OutputTypeField prints source text for the enum and those
 * switch members from the float fields found by reflection.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System.Reflection;

/// <summary>
/// 游戏数据，作为游戏中调整的最高数据来源
/// </summary>
[System.Serializable]
public class GameDataSourceModel : BindableObject
{
    /// <summary>
    /// Gates the AttackPoint and Hp setters: only while this is true do they reach into
    /// PlayerController.Instance, so edits made outside play only change the stored numbers. It is
    /// a bool, so OutputTypeField skips it and CopyClone never copies it.
    /// </summary>
    public bool inGamePlay = false;

    /// <summary>
    /// Backing value for ScoreScale and ViewScoreScale. Serialized though private, so Unity
    /// inspector edits write it directly and raise none of the notifications that the ScoreScale
    /// setter sends.
    /// </summary>
    [SerializeField]
    private float scoreScale;
    // 掉落物数量
    [SerializeField]
    private float dropCoinNumber;
    // 距离加成
    [SerializeField]
    private float distanceScoreScale;
    // 经验加成
    [SerializeField]
    private float expScale;

    // hp值
    [SerializeField]
    private float hp;
    // 额外的HP值
    public float extraHP;

    // 获取的金币数量
    [SerializeField]
    private float coinScale;
    // 攻击力
    [SerializeField]
    private float attackPoint;

    /// <summary>
    /// Header only groups the public fields below in the Unity inspector; it has no effect at
    /// runtime, and all of these fields are read and written by GetFloatParameter,
    /// SetFloatParameter and CopyClone.
    /// </summary>
    [Header("Collect Action")]
    // 拾取两金块数量
    public float ironCollectExtraCoin;
    // 拾取小型分数包额外获取的金币数量
    public float smallScoreCollectExtraCoin;
    // 获取道具额外的金币数量
    public float effectCollectExtraCoin;
    // 拾取银笛额外获取分数
    public float collectSilverExtraScore;
    // 拾取鸡腿额外获取分数
    public float collectDrumstickExtraScore;

    /// <summary>
    /// Fields named as probabilities here and below are plain floats with no range check; when a
    /// caller passes one to TestPropbilty, 0 never succeeds and 1 or more succeeds on essentially
    /// every draw.
    /// </summary>
    [Header("Obstacle")]
    // 撞到障碍额外扣除分数倍率
    public float damageObstacleExtraScoreScale;
    // 撞到障碍额外扣除金币数量
    public float damageObstacleExtraCoin;
    // 撞到障碍额外扣除分数
    public float damageObstacleExtraScore;
    // 降低障碍伤害
    public float decreaseObstacleDamageScale;
    // 降低障碍伤害概率
    public float decreaseObstacleDamagePropobility;

    /// <summary>
    /// Fever energy and coin bonuses are stored as floats even where they read like whole amounts,
    /// so callers round or truncate them as they need.
    /// </summary>
    [Header("Fever Energy")]
    // 阶段额外获取的金币数
    public float feverLevelExtraCoin;
    // 拾取硬币额外获取的能量值
    public float coinCollectExtraFeverEnergy;
    // 拾取小型以上分数包额外获取的能量值
    public float socreCollectExtraFeverEnergy;
    // 获取道具额外的当前能量值
    public float effectCollectExtraFeverEnergy;

    /// <summary>
    /// criticalDamagePropobility in this group is the value CheckCriticalDamage reads, but it reads
    /// it from GameData.Instance.dataSource rather than from whichever instance the field is set
    /// on.
    /// </summary>
    [Header("Combat")]
    // 击败敌人额外获取金币数量
    public float killEnemyExtraCoin;
    // 降低敌人伤害
    public float decreaseEnemyDamageScale;
    // 忽略怪物伤害概率
    public float ignoreEnemyDamagePropobility;
    // 暴击概率
    public float criticalDamagePropobility;
    // 击退敌人额外掉落萝卜
    public float knockBackEnemyDropTurnipPropbility;
    // 击败敌人额外获取能量值
    public float killEnemyExtraFeverEnergy;
    // 击败敌人额外获取分数
    public float killEnemyExtraScore;
    // 击败非精英敌人额外获取金币数量
    public float killNormalEnemyExtraCoin;
    // 击败敌人获取分数基础倍率
    public float killEnemyScoreScale;
    // 击败敌人额外获取分数倍率
    public float killEnemyExtraScoreScale;
    // 击败敌人技能冷却
    public float killEnemySkillCoolDown;
    // 完美击杀额外获取分数
    public float perfectKillExtraScore;
    // 完美攻击额外获取的金币数倍率
    public float perfectAttackExtraCoin;
    // 前滚翻获取前滚翻金币数
    public float forwardPerfectCoin;

    /// <summary>
    /// Skill durations, cooldowns and scales are stored as given; nothing in this class clamps them
    /// or checks them against each other.
    /// </summary>
    [Header("Skill")]
    // 技能额外持续时间
    public float skillExtraDuration;
    // 技能额外倍率
    public float skillExtraScoreScale;
    // 技能小磁铁持续时间
    public float skillMagnetDuration;
    // 技能打倒冷却时间
    public float skillKillCoolDown;
    // 技能打倒怪物额外获取分数
    public float skillKillExtraScore;
    // 技能无敌持续时间
    public float skillShieldDuration;
    // 技能冷却时间
    public float skillCoolDown;
    // 技能撞到障碍额外获取分数
    public float skillDamageObstacleScore;

    /// <summary>
    /// statisticExtraCoinScale below is private and has no SerializeField, so Unity does not
    /// serialize it or show it under this header, unlike its public neighbours; it is reached
    /// through StatisticExtraCoinScale, which notifies ViewCoinScale.
    /// </summary>
    [Header("Statistic")]
    // 统计分析分数加成倍率
    public float statisticExtraScoreScale;
    // 统计分析金币加成倍率
    private float statisticExtraCoinScale;
    // 统计分析经验加成倍率
    public float statisticExtraExpScale;

    // 增益状态相关
    // 创币时间
    public float createCoinTime;
    // 创币数量
    public float creatCoinNumber;
    // 道具额外影响时间
    public float extraPropDuration;
    // 跳跃强化道具额外持续时间
    public float boostExtraDuration;
    // 地面保护道具额外持续时间
    public float shieldExtraDuration;
    // 回复生命道具额外回复生命值
    public float resumeHpExtraValue;
    // 无敌道具额外持续时间
    public float invincibleExtraDuration;
    // 分数增益道具额外持续时间
    public float scoreScaleExtraDuration;
    // 硬币增益道具额外持续时间
    public float coinScaletExtraDuration;
    // 危险转换持续时间
    public float dangerConvertExtraDuration;
    // 硬币升级时间
    public float coinUpgradeExtraDuration;
    // 远程武器自动持续时间
    public float autoAttackExtraDuration;
    // 远程武器强化持续时间
    public float intensifiedAttackExtraDuration;
    // 磁铁持续时间
    public float magnetExtraDuration;
    // 道具产生时间
    public float randomEffectCreateTime;
    // 萝卜增益持续时间
    public float gaintExtraDuration;
    // 远程额外子弹数量
    public float extraBullet;
    // 角色受伤计数完美回血时间
    public float hurtResumeHPTimes;
    // 完美收集冷却降低
    public float perfectColloectSkillCoolDown;
    // 提前死亡增加无敌时间
    public float deadBoostTime;
    // combo额外获取分数
    public float comboExtraScore;
    // 使用战国ATK持续时间
    public float tookSkillATKDuration;
    // 双倍金币道具额外持续时间
    public float doubleCoinExtraDuration;
    // 双倍分数道具额外持续时间
    public float doubleScoreExtraDuration;
    // 完美增益持续时间
    public float perfectExtraDuration;
    // 拾取小型获取额外分数
    public float smallScoreCollectExtraScore;
    // 屏障产生时间
    public float createShieldTime;
    // 攻击产生时间
    public float createAttackTime;
    // 子弹产生时间
    public float createBulletTime;
    // 分数转换产生时间
    public float createScoreConvertTime;
    // 危险转换产生时间
    public float createDangerConvertTime;
    // 飞行怪获得分数
    public float flyEnemyDoubleScore;
    // 完美连射次数
    public float perfectFireAttackCount;
    // 完美危险转换次数
    public float perfectDangerConvertCount;
    // 击退敌人次数
    public float killEnemyInvincibleCount;
    // 完美添加子弹次数
    public float perfectAddBulletCount;
    // 完美持续时间次数
    public float perfectPerfectEffectCount;
    // 普用障碍物攻击次数
    public float obstacleAttackEffectCount;
    // 岩石型障碍物攻击次数
    public float obstacleWaveAttackCount;
    // 完美无敌次数
    public float perfectInvincibleCount;
    // 炸弹获得金币数量
    public float bombGoldNumber;
    // 完美吸金时间
    public float perfectCollectMagnetCount;
    // 机械装甲攻击次数
    public float mechaAttackScale;
    // 变身道具延长时间
    public float transformExtraDuration;
    // 技能攻击倍率
    public float skillAttackScale;
    // 额外增量技能次数
    public float extraSkillCount;

    // 效果时间倍率
    public float effectDurationScale = 1;
    // 效果数值倍率
    public float effectValueScale = 1;

    // 绑定用的名字
    public readonly string BindName = "GameDataSourceModel";

    /// <summary>
    /// Empty constructor; the field initializers still run, so a new instance starts with
    /// inGamePlay false, effectDurationScale and effectValueScale at 1 and every other float at 0.
    /// </summary>
    public GameDataSourceModel()
    {

    }

    /// <summary>
    /// Public setter for statisticExtraScoreScale whose only notification is for ViewScoreScale,
    /// the derived value it feeds. Writing the field directly, as SetFloatParameter and CopyClone
    /// do, raises no notification at all.
    /// </summary>
    public float StatisticExtraScoreScale
    {
        get
        {
            return statisticExtraScoreScale;
        }
        set
        {
            // Skips identical values so bound views are not told about a change that did not
            // happen; the comparison is exact, so 0.30000001 and 0.3 count as different.
            if (statisticExtraScoreScale != value)
            {
                statisticExtraScoreScale = value;
                NotifyPropertyChanged("ViewScoreScale");
            }
        }
    }

    /// <summary>
    /// Same pattern for the coin side: a change to statisticExtraCoinScale is announced as
    /// ViewCoinScale, because that view value is computed from it.
    /// </summary>
    public float StatisticExtraCoinScale
    {
        get
        {
            return statisticExtraCoinScale;
        }
        set
        {
            if (statisticExtraCoinScale != value)
            {
                statisticExtraCoinScale = value;
                NotifyPropertyChanged("ViewCoinScale");
            }
        }
    }

    /// <summary>
    /// When SetProperty reports that coinScale changed (and sends the CoinScale notification
    /// itself), ViewCoinScale is announced too, since it is derived from coinScale; an unchanged
    /// value sends neither.
    /// </summary>
    public float CoinScale
    {
        get
        {
            return coinScale;
        }
        set
        {
            if (SetProperty(ref coinScale, value, "CoinScale"))
            {
                NotifyPropertyChanged("ViewCoinScale");
            }
        }
    }

    /// <summary>
    /// Read-only; requires PlayerCharacter.Instance to exist, and falls back to level 1 only when
    /// that instance has no PlayerMsg yet.
    /// </summary>
    public int Level
    {
        get
        {
            return PlayerCharacter.Instance.PlayerMsg != null ? PlayerCharacter.Instance.PlayerLevel : 1;
        }
    }

    /// <summary>
    /// Shows only the coin bonus above the base multiplier of 1, plus the statistic bonus, never
    /// below zero.
    /// </summary>
    public float ViewCoinScale
    {
        get
        {
            // Example: coinScale 1.5 and statisticExtraCoinScale 0.2 give 1.5 - 1 + 0.2 = 0.7;
            // coinScale 1 with no statistic bonus gives 0; coinScale 0.5 gives -0.5, clamped to 0.
            return Mathf.Clamp(coinScale - 1 + statisticExtraCoinScale, 0, float.MaxValue);
        }
    }

    /// <summary>
    /// Unlike ScoreScale and CoinScale, this setter sends no binding notification; its side effect
    /// is copying the new value onto the player's attribute config during play.
    /// </summary>
    public float AttackPoint
    {
        get
        {
            return attackPoint;
        }
        set
        {
            // Equal values return early, so setting the same attack point again does not touch the
            // player.
            if (attackPoint == value)
            {
                return;
            }

            attackPoint = value;

            if (inGamePlay)
            {
                PlayerController player = PlayerController.Instance;

                // The Unity object test is false both when no PlayerController exists and when it
                // has been destroyed, so the push is skipped in either case and only the stored
                // value changes.
                if (player)
                {
                    player.attributeConfig.AttackPoint = attackPoint;
                }
            }
        }
    }

    /// <summary>
    /// The new hp is not passed to the player directly; during play the player's attribute config
    /// is reset instead, and any use of the new hp is left to that Reset call.
    /// </summary>
    public float Hp
    {
        get
        {
            return hp;
        }
        set
        {
            if (hp == value)
            {
                return;
            }

            hp = value;

            // Outside play, or with no live PlayerController, only the stored hp changes and the
            // player is left as it is.
            if (inGamePlay)
            {
                PlayerController player = PlayerController.Instance;

                if (player)
                {
                    player.attributeConfig.Reset();
                }
            }
        }
    }

    /// <summary>
    /// Raises ScoreScale through SetProperty and then ViewScoreScale, which is computed from
    /// scoreScale, only when the value really changed.
    /// </summary>
    public float ScoreScale
    {
        get
        {
            return scoreScale;
        }
        set
        {
            if (SetProperty(ref scoreScale, value, "ScoreScale"))
            {
                NotifyPropertyChanged("ViewScoreScale");
            }
        }
    }

    /// <summary>
    /// Unlike ViewCoinScale, the base multiplier is kept here rather than subtracted, and the sum
    /// is rounded to a whole number before being returned as a float.
    /// </summary>
    public float ViewScoreScale
    {
        get
        {
            // Example: scoreScale 1.4 plus statisticExtraScoreScale 0.3 gives 1.7, which rounds to
            // 2; a negative sum is clamped to 0 first. Mathf.RoundToInt sends exact halves to the
            // even neighbour, so 2.5 shows as 2.
            return Mathf.RoundToInt(Mathf.Clamp(scoreScale + statisticExtraScoreScale, 0, float.MaxValue));
        }
    }

    /// <summary>
    /// Notifies only DropCoinNumber, through SetProperty; no derived view value depends on it.
    /// </summary>
    public float DropCoinNumber
    {
        get
        {
            return dropCoinNumber;
        }
        set
        {
            SetProperty(ref dropCoinNumber, value, "DropCoinNumber");
        }
    }

    /// <summary>
    /// Plain property: no change check and no notification, so a bound view of it will not refresh
    /// on its own.
    /// </summary>
    public float DistanceScoreScale
    {
        get
        {
            return distanceScoreScale;
        }
        set
        {
            distanceScoreScale = value;
        }
    }

    /// <summary>
    /// Plain property like DistanceScoreScale; changing it notifies nobody.
    /// </summary>
    public float ExpScale
    {
        get
        {
            return expScale;
        }
        set
        {
            expScale = value;
        }
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy without running any constructor, so every float,
    /// inGamePlay and BindName carry over as they are, and any reference field the BindableObject
    /// base holds is shared with the original rather than copied.
    /// </summary>
    public GameDataSourceModel Clone()
    {
        GameDataSourceModel target = (GameDataSourceModel)this.MemberwiseClone();
        return target;
    }

    // 检查是否含有某个随机概率事件
    public bool CheckHasAbility(ModifyDataType type, ref float value)
    {
        // The value is written through the ref argument before the check, so callers get the
        // looked-up number even when the method returns false.
        value = GetFloatParameter(type);

        // A value within the 0.001 tolerance given to Approximately counts as not owning the
        // ability, so a stray 0.0005 behaves like 0; unknown types also give 0 through
        // GetFloatParameter's default case and so return false.
        if (value.Approximately(0, 0.001f))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 检测暴击
    /// </summary>
    /// <param name="damagePoint">待检测伤害值</param>
    public static bool CheckCriticalDamage(ref float damagePoint, bool ignoreUI = false)
    {
        // Static, so it always reads the shared GameData instance rather than any particular
        // model; with no GameData it returns false and leaves damagePoint unchanged.
        GameData targetData = GameData.Instance;

        if (targetData == null)
        {
            return false;
        }

        // The chance comes from criticalDamagePropobility through GetFloatParameter; at 0 no hit
        // is ever critical.
        bool isCritical = TestPropbilty(targetData.dataSource.GetFloatParameter(ModifyDataType.CriticalDamagePropobility));
        // A critical hit doubles the damage in place: 30 becomes 60. A non-critical hit keeps its
        // value.
        damagePoint = isCritical ? damagePoint * 2 : damagePoint;

        // The critical popup is shown only when the caller has not asked to skip UI, the hit was
        // critical and a ScoreAddController instance is alive; the doubled damage is returned
        // either way.
        if (!ignoreUI && isCritical && ScoreAddController.Instance)
        {
            ScoreAddController.Instance.EnableCriticalItem();
        }

        return isCritical;
    }

    /// <summary>
    /// Returns true with roughly the given chance, for example 0.25 about one draw in four.
    /// </summary>
    public static bool TestPropbilty(float propbility)
    {
        // Unity's float Random.Range includes both ends, so the draw lies in [0, 1].
        float ranValue = UnityEngine.Random.Range(0f, 1f);

        // Strictly less-than: a chance of 0 can never pass, and a chance of exactly 1 fails only
        // on a draw of exactly 1.0; values above 1 always pass and negative values never do.
        if (ranValue < propbility)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Puts the main multipliers back to 1. ScoreScale and CoinScale go through their setters, so
    /// their view values are notified; effectValueScale, the statistic bonuses and the additive
    /// fields are left as they are.
    /// </summary>
    public void SetDefaultScale()
    {
        effectDurationScale = 1;
        ScoreScale = 1;
        CoinScale = 1;
        ExpScale = 1;
        DistanceScoreScale = 1;
    }

    #region GameDataSource Getter and Setter
    /// <summary>
    /// Adds to a value instead of replacing it, but only for the two statistic multipliers; every
    /// other type is silently ignored.
    /// </summary>
    public void AddFloatParameter(float value, ModifyDataType type)
    {
        switch (type)
        {
            // Goes through the property so the change reaches ViewScoreScale: a bonus of 0.2 plus
            // 0.1 becomes 0.3 and the bound score view is told to refresh.
            case ModifyDataType.StatisticExtraScoreScale:
                StatisticExtraScoreScale += value;
                break;
            case ModifyDataType.StatisticExtraCoinScale:
                StatisticExtraCoinScale += value;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Maps each ModifyDataType member to one stored value. Properties and fields here return the
    /// same numbers, since those getters have no side effects; None and any member without a case
    /// fall to the default and read as 0.
    /// </summary>
    public float GetFloatParameter(ModifyDataType type)
    {
        switch (type)
        {
            case ModifyDataType.ScoreScale:
                return ScoreScale;

            case ModifyDataType.DropCoinNumber:
                return DropCoinNumber;

            case ModifyDataType.DistanceScoreScale:
                return DistanceScoreScale;

            case ModifyDataType.ExpScale:
                return ExpScale;

            // Hp returns the stored base value only; extraHP is a separate entry and is not added
            // here.
            case ModifyDataType.Hp:
                return Hp;

            case ModifyDataType.ExtraHP:
                return extraHP;

            case ModifyDataType.CoinScale:
                return CoinScale;

            case ModifyDataType.AttackPoint:
                return AttackPoint;

            // effectDurationScale and effectValueScale start at 1 rather than 0, so a caller
            // multiplying by them gets no change from an untouched model.
            case ModifyDataType.EffectDurationScale:
                return effectDurationScale;

            case ModifyDataType.EffectValueScale:
                return effectValueScale;

            case ModifyDataType.IronCollectExtraCoin:
                return ironCollectExtraCoin;

            case ModifyDataType.SmallScoreCollectExtraCoin:
                return smallScoreCollectExtraCoin;

            case ModifyDataType.EffectCollectExtraCoin:
                return effectCollectExtraCoin;

            case ModifyDataType.CollectSilverExtraScore:
                return collectSilverExtraScore;

            case ModifyDataType.CollectDrumstickExtraScore:
                return collectDrumstickExtraScore;

            case ModifyDataType.DamageObstacleExtraScoreScale:
                return damageObstacleExtraScoreScale;

            case ModifyDataType.DamageObstacleExtraCoin:
                return damageObstacleExtraCoin;

            case ModifyDataType.DamageObstacleExtraScore:
                return damageObstacleExtraScore;

            case ModifyDataType.DecreaseObstacleDamageScale:
                return decreaseObstacleDamageScale;

            case ModifyDataType.DecreaseObstacleDamagePropobility:
                return decreaseObstacleDamagePropobility;

            case ModifyDataType.FeverLevelExtraCoin:
                return feverLevelExtraCoin;

            case ModifyDataType.CoinCollectExtraFeverEnergy:
                return coinCollectExtraFeverEnergy;

            case ModifyDataType.SocreCollectExtraFeverEnergy:
                return socreCollectExtraFeverEnergy;

            case ModifyDataType.EffectCollectExtraFeverEnergy:
                return effectCollectExtraFeverEnergy;

            case ModifyDataType.KillEnemyExtraCoin:
                return killEnemyExtraCoin;

            case ModifyDataType.DecreaseEnemyDamageScale:
                return decreaseEnemyDamageScale;

            case ModifyDataType.IgnoreEnemyDamagePropobility:
                return ignoreEnemyDamagePropobility;

            case ModifyDataType.CriticalDamagePropobility:
                return criticalDamagePropobility;

            case ModifyDataType.KnockBackEnemyDropTurnipPropbility:
                return knockBackEnemyDropTurnipPropbility;

            case ModifyDataType.KillEnemyExtraFeverEnergy:
                return killEnemyExtraFeverEnergy;

            case ModifyDataType.KillEnemyExtraScore:
                return killEnemyExtraScore;

            case ModifyDataType.KillNormalEnemyExtraCoin:
                return killNormalEnemyExtraCoin;

            case ModifyDataType.KillEnemyScoreScale:
                return killEnemyScoreScale;

            case ModifyDataType.KillEnemyExtraScoreScale:
                return killEnemyExtraScoreScale;

            case ModifyDataType.KillEnemySkillCoolDown:
                return killEnemySkillCoolDown;

            case ModifyDataType.PerfectKillExtraScore:
                return perfectKillExtraScore;

            case ModifyDataType.PerfectAttackExtraCoin:
                return perfectAttackExtraCoin;

            case ModifyDataType.ForwardPerfectCoin:
                return forwardPerfectCoin;

            case ModifyDataType.SkillExtraDuration:
                return skillExtraDuration;

            case ModifyDataType.SkillExtraScoreScale:
                return skillExtraScoreScale;

            case ModifyDataType.SkillMagnetDuration:
                return skillMagnetDuration;

            case ModifyDataType.SkillKillCoolDown:
                return skillKillCoolDown;

            case ModifyDataType.SkillKillExtraScore:
                return skillKillExtraScore;

            case ModifyDataType.SkillShieldDuration:
                return skillShieldDuration;

            case ModifyDataType.SkillCoolDown:
                return skillCoolDown;

            case ModifyDataType.SkillDamageObstacleScore:
                return skillDamageObstacleScore;

            case ModifyDataType.StatisticExtraScoreScale:
                return statisticExtraScoreScale;

            case ModifyDataType.StatisticExtraCoinScale:
                // Returns the same value as the field; the property is used here because this
                // field is private and only reachable through it.
                return StatisticExtraCoinScale;

            case ModifyDataType.StatisticExtraExpScale:
                return statisticExtraExpScale;

            case ModifyDataType.CreateCoinTime:
                return createCoinTime;

            case ModifyDataType.CreatCoinNumber:
                return creatCoinNumber;

            case ModifyDataType.ExtraPropDuration:
                return extraPropDuration;

            case ModifyDataType.BoostExtraDuration:
                return boostExtraDuration;

            case ModifyDataType.ShieldExtraDuration:
                return shieldExtraDuration;

            case ModifyDataType.ResumeHpExtraValue:
                return resumeHpExtraValue;

            case ModifyDataType.InvincibleExtraDuration:
                return invincibleExtraDuration;

            case ModifyDataType.ScoreScaleExtraDuration:
                return scoreScaleExtraDuration;

            case ModifyDataType.CoinScaletExtraDuration:
                return coinScaletExtraDuration;

            case ModifyDataType.DangerConvertExtraDuration:
                return dangerConvertExtraDuration;

            case ModifyDataType.CoinUpgradeExtraDuration:
                return coinUpgradeExtraDuration;

            case ModifyDataType.AutoAttackExtraDuration:
                return autoAttackExtraDuration;

            case ModifyDataType.IntensifiedAttackExtraDuration:
                return intensifiedAttackExtraDuration;

            case ModifyDataType.MagnetExtraDuration:
                return magnetExtraDuration;

            case ModifyDataType.RandomEffectCreateTime:
                return randomEffectCreateTime;

            case ModifyDataType.GaintExtraDuration:
                return gaintExtraDuration;

            case ModifyDataType.ExtraBullet:
                return extraBullet;

            case ModifyDataType.HurtResumeHPTimes:
                return hurtResumeHPTimes;

            case ModifyDataType.PerfectColloectSkillCoolDown:
                return perfectColloectSkillCoolDown;

            case ModifyDataType.DeadBoostTime:
                return deadBoostTime;

            case ModifyDataType.ComboExtraScore:
                return comboExtraScore;

            case ModifyDataType.TookSkillATKDuration:
                return tookSkillATKDuration;

            case ModifyDataType.DoubleCoinExtraDuration:
                return doubleCoinExtraDuration;

            case ModifyDataType.DoubleScoreExtraDuration:
                return doubleScoreExtraDuration;

            case ModifyDataType.PerfectExtraDuration:
                return perfectExtraDuration;

            case ModifyDataType.SmallScoreCollectExtraScore:
                return smallScoreCollectExtraScore;

            case ModifyDataType.CreateShieldTime:
                return createShieldTime;

            case ModifyDataType.CreateAttackTime:
                return createAttackTime;

            case ModifyDataType.CreateBulletTime:
                return createBulletTime;

            case ModifyDataType.CreateScoreConvertTime:
                return createScoreConvertTime;

            case ModifyDataType.CreateDangerConvertTime:
                return createDangerConvertTime;

            case ModifyDataType.FlyEnemyDoubleScore:
                return flyEnemyDoubleScore;

            case ModifyDataType.PerfectFireAttackCount:
                return perfectFireAttackCount;

            case ModifyDataType.PerfectDangerConvertCount:
                return perfectDangerConvertCount;

            case ModifyDataType.KillEnemyInvincibleCount:
                return killEnemyInvincibleCount;

            case ModifyDataType.PerfectAddBulletCount:
                return perfectAddBulletCount;

            case ModifyDataType.PerfectPerfectEffectCount:
                return perfectPerfectEffectCount;

            case ModifyDataType.ObstacleAttackEffectCount:
                return obstacleAttackEffectCount;

            case ModifyDataType.ObstacleWaveAttackCount:
                return obstacleWaveAttackCount;

            case ModifyDataType.PerfectInvincibleCount:
                return perfectInvincibleCount;

            case ModifyDataType.BombGoldNumber:
                return bombGoldNumber;

            case ModifyDataType.PerfectCollectMagnetCount:
                return perfectCollectMagnetCount;

            case ModifyDataType.MechaAttackScale:
                return mechaAttackScale;

            case ModifyDataType.TransformExtraDuration:
                return transformExtraDuration;

            case ModifyDataType.SkillAttackScale:
                return skillAttackScale;

            case ModifyDataType.ExtraSkillCount:
                return extraSkillCount;

            // Returning 0 for unknown types lets CheckHasAbility treat a missing entry as an
            // absent ability instead of failing.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Replaces a single value picked by enum. Cases that go through a property inherit its side
    /// effects: ScoreScale, CoinScale, DropCoinNumber and StatisticExtraCoinScale raise
    /// notifications, Hp and AttackPoint can touch the live player; the rest write fields silently.
    /// </summary>
    public void SetFloatParameter(float value, ModifyDataType type)
    {
        switch (type)
        {
            case ModifyDataType.ScoreScale:
                ScoreScale = value;
                break;

            case ModifyDataType.DropCoinNumber:
                DropCoinNumber = value;
                break;

            case ModifyDataType.DistanceScoreScale:
                DistanceScoreScale = value;
                break;

            case ModifyDataType.ExpScale:
                ExpScale = value;
                break;

            // During play this ends in the player's attribute Reset call whenever the value
            // differs from the current hp.
            case ModifyDataType.Hp:
                Hp = value;
                break;

            case ModifyDataType.ExtraHP:
                extraHP = value;
                break;

            case ModifyDataType.CoinScale:
                CoinScale = value;
                break;

            // During play the new attack point is copied straight onto the player's attribute
            // config when it differs.
            case ModifyDataType.AttackPoint:
                AttackPoint = value;
                break;

            case ModifyDataType.EffectDurationScale:
                effectDurationScale = value;
                break;

            case ModifyDataType.EffectValueScale:
                effectValueScale = value;
                break;

            case ModifyDataType.IronCollectExtraCoin:
                ironCollectExtraCoin = value;
                break;

            case ModifyDataType.SmallScoreCollectExtraCoin:
                smallScoreCollectExtraCoin = value;
                break;

            case ModifyDataType.EffectCollectExtraCoin:
                effectCollectExtraCoin = value;
                break;

            case ModifyDataType.CollectSilverExtraScore:
                collectSilverExtraScore = value;
                break;

            case ModifyDataType.CollectDrumstickExtraScore:
                collectDrumstickExtraScore = value;
                break;

            case ModifyDataType.DamageObstacleExtraScoreScale:
                damageObstacleExtraScoreScale = value;
                break;

            case ModifyDataType.DamageObstacleExtraCoin:
                damageObstacleExtraCoin = value;
                break;

            case ModifyDataType.DamageObstacleExtraScore:
                damageObstacleExtraScore = value;
                break;

            case ModifyDataType.DecreaseObstacleDamageScale:
                decreaseObstacleDamageScale = value;
                break;

            case ModifyDataType.DecreaseObstacleDamagePropobility:
                decreaseObstacleDamagePropobility = value;
                break;

            case ModifyDataType.FeverLevelExtraCoin:
                feverLevelExtraCoin = value;
                break;

            case ModifyDataType.CoinCollectExtraFeverEnergy:
                coinCollectExtraFeverEnergy = value;
                break;

            case ModifyDataType.SocreCollectExtraFeverEnergy:
                socreCollectExtraFeverEnergy = value;
                break;

            case ModifyDataType.EffectCollectExtraFeverEnergy:
                effectCollectExtraFeverEnergy = value;
                break;

            case ModifyDataType.KillEnemyExtraCoin:
                killEnemyExtraCoin = value;
                break;

            case ModifyDataType.DecreaseEnemyDamageScale:
                decreaseEnemyDamageScale = value;
                break;

            case ModifyDataType.IgnoreEnemyDamagePropobility:
                ignoreEnemyDamagePropobility = value;
                break;

            case ModifyDataType.CriticalDamagePropobility:
                criticalDamagePropobility = value;
                break;

            case ModifyDataType.KnockBackEnemyDropTurnipPropbility:
                knockBackEnemyDropTurnipPropbility = value;
                break;

            case ModifyDataType.KillEnemyExtraFeverEnergy:
                killEnemyExtraFeverEnergy = value;
                break;

            case ModifyDataType.KillEnemyExtraScore:
                killEnemyExtraScore = value;
                break;

            case ModifyDataType.KillNormalEnemyExtraCoin:
                killNormalEnemyExtraCoin = value;
                break;

            case ModifyDataType.KillEnemyScoreScale:
                killEnemyScoreScale = value;
                break;

            case ModifyDataType.KillEnemyExtraScoreScale:
                killEnemyExtraScoreScale = value;
                break;

            case ModifyDataType.KillEnemySkillCoolDown:
                killEnemySkillCoolDown = value;
                break;

            case ModifyDataType.PerfectKillExtraScore:
                perfectKillExtraScore = value;
                break;

            case ModifyDataType.PerfectAttackExtraCoin:
                perfectAttackExtraCoin = value;
                break;

            case ModifyDataType.ForwardPerfectCoin:
                forwardPerfectCoin = value;
                break;

            case ModifyDataType.SkillExtraDuration:
                skillExtraDuration = value;
                break;

            case ModifyDataType.SkillExtraScoreScale:
                skillExtraScoreScale = value;
                break;

            case ModifyDataType.SkillMagnetDuration:
                skillMagnetDuration = value;
                break;

            case ModifyDataType.SkillKillCoolDown:
                skillKillCoolDown = value;
                break;

            case ModifyDataType.SkillKillExtraScore:
                skillKillExtraScore = value;
                break;

            case ModifyDataType.SkillShieldDuration:
                skillShieldDuration = value;
                break;

            case ModifyDataType.SkillCoolDown:
                skillCoolDown = value;
                break;

            case ModifyDataType.SkillDamageObstacleScore:
                skillDamageObstacleScore = value;
                break;

            // This case writes the field directly, so ViewScoreScale gets no notification from it,
            // whereas AddFloatParameter for the same type goes through the property and does
            // notify.
            case ModifyDataType.StatisticExtraScoreScale:
                statisticExtraScoreScale = value;
                break;

            // Through the property, so a change here announces ViewCoinScale.
            case ModifyDataType.StatisticExtraCoinScale:
                StatisticExtraCoinScale = value;
                break;

            case ModifyDataType.StatisticExtraExpScale:
                statisticExtraExpScale = value;
                break;

            case ModifyDataType.CreateCoinTime:
                createCoinTime = value;
                break;

            case ModifyDataType.CreatCoinNumber:
                creatCoinNumber = value;
                break;

            case ModifyDataType.ExtraPropDuration:
                extraPropDuration = value;
                break;

            case ModifyDataType.BoostExtraDuration:
                boostExtraDuration = value;
                break;

            case ModifyDataType.ShieldExtraDuration:
                shieldExtraDuration = value;
                break;

            case ModifyDataType.ResumeHpExtraValue:
                resumeHpExtraValue = value;
                break;

            case ModifyDataType.InvincibleExtraDuration:
                invincibleExtraDuration = value;
                break;

            case ModifyDataType.ScoreScaleExtraDuration:
                scoreScaleExtraDuration = value;
                break;

            case ModifyDataType.CoinScaletExtraDuration:
                coinScaletExtraDuration = value;
                break;

            case ModifyDataType.DangerConvertExtraDuration:
                dangerConvertExtraDuration = value;
                break;

            case ModifyDataType.CoinUpgradeExtraDuration:
                coinUpgradeExtraDuration = value;
                break;

            case ModifyDataType.AutoAttackExtraDuration:
                autoAttackExtraDuration = value;
                break;

            case ModifyDataType.IntensifiedAttackExtraDuration:
                intensifiedAttackExtraDuration = value;
                break;

            case ModifyDataType.MagnetExtraDuration:
                magnetExtraDuration = value;
                break;

            case ModifyDataType.RandomEffectCreateTime:
                randomEffectCreateTime = value;
                break;

            case ModifyDataType.GaintExtraDuration:
                gaintExtraDuration = value;
                break;

            case ModifyDataType.ExtraBullet:
                extraBullet = value;
                break;

            case ModifyDataType.HurtResumeHPTimes:
                hurtResumeHPTimes = value;
                break;

            case ModifyDataType.PerfectColloectSkillCoolDown:
                perfectColloectSkillCoolDown = value;
                break;

            case ModifyDataType.DeadBoostTime:
                deadBoostTime = value;
                break;

            case ModifyDataType.ComboExtraScore:
                comboExtraScore = value;
                break;

            case ModifyDataType.TookSkillATKDuration:
                tookSkillATKDuration = value;
                break;

            case ModifyDataType.DoubleCoinExtraDuration:
                doubleCoinExtraDuration = value;
                break;

            case ModifyDataType.DoubleScoreExtraDuration:
                doubleScoreExtraDuration = value;
                break;

            case ModifyDataType.PerfectExtraDuration:
                perfectExtraDuration = value;
                break;

            case ModifyDataType.SmallScoreCollectExtraScore:
                smallScoreCollectExtraScore = value;
                break;

            case ModifyDataType.CreateShieldTime:
                createShieldTime = value;
                break;

            case ModifyDataType.CreateAttackTime:
                createAttackTime = value;
                break;

            case ModifyDataType.CreateBulletTime:
                createBulletTime = value;
                break;

            case ModifyDataType.CreateScoreConvertTime:
                createScoreConvertTime = value;
                break;

            case ModifyDataType.CreateDangerConvertTime:
                createDangerConvertTime = value;
                break;

            case ModifyDataType.FlyEnemyDoubleScore:
                flyEnemyDoubleScore = value;
                break;

            case ModifyDataType.PerfectFireAttackCount:
                perfectFireAttackCount = value;
                break;

            case ModifyDataType.PerfectDangerConvertCount:
                perfectDangerConvertCount = value;
                break;

            case ModifyDataType.KillEnemyInvincibleCount:
                killEnemyInvincibleCount = value;
                break;

            case ModifyDataType.PerfectAddBulletCount:
                perfectAddBulletCount = value;
                break;

            case ModifyDataType.PerfectPerfectEffectCount:
                perfectPerfectEffectCount = value;
                break;

            case ModifyDataType.ObstacleAttackEffectCount:
                obstacleAttackEffectCount = value;
                break;

            case ModifyDataType.ObstacleWaveAttackCount:
                obstacleWaveAttackCount = value;
                break;

            case ModifyDataType.PerfectInvincibleCount:
                perfectInvincibleCount = value;
                break;

            case ModifyDataType.BombGoldNumber:
                bombGoldNumber = value;
                break;

            case ModifyDataType.PerfectCollectMagnetCount:
                perfectCollectMagnetCount = value;
                break;

            case ModifyDataType.MechaAttackScale:
                mechaAttackScale = value;
                break;

            case ModifyDataType.TransformExtraDuration:
                transformExtraDuration = value;
                break;

            case ModifyDataType.SkillAttackScale:
                skillAttackScale = value;
                break;

            case ModifyDataType.ExtraSkillCount:
                extraSkillCount = value;
                break;

            // None and unknown types change nothing and report nothing back to the caller.
            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// Copies the other model's tuning values onto this instance in place, keeping this object's
    /// own identity, bindings, inGamePlay flag and BindName. A null target throws on the first line
    /// before anything changes.
    /// </summary>
    public void CopyClone(GameDataSourceModel target)
    {
        // Going through the properties means changed values raise their notifications here, and
        // unchanged ones are skipped by the setters' equality checks.
        this.ScoreScale = target.ScoreScale;
        this.DropCoinNumber = target.DropCoinNumber;
        this.DistanceScoreScale = target.DistanceScoreScale;
        this.ExpScale = target.ExpScale;
        // Hp is copied before AttackPoint, so during play the player's attribute Reset runs first
        // and the new attack point is pushed onto the player after it.
        this.Hp = target.Hp;
        this.extraHP = target.extraHP;
        this.CoinScale = target.CoinScale;
        this.AttackPoint = target.AttackPoint;
        // From here most values are plain field copies and raise no notification, even when they
        // change.
        this.effectDurationScale = target.effectDurationScale;
        this.effectValueScale = target.effectValueScale;
        this.ironCollectExtraCoin = target.ironCollectExtraCoin;
        this.smallScoreCollectExtraCoin = target.smallScoreCollectExtraCoin;
        this.effectCollectExtraCoin = target.effectCollectExtraCoin;
        this.collectSilverExtraScore = target.collectSilverExtraScore;
        this.collectDrumstickExtraScore = target.collectDrumstickExtraScore;
        this.damageObstacleExtraScoreScale = target.damageObstacleExtraScoreScale;
        this.damageObstacleExtraCoin = target.damageObstacleExtraCoin;
        this.damageObstacleExtraScore = target.damageObstacleExtraScore;
        this.decreaseObstacleDamageScale = target.decreaseObstacleDamageScale;
        this.decreaseObstacleDamagePropobility = target.decreaseObstacleDamagePropobility;
        this.feverLevelExtraCoin = target.feverLevelExtraCoin;
        this.coinCollectExtraFeverEnergy = target.coinCollectExtraFeverEnergy;
        this.socreCollectExtraFeverEnergy = target.socreCollectExtraFeverEnergy;
        this.effectCollectExtraFeverEnergy = target.effectCollectExtraFeverEnergy;
        this.killEnemyExtraCoin = target.killEnemyExtraCoin;
        this.decreaseEnemyDamageScale = target.decreaseEnemyDamageScale;
        this.ignoreEnemyDamagePropobility = target.ignoreEnemyDamagePropobility;
        this.criticalDamagePropobility = target.criticalDamagePropobility;
        this.knockBackEnemyDropTurnipPropbility = target.knockBackEnemyDropTurnipPropbility;
        this.killEnemyExtraFeverEnergy = target.killEnemyExtraFeverEnergy;
        this.killEnemyExtraScore = target.killEnemyExtraScore;
        this.killNormalEnemyExtraCoin = target.killNormalEnemyExtraCoin;
        this.killEnemyScoreScale = target.killEnemyScoreScale;
        this.killEnemyExtraScoreScale = target.killEnemyExtraScoreScale;
        this.killEnemySkillCoolDown = target.killEnemySkillCoolDown;
        this.perfectKillExtraScore = target.perfectKillExtraScore;
        this.perfectAttackExtraCoin = target.perfectAttackExtraCoin;
        this.forwardPerfectCoin = target.forwardPerfectCoin;
        this.skillExtraDuration = target.skillExtraDuration;
        this.skillExtraScoreScale = target.skillExtraScoreScale;
        this.skillMagnetDuration = target.skillMagnetDuration;
        this.skillKillCoolDown = target.skillKillCoolDown;
        this.skillKillExtraScore = target.skillKillExtraScore;
        this.skillShieldDuration = target.skillShieldDuration;
        this.skillCoolDown = target.skillCoolDown;
        this.skillDamageObstacleScore = target.skillDamageObstacleScore;
        // statisticExtraScoreScale is copied by field and sends no ViewScoreScale notice, while
        // the coin bonus on the next line goes through its property and does notify ViewCoinScale.
        this.statisticExtraScoreScale = target.statisticExtraScoreScale;
        this.StatisticExtraCoinScale = target.StatisticExtraCoinScale;
        this.statisticExtraExpScale = target.statisticExtraExpScale;
        this.createCoinTime = target.createCoinTime;
        this.creatCoinNumber = target.creatCoinNumber;
        this.extraPropDuration = target.extraPropDuration;
        this.boostExtraDuration = target.boostExtraDuration;
        this.shieldExtraDuration = target.shieldExtraDuration;
        this.resumeHpExtraValue = target.resumeHpExtraValue;
        this.invincibleExtraDuration = target.invincibleExtraDuration;
        this.scoreScaleExtraDuration = target.scoreScaleExtraDuration;
        this.coinScaletExtraDuration = target.coinScaletExtraDuration;
        this.dangerConvertExtraDuration = target.dangerConvertExtraDuration;
        this.coinUpgradeExtraDuration = target.coinUpgradeExtraDuration;
        this.autoAttackExtraDuration = target.autoAttackExtraDuration;
        this.intensifiedAttackExtraDuration = target.intensifiedAttackExtraDuration;
        this.magnetExtraDuration = target.magnetExtraDuration;
        this.randomEffectCreateTime = target.randomEffectCreateTime;
        this.gaintExtraDuration = target.gaintExtraDuration;
        this.extraBullet = target.extraBullet;
        this.hurtResumeHPTimes = target.hurtResumeHPTimes;
        this.perfectColloectSkillCoolDown = target.perfectColloectSkillCoolDown;
        this.deadBoostTime = target.deadBoostTime;
        this.comboExtraScore = target.comboExtraScore;
        this.tookSkillATKDuration = target.tookSkillATKDuration;
        this.doubleCoinExtraDuration = target.doubleCoinExtraDuration;
        this.doubleScoreExtraDuration = target.doubleScoreExtraDuration;
        this.perfectExtraDuration = target.perfectExtraDuration;
        this.smallScoreCollectExtraScore = target.smallScoreCollectExtraScore;
        this.createShieldTime = target.createShieldTime;
        this.createAttackTime = target.createAttackTime;
        this.createBulletTime = target.createBulletTime;
        this.createScoreConvertTime = target.createScoreConvertTime;
        this.createDangerConvertTime = target.createDangerConvertTime;
        this.flyEnemyDoubleScore = target.flyEnemyDoubleScore;
        this.perfectFireAttackCount = target.perfectFireAttackCount;
        this.perfectDangerConvertCount = target.perfectDangerConvertCount;
        this.killEnemyInvincibleCount = target.killEnemyInvincibleCount;
        this.perfectAddBulletCount = target.perfectAddBulletCount;
        this.perfectPerfectEffectCount = target.perfectPerfectEffectCount;
        this.obstacleAttackEffectCount = target.obstacleAttackEffectCount;
        this.obstacleWaveAttackCount = target.obstacleWaveAttackCount;
        this.perfectInvincibleCount = target.perfectInvincibleCount;
        this.bombGoldNumber = target.bombGoldNumber;
        this.perfectCollectMagnetCount = target.perfectCollectMagnetCount;
        this.mechaAttackScale = target.mechaAttackScale;
        this.transformExtraDuration = target.transformExtraDuration;
        this.skillAttackScale = target.skillAttackScale;
        this.extraSkillCount = target.extraSkillCount;
    }

    #region Data Field To Enum Str
    /// <summary>
    /// Builds source text for the ModifyDataType enum and for GetFloatParameter, SetFloatParameter
    /// and CopyClone from this class's float fields, then writes it to the console; it changes no
    /// state.
    /// </summary>
    static void OutputTypeField()
    {
        System.Type baseType = typeof(GameDataSourceModel);
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        // Picks up public and private instance fields. .NET does not promise any order for
        // GetFields, so the printed enum order can differ from the declaration order above.
        FieldInfo[] fieldInfos = baseType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        int index = 1;

        // The first line is an attribute named after ExcelSerializer, written as text only;
        // nothing here applies it.
        builder.AppendLine("[ExcelSerializer.IgnoreEnumValidation]");
        builder.AppendLine("public enum ModifyDataType");
        builder.AppendLine("{");
        // None is emitted first, so it takes the value 0 and every field-based member follows it.
        builder.AppendLine("\tNone,");

        foreach (FieldInfo info in fieldInfos)
        {
            // Only float fields become enum members, so inGamePlay (bool) and BindName (string)
            // are left out.
            if (info.FieldType == typeof(float))
            {
                // Upper-cases the first letter to form the member name: scoreScale becomes
                // ScoreScale and extraHP becomes ExtraHP.
                string fieldName = char.ToUpper(info.Name[0]) + info.Name.Substring(1);
                builder.AppendLine(string.Format("\t{0},", fieldName));
                index++;
            }
        }

        builder.AppendLine("}");
        builder.AppendLine();

        // 输出get set方法
        builder.AppendLine("\t#region GameDataSource Getter and Setter");
        // The getter text is built in the same field order as the enum, so each case lines up with
        // one member.
        builder.AppendLine("\tpublic float GetFloatParameter(ModifyDataType type)");
        builder.AppendLine("\t{");
        builder.AppendLine("\t\tswitch (type)");
        builder.AppendLine("\t\t{");

        foreach (FieldInfo info in fieldInfos)
        {
            if (info.FieldType == typeof(float))
            {
                string fieldName = char.ToUpper(info.Name[0]) + info.Name.Substring(1);

                // A private field is read through its capitalized property name, since the backing
                // field is meant to be reached that way: hp yields return Hp. Public fields keep
                // their own name.
                if (info.IsPrivate)
                {
                    builder.AppendLine(string.Format("\t\t\tcase ModifyDataType.{0}:\n\t\t\t\treturn {1};\n", fieldName, fieldName));
                }
                else
                {
                    builder.AppendLine(string.Format("\t\t\tcase ModifyDataType.{0}:\n\t\t\t\treturn {1};\n", fieldName, info.Name));
                }
            }
        }

        // Unmatched types return 0, as in the hand-written getter above.
        builder.AppendLine("\t\t\tdefault:\n\t\t\t\treturn 0;\n");
        builder.AppendLine("\t\t}");
        builder.AppendLine("\t}");
        builder.AppendLine();

        // The setter text uses the same rule as the getter: private fields are assigned through
        // their properties, so the setter side effects come with them.
        builder.AppendLine("\tpublic void SetFloatParameter(float value, ModifyDataType type)");
        builder.AppendLine("\t{");
        builder.AppendLine("\t\tswitch (type)");
        builder.AppendLine("\t\t{");

        foreach (FieldInfo info in fieldInfos)
        {
            if (info.FieldType == typeof(float))
            {
                string fieldName = char.ToUpper(info.Name[0]) + info.Name.Substring(1);

                if (info.IsPrivate)
                {
                    builder.AppendLine(string.Format("\t\t\tcase ModifyDataType.{0}:\n{1} = value;\n\t\t\t\tbreak;\n", fieldName, fieldName));
                }
                else
                {
                    builder.AppendLine(string.Format("\t\t\tcase ModifyDataType.{0}:\n{1} = value;\n\t\t\t\tbreak;\n", fieldName, info.Name));
                }
            }
        }

        builder.AppendLine("\t\t\tdefault:\n\t\t\t\tbreak;\n");
        builder.AppendLine("\t\t}");
        builder.AppendLine("\t}");

        builder.AppendLine("#endregion");
        builder.AppendLine();

        // The copy method text follows the same rule: this.Hp = target.Hp for private hp,
        // this.extraHP = target.extraHP for a public field.
        builder.AppendLine("\tpublic void CopyClone(GameDataSourceModel target)");
        builder.AppendLine("\t{");

        foreach (FieldInfo info in fieldInfos)
        {
            if (info.FieldType == typeof(float))
            {
                string fieldName = char.ToUpper(info.Name[0]) + info.Name.Substring(1);

                if (info.IsPrivate)
                {
                    builder.AppendLine(string.Format("\t\tthis.{0} = target.{1};", fieldName, fieldName));
                }
                else
                {
                    builder.AppendLine(string.Format("\t\tthis.{0} = target.{1};", info.Name, info.Name));
                }
            }
        }
        builder.AppendLine("\t}");
        // All the text goes out in a single write only after every section is built; nothing is
        // saved to a file.
        System.Console.Write(builder.ToString());
    }
    #endregion
}
