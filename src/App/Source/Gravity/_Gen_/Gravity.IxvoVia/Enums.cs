//------------------------------------------------------------------------------
// 此代码为自动生成_请勿直接修改
//------------------------------------------------------------------------------

using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{    
    /// <summary>
    /// 邮件过期方式
    /// </summary>
    public enum MailExpireType
    {
        /// <summary>
        /// 永不过期
        /// </summary>
        Never = 0,
        /// <summary>
        /// 发送后保留一定时间
        /// </summary>
        AfterSend = 1,
        /// <summary>
        /// 在指定时刻过期
        /// </summary>
        SpecifiedDateTime = 2,
    }
    
    /// <summary>
    /// Success is 0, so a default or unset MailResult reads as Success. Any other outcome has to be
    /// assigned explicitly.
    /// </summary>
    public enum MailResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 不合法 Mail ID
        /// </summary>
        InvalidMailID = 1,
    }
    
    /// <summary>
    /// 邮件状态
    /// </summary>
    public enum MailState
    {
        /// <summary>
        /// 未读
        /// </summary>
        Unread = 0,
        /// <summary>
        /// 已读
        /// </summary>
        Read = 1,
        /// <summary>
        /// 已领取奖励
        /// </summary>
        RewardClaimed = 2,
    }
    
    /// <summary>
    /// 邮件类型
    /// </summary>
    public enum MailType
    {
        /// <summary>
        /// 系统邮件
        /// </summary>
        System = 0,
        /// <summary>
        /// 用户邮件
        /// </summary>
        User = 1,
    }
    
    /// <summary>
    /// First, Second and Third run 0, 1, 2 in the same order as declared. A default value therefore
    /// reads as First, and comparing the numbers follows that order.
    /// </summary>
    public enum MechaEvolveLevelName
    {
        /// <summary>
        /// 初级
        /// </summary>
        First = 0,
        /// <summary>
        /// 中级
        /// </summary>
        Second = 1,
        /// <summary>
        /// 高级
        /// </summary>
        Third = 2,
    }
    
    /// <summary>
    /// This is a struct, so every assignment or pass by value copies all three fields. Changing a
    /// copy leaves the stored effect untouched. A default instance has EffectType None, Value 0 and
    /// UnlockLevel 0.
    /// </summary>
    public struct MechaRunesEffect
    {
        /// <summary>
        /// Because ModifyDataType.None is 0, an effect that was never filled in carries None here.
        /// </summary>
        public ModifyDataType EffectType;
        public float Value;
        public int UnlockLevel;
    }
    
    /// <summary>
    /// SS through E run 0 to 6 without gaps. The default is SS, not E. Any cast from a number
    /// outside 0..6 gives a value with no name.
    /// </summary>
    public enum MechaSlot
    {
        SS = 0,
        S = 1,
        A = 2,
        B = 3,
        C = 4,
        D = 5,
        E = 6,
    }
    
    /// <summary>
    /// NeedOnline is 4 and AlreadyClaimed is 3 here, but MonthCardRewardResult numbers them
    /// differently. Compare results of the two enums by name, never by number. A default value
    /// reads as Success.
    /// </summary>
    public enum MissionResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 不合法 Mission ID
        /// </summary>
        InvalidMissionID = 1,
        /// <summary>
        /// 任务未完成
        /// </summary>
        UncompletedMission = 2,
        /// <summary>
        /// 任务已领取
        /// </summary>
        AlreadyClaimed = 3,
        /// <summary>
        /// 任务需要在线才可领取
        /// </summary>
        NeedOnline = 4,
    }
    
    /// <summary>
    /// 任务状态
    /// </summary>
    public enum MissionState
    {
        /// <summary>
        /// 未完成
        /// </summary>
        Uncompleted = 0,
        /// <summary>
        /// 已完成
        /// </summary>
        Completed = 1,
        /// <summary>
        /// 已领取
        /// </summary>
        Claimed = 2,
    }
    
    /// <summary>
    /// 任务类型
    /// </summary>
    public enum MissionType
    {
        /// <summary>
        /// 主线任务
        /// </summary>
        Storyline = 0,
        /// <summary>
        /// 关卡任务
        /// </summary>
        Level = 1,
        /// <summary>
        /// 日常任务
        /// </summary>
        Daily = 2,
        /// <summary>
        /// 逮捕任务
        /// </summary>
        Star = 3,
        /// <summary>
        /// 活动任务
        /// </summary>
        Activity = 4,
    }
    
    /// <summary>
    /// Every value from 0 to 95 is named and there are no gaps. For example, (ModifyDataType)95 is
    /// ExtraSkillCount, while 96 has no name. The numbers are explicit, so reordering entries in
    /// the source does not renumber them; a new member needs a value that is not already used.
    /// </summary>
    [IgnoreEnumValidation]
    public enum ModifyDataType
    {
        /// <summary>
        /// 空属性
        /// </summary>
        None = 0,
        /// <summary>
        /// 得分增幅
        /// </summary>
        ScoreScale = 1,
        /// <summary>
        /// 每次掉落金币数量
        /// </summary>
        DropCoinNumber = 2,
        /// <summary>
        /// 根据跑酷距离获取的得分Scale
        /// </summary>
        DistanceScoreScale = 3,
        /// <summary>
        /// 经验增幅
        /// </summary>
        ExpScale = 4,
        /// <summary>
        /// 角色初始生命值
        /// </summary>
        Hp = 5,
        /// <summary>
        /// 生命值额外增幅数值
        /// </summary>
        ExtraHP = 6,
        /// <summary>
        /// 金币增幅
        /// </summary>
        CoinScale = 7,
        /// <summary>
        /// 角色狗狗弹药伤害值
        /// </summary>
        AttackPoint = 8,
        /// <summary>
        /// 效果持续时间增幅
        /// </summary>
        EffectDurationScale = 9,
        /// <summary>
        /// 效果数值（如转换为得分的数值）增幅
        /// </summary>
        EffectValueScale = 10,
        /// <summary>
        /// 收集金币额外金币数
        /// </summary>
        IronCollectExtraCoin = 11,
        /// <summary>
        /// 收集小骨头额外金币数
        /// </summary>
        SmallScoreCollectExtraCoin = 12,
        /// <summary>
        /// 获取特效收集额外金币数
        /// </summary>
        EffectCollectExtraCoin = 13,
        /// <summary>
        /// 收集白骨额外得分
        /// </summary>
        CollectSilverExtraScore = 14,
        /// <summary>
        /// 收集大骨头额外得分
        /// </summary>
        CollectDrumstickExtraScore = 15,
        /// <summary>
        /// 破坏障碍物额外得分增幅
        /// </summary>
        DamageObstacleExtraScoreScale = 16,
        /// <summary>
        /// 破坏障碍物额外获得金币数（不+0）
        /// </summary>
        DamageObstacleExtraCoin = 17,
        /// <summary>
        /// 破坏障碍物额外得分（不*0）
        /// </summary>
        DamageObstacleExtraScore = 18,
        /// <summary>
        /// 角色商品受到障碍物伤害减伤
        /// </summary>
        DecreaseObstacleDamageScale = 19,
        /// <summary>
        /// 角色商品受到障碍物伤害减伤概率
        /// </summary>
        DecreaseObstacleDamagePropobility = 20,
        /// <summary>
        /// 狗狗战意条达到最大值额外获得金币
        /// </summary>
        FeverLevelExtraCoin = 21,
        /// <summary>
        /// 收集金币额外添加战意值
        /// </summary>
        CoinCollectExtraFeverEnergy = 22,
        /// <summary>
        /// 收集小骨头额外添加战意值
        /// </summary>
        SocreCollectExtraFeverEnergy = 23,
        /// <summary>
        /// 获取特效收集额外添加战意值
        /// </summary>
        EffectCollectExtraFeverEnergy = 24,
        /// <summary>
        /// 击击杀怪物额外金币数值增幅
        /// </summary>
        KillEnemyExtraCoin = 25,
        /// <summary>
        /// 角色商品受到怪物伤害减伤
        /// </summary>
        DecreaseEnemyDamageScale = 26,
        /// <summary>
        /// 免疫怪物伤害概率
        /// </summary>
        IgnoreEnemyDamagePropobility = 27,
        /// <summary>
        /// 角色狗狗击杀怪物以及攻击障碍物时造成2倍伤害
        /// </summary>
        CriticalDamagePropobility = 28,
        /// <summary>
        /// 被角色狗狗怪物攻击后概率的掉落萝卜
        /// </summary>
        KnockBackEnemyDropTurnipPropbility = 29,
        /// <summary>
        /// 角色的狗狗击杀怪物时会添加狗狗战意值
        /// </summary>
        KillEnemyExtraFeverEnergy = 30,
        /// <summary>
        /// 杀死怪物额外所获得的得分
        /// </summary>
        KillEnemyExtraScore = 31,
        /// <summary>
        /// 击杀普通怪物额外金币数值增幅
        /// </summary>
        KillNormalEnemyExtraCoin = 32,
        /// <summary>
        /// 角色在和怪物战斗过程中用狗狗击杀怪物得分X倍
        /// </summary>
        KillEnemyScoreScale = 33,
        /// <summary>
        /// 杀死怪物额外得分的乘幅
        /// </summary>
        KillEnemyExtraScoreScale = 34,
        /// <summary>
        /// 击杀怪物触发技能冷却时间缩短
        /// </summary>
        KillEnemySkillCoolDown = 35,
        /// <summary>
        /// 角色完美击杀怪物额外获得金币量
        /// </summary>
        PerfectKillExtraScore = 36,
        /// <summary>
        /// 角色完美攻击障碍物额外获得金币量
        /// </summary>
        PerfectAttackExtraCoin = 37,
        /// <summary>
        /// 角色完美前进一格时所获得的金币量
        /// </summary>
        ForwardPerfectCoin = 38,
        /// <summary>
        /// 角色使用技能额外持续时间
        /// </summary>
        SkillExtraDuration = 39,
        /// <summary>
        /// 角色技能得分额外获取增幅
        /// </summary>
        SkillExtraScoreScale = 40,
        /// <summary>
        /// 角色磁铁持续时间延长
        /// </summary>
        SkillMagnetDuration = 41,
        /// <summary>
        /// 角色用狗狗击杀怪物技能冷却时间缩减
        /// </summary>
        SkillKillCoolDown = 42,
        /// <summary>
        /// 角色技能得分额外获取值
        /// </summary>
        SkillKillExtraScore = 43,
        /// <summary>
        /// 护盾持续时间延长
        /// </summary>
        SkillShieldDuration = 44,
        /// <summary>
        /// 角色技能冷却时间缩减
        /// </summary>
        SkillCoolDown = 45,
        /// <summary>
        /// 障碍物传送门对角色狗狗攻击造成的伤害*x
        /// </summary>
        SkillDamageObstacleScore = 46,
        /// <summary>
        /// 战局中角色得分通用增幅
        /// </summary>
        StatisticExtraScoreScale = 47,
        /// <summary>
        /// 战局中角色收集到的金币增幅
        /// </summary>
        StatisticExtraCoinScale = 48,
        /// <summary>
        /// 战局中获取经验数额外增幅
        /// </summary>
        StatisticExtraExpScale = 49,
        /// <summary>
        /// 掉落金币概率
        /// </summary>
        CreateCoinTime = 50,
        /// <summary>
        /// 掉落的第二个百分比增加掉落金币数
        /// </summary>
        CreatCoinNumber = 51,
        /// <summary>
        /// 强化道具状态持续时间
        /// </summary>
        ExtraPropDuration = 52,
        /// <summary>
        /// 喷射背包持续时间
        /// </summary>
        BoostExtraDuration = 53,
        /// <summary>
        /// 护盾持续时间
        /// </summary>
        ShieldExtraDuration = 54,
        /// <summary>
        /// 生命恢复药水恢复生命百分比
        /// </summary>
        ResumeHpExtraValue = 55,
        /// <summary>
        /// 无敌药水持续时间
        /// </summary>
        InvincibleExtraDuration = 56,
        /// <summary>
        /// 得分X药水持续时间
        /// </summary>
        ScoreScaleExtraDuration = 57,
        /// <summary>
        /// XN金币药水持续时间
        /// </summary>
        CoinScaletExtraDuration = 58,
        /// <summary>
        /// 到达危险区自动转移药水持续时间
        /// </summary>
        DangerConvertExtraDuration = 59,
        /// <summary>
        /// 金币药水大持续时间
        /// </summary>
        CoinUpgradeExtraDuration = 60,
        /// <summary>
        /// 自动攻击药持续时间
        /// </summary>
        AutoAttackExtraDuration = 61,
        /// <summary>
        /// 强化攻击药持续时间
        /// </summary>
        IntensifiedAttackExtraDuration = 62,
        /// <summary>
        /// 磁铁药持续时间
        /// </summary>
        MagnetExtraDuration = 63,
        /// <summary>
        /// 战局中随机效果出现概率
        /// </summary>
        RandomEffectCreateTime = 64,
        /// <summary>
        /// 角色进入巨人化状态的持续时间
        /// </summary>
        GaintExtraDuration = 65,
        /// <summary>
        /// 角色进入强化子弹状态时每发子弹可以发射的子弹的数量
        /// </summary>
        ExtraBullet = 66,
        /// <summary>
        /// 角色组合技受到障碍物攻击之后所恢复的生命值
        /// </summary>
        HurtResumeHPTimes = 67,
        /// <summary>
        /// 角色吸收技能完美吸收后缩短的CD
        /// </summary>
        PerfectColloectSkillCoolDown = 68,
        /// <summary>
        /// 角色死亡后复活的喷射背包持续时间
        /// </summary>
        DeadBoostTime = 69,
        /// <summary>
        /// 战局中击杀怪物时额外获得得分乘向
        /// </summary>
        ComboExtraScore = 70,
        /// <summary>
        /// 角色强化攻击技能额外持续时间
        /// </summary>
        TookSkillATKDuration = 71,
        /// <summary>
        /// 角色双倍金币技能持续时间
        /// </summary>
        DoubleCoinExtraDuration = 72,
        /// <summary>
        /// 角色双倍得分技能持续时间
        /// </summary>
        DoubleScoreExtraDuration = 73,
        /// <summary>
        /// 角色的技能完美持续时间
        /// </summary>
        PerfectExtraDuration = 74,
        /// <summary>
        /// 收集小骨头额外得分
        /// </summary>
        SmallScoreCollectExtraScore = 75,
        /// <summary>
        /// 战局中护盾出现概率
        /// </summary>
        CreateShieldTime = 76,
        /// <summary>
        /// 战局中子弹增幅药出现概率
        /// </summary>
        CreateAttackTime = 77,
        /// <summary>
        /// 战局中强化飞镖药出现概率
        /// </summary>
        CreateBulletTime = 78,
        /// <summary>
        /// 战局中+X药出现概率
        /// </summary>
        CreateScoreConvertTime = 79,
        /// <summary>
        /// 战局中X+药出现概率
        /// </summary>
        CreateDangerConvertTime = 80,
        /// <summary>
        /// 击杀飞怪额外获得得分
        /// </summary>
        FlyEnemyDoubleScore = 81,
        /// <summary>
        /// 角色的完美效果能够让对应的角色的跑键开枪添加额外子弹的数量
        /// </summary>
        PerfectFireAttackCount = 82,
        /// <summary>
        /// 角色完美攻击能够让危险地带转换药水获得的数量
        /// </summary>
        PerfectDangerConvertCount = 83,
        /// <summary>
        /// 角色的吸收技能击杀怪物能够让角色进入无敌的状态
        /// </summary>
        KillEnemyInvincibleCount = 84,
        /// <summary>
        /// 角色的完美攻击能够让角色的跑键和射击键能量药水获得药量
        /// </summary>
        PerfectAddBulletCount = 85,
        /// <summary>
        /// 角色的完美效果能够让角色获得的药水药量翻倍
        /// </summary>
        PerfectPerfectEffectCount = 86,
        /// <summary>
        /// 角色的组合技能破坏障碍物能够让角色的子弹发射出额外的子弹
        /// </summary>
        ObstacleAttackEffectCount = 87,
        /// <summary>
        /// 角色的组合技破坏障碍物能够让角色发射子弹变成弧形
        /// </summary>
        ObstacleWaveAttackCount = 88,
        /// <summary>
        /// 角色的完美效果能够让角色获得的无敌药水持续更长的时间
        /// </summary>
        PerfectInvincibleCount = 89,
        /// <summary>
        /// 角色狗狗击杀怪物能获得X倍金币
        /// </summary>
        BombGoldNumber = 90,
        /// <summary>
        /// 角色完美效果能够持续延长磁铁的时间
        /// </summary>
        PerfectCollectMagnetCount = 91,
        /// <summary>
        /// 角色狗机甲攻击提升多少倍
        /// </summary>
        MechaAttackScale = 92,
        /// <summary>
        /// 狗狗机甲状态持续时间
        /// </summary>
        TransformExtraDuration = 93,
        /// <summary>
        /// 角色技能攻击增幅
        /// </summary>
        SkillAttackScale = 94,
        /// <summary>
        /// 使用技能后额外获得次数
        /// </summary>
        ExtraSkillCount = 95,
    }
    /// <summary>
    /// AlreadyClaimed is 1 and NeedOnline is 3 here, against 3 and 4 in MissionResult. The result
    /// enums share names but not numbers. A default value reads as Success.
    /// </summary>
    public enum MonthCardRewardResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 当日奖励已领
        /// </summary>
        AlreadyClaimed = 1,
        /// <summary>
        /// 用户未购买月卡
        /// </summary>
        NoMonthCard = 2,
        /// <summary>
        /// 需要在线才能进行领取操作
        /// </summary>
        NeedOnline = 3,
        /// <summary>
        /// 月卡已到期
        /// </summary>
        Timeout = 4,
    }
    
    /// <summary>
    /// RichText is 0, so content with no type set is treated as rich text.
    /// </summary>
    public enum NoticeboardContentType
    {
        /// <summary>
        /// 富文本
        /// </summary>
        RichText = 0,
        /// <summary>
        /// Html 格式
        /// </summary>
        Html = 1,
        /// <summary>
        /// 外部链接中网页内容
        /// </summary>
        URL = 2,
    }
    
    /// <summary>
    /// This enum has the same names and numbers as PopupResult, but the two are separate types, so
    /// moving between them takes an explicit cast.
    /// </summary>
    public enum NoticeboardResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 频道ID不合法
        /// </summary>
        InvalidChannelID = 1,
    }
    
    /// <summary>
    /// 商城页签跳转
    /// </summary>
    public enum OpenPageType
    {
        /// <summary>
        /// 空不跳转
        /// </summary>
        None = 0,
        /// <summary>
        /// 金币商城
        /// </summary>
        ShopGold = 1,
        /// <summary>
        /// 钻石商城
        /// </summary>
        ShopDiamond = 2,
        /// <summary>
        /// 体力商城
        /// </summary>
        ShopHeart = 3,
        /// <summary>
        /// 礼包商城
        /// </summary>
        ShopPackage = 4,
    }
    
    /// <summary>
    /// Each member below None is a single bit, from 1 &lt;&lt; 0 (ForeverScoreScaleA) up to 1
    /// &lt;&lt; 31 (ClearLevelRewardBundle). Members combine with bitwise OR; for example,
    /// NewPlayerBundle | BenefitsBundle is 4 | 8 = 12. All 32 bits of the int are taken, so one
    /// more flag would need a wider underlying type.
    /// </summary>
    [IgnoreEnumValidation]
    [Flags]
    public enum PackageCategoryFlag
    {
        /// <summary>
        /// No bits are set. HasFlag(None) returns true for every value, so test for emptiness with
        /// == None.
        /// </summary>
        None = 0,
        ForeverScoreScaleA = 1,
        ForeverScoreScaleB = 2,
        NewPlayerBundle = 4,
        BenefitsBundle = 8,
        MaxClearLevelBundle = 16,
        BigDiamondBundle = 32,
        LitteDiamondBundle = 64,
        HugeDiamondBundle = 128,
        ImprintBundle = 256,
        ClearLevelBundle = 512,
        SPetBundle = 1024,
        AllCharacterBundle = 2048,
        WeaponBundle = 4096,
        VIP_1_SpecialBundle = 8192,
        VIP_2_SpecialBundle = 16384,
        VIP_3_SpecialBundle = 32768,
        VIP_4_SpecialBundle = 65536,
        VIP_5_SpecialBundle = 131072,
        RayGuManMechaBundle = 262144,
        KaweiliMechaBundle = 524288,
        GiardaMechaBundle = 1048576,
        ClearLevelReward = 2097152,
        CabenetMechaBundle = 4194304,
        SammyMechaBundle = 8388608,
        SorieMechaBundle = 16777216,
        ExtraBundle = 33554432,
        VIPBundle = 67108864,
        CoinBundle = 134217728,
        HHClearLevelBundle = 268435456,
        PetBundle = 536870912,
        ActorBundle = 1073741824,
        /// <summary>
        /// This is 1 &lt;&lt; 31, which is int's sign bit. Any combination that includes it is
        /// negative, so test membership with &amp; against the flag, not by sign or by comparing
        /// magnitudes.
        /// </summary>
        ClearLevelRewardBundle = -2147483648,
    }
    
    /// <summary>
    /// 玩家登入状态
    /// </summary>
    public enum PlayerLoginState
    {
        /// <summary>
        /// A default value is None and matches neither login kind; it has to be handled apart from
        /// FirstLogin and NormalLogin.
        /// </summary>
        None = 0,
        /// <summary>
        /// 新手
        /// </summary>
        FirstLogin = 1,
        /// <summary>
        /// 一般玩家
        /// </summary>
        NormalLogin = 2,
    }
    
    /// <summary>
    /// Popup按钮文字的类型
    /// </summary>
    public enum PopupBuyButtonText
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 领取
        /// </summary>
        Claim = 1,
    }
    
    /// <summary>
    /// Normal is 0, so a button type that was never set uses the normal path.
    /// </summary>
    public enum PopupBuyButtonType
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 作弊
        /// </summary>
        Cheat = 1,
    }
    
    /// <summary>
    /// Popup关闭按钮类型
    /// </summary>
    public enum PopupCloseButtonType
    {
        /// <summary>
        /// 正常样式
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 变暗的样式
        /// </summary>
        Dim = 1,
    }
    
    /// <summary>
    /// Popup触发条件
    /// </summary>
    public enum PopupCondition
    {
        /// <summary>
        /// 开始游戏
        /// </summary>
        StartGame = 0,
        /// <summary>
        /// 通关关卡
        /// </summary>
        ClearLevel = 1,
        /// <summary>
        /// 通关失败
        /// </summary>
        ClearLevelFail = 2,
        /// <summary>
        /// 进入宠物
        /// </summary>
        EntePet = 3,
        /// <summary>
        /// 进入人物
        /// </summary>
        EnterCharacter = 4,
        /// <summary>
        /// 没有操作
        /// </summary>
        NoOperation = 5,
        /// <summary>
        /// 新手引导
        /// </summary>
        Tutorial = 6,
        /// <summary>
        /// 战斗中
        /// </summary>
        InGame = 7,
        /// <summary>
        /// 钻石
        /// </summary>
        Diamond = 8,
        /// <summary>
        /// 金币
        /// </summary>
        Gold = 9,
        /// <summary>
        /// 挑战类关卡通关
        /// </summary>
        StoryLevelDrop = 10,
        /// <summary>
        /// 其他
        /// </summary>
        Other = 11,
        /// <summary>
        /// 空
        /// </summary>
        None = 12,
    }
    
    /// <summary>
    /// This has the same layout as NoticeboardResult: Success 0 and InvalidChannelID 1. A default
    /// value reads as Success.
    /// </summary>
    public enum PopupResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 频道ID不合法
        /// </summary>
        InvalidChannelID = 1,
    }
    
    /// <summary>
    /// 道具类别
    /// </summary>
    public enum PowerUpItemCategory
    {
        /// <summary>
        /// 真气喷射装置
        /// </summary>
        BoostItem = 0,
        /// <summary>
        /// 治疗药水
        /// </summary>
        AddHPItem = 1,
        /// <summary>
        /// 金币X药水
        /// </summary>
        CoinScaleItem = 2,
        /// <summary>
        /// 得分X药水
        /// </summary>
        ScoreScaleItem = 3,
    }
    
    /// <summary>
    /// 商品类型
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// ShopItem is 0 and is the value any unset product type takes.
        /// </summary>
        ShopItem = 0,
        /// <summary>
        /// 复活商品
        /// </summary>
        ReviveItem = 1,
        /// <summary>
        /// 升级卢恩最大等级
        /// </summary>
        MechaRunesMaxLevel = 2,
        /// <summary>
        /// 狗机甲进化商品最大等级
        /// </summary>
        MechaEvolveMaxLevel = 3,
    }
    
    /// <summary>
    /// Success is 0, so a result that was never assigned reads as a success, not as Failed.
    /// </summary>
    public enum PurchaseResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 失败
        /// </summary>
        Failed = 1,
    }
    
    /// <summary>
    /// A default value reads as Success. Each invalid case has its own fixed number from 1 to 4.
    /// </summary>
    public enum RankResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 不合法的排位分数
        /// </summary>
        InvalidScore = 1,
        /// <summary>
        /// 不合法的排名Index
        /// </summary>
        InvalidRankIndex = 2,
        /// <summary>
        /// 不合法的闯关分数
        /// </summary>
        InvalidLevelScore = 3,
        /// <summary>
        /// 闯关留言非法
        /// </summary>
        InvalidLevelScoreMessage = 4,
    }
    
    /// <summary>
    /// A default value reads as Success. InvalidID and InvalidType keep explicit numbers 1 and 2.
    /// </summary>
    public enum RemoveItemNewFlagResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 不是有效的ID
        /// </summary>
        InvalidID = 1,
        /// <summary>
        /// 不是有效的USER ITEM 类型
        /// </summary>
        InvalidType = 2,
    }
    
    /// <summary>
    /// AlreadyPay is a third outcome, separate from Failed. A check for only Success or Failed will
    /// miss it.
    /// </summary>
    public enum ReplyPopupResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 失败
        /// </summary>
        Failed = 1,
        /// <summary>
        /// Popup已经有玩家支付不能对其进行回复
        /// </summary>
        AlreadyPay = 2,
    }
    
    /// <summary>
    /// Values are implicit in declared order from 0 to 3. Inserting a member before Fail would
    /// renumber every member after it.
    /// </summary>
    public enum ReviveResult
    {
        Success = 0,
        NotEnoughGold = 1,
        NotEnoughRuble = 2,
        Fail = 3,
    }
    
    /// <summary>
    /// A default value reads as Success. Failure reasons run 1 to 5 with explicit numbers.
    /// </summary>
    public enum SelectionResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 不是有效的InstanceID
        /// </summary>
        InvalidInstanceID = 1,
        /// <summary>
        /// 不是有效的Slot
        /// </summary>
        InvalidSlot = 2,
        /// <summary>
        /// 不是有效的武器
        /// </summary>
        InvalidWeapon = 3,
        /// <summary>
        /// 未解锁的功能
        /// </summary>
        FeatureLocked = 4,
        /// <summary>
        /// 需要选择的资源已经被选择
        /// </summary>
        AlreadySelected = 5,
    }
    
    /// <summary>
    /// None is 0 and stands for an unknown error, so an unset ServerError also reads as unknown.
    /// </summary>
    public enum ServerError
    {
        /// <summary>
        /// 未知错误
        /// </summary>
        None = 0,
        /// <summary>
        /// 非法的SessionToken
        /// </summary>
        InvalidSession = 1,
    }
    
    /// <summary>
    /// RemoteServer is 0 and is therefore the mode any unset field takes.
    /// </summary>
    public enum ServerMode
    {
        /// <summary>
        /// 远程服务器
        /// </summary>
        RemoteServer = 0,
        /// <summary>
        /// 本地服务器
        /// </summary>
        LocalServer = 1,
    }
    
    /// <summary>
    /// 针对后端服务
    /// </summary>
    public enum ServerNetworkAdminServiceMsgType
    {
        /// <summary>
        /// These values are explicit and not sequential. None of them appears in
        /// ServerNetworkServiceMsgType or ServerServiceMsgType. No member is 0, so
        /// default(ServerNetworkAdminServiceMsgType) has no name.
        /// </summary>
        AdminRPC0 = 13126,
        AdminRPC1 = 62343,
        AdminRPC2 = 62151,
    }
    
    /// <summary>
    /// 发送客户端的服务
    /// </summary>
    public enum ServerNetworkServiceMsgType
    {
        /// <summary>
        /// CreateAccount, Login, Logout, SetUsername, SetUserIcon, ClaimMailReward and RedeemGift
        /// have the same numbers here as in ServerServiceMsgType. A cast between the two enums maps
        /// by number; for example, Login 47378 maps to Login.
        /// </summary>
        CreateAccount = 3795,
        Login = 47378,
        Logout = 56275,
        GetServerVersion = 8152,
        SetUsername = 24157,
        SetUserIcon = 36278,
        SetPlayerLevel = 27444,
        SetDeviceToken = 29208,
        SetPlatformInfo = 5729,
        GetAccountData = 49181,
        GetGameStateData = 49799,
        GetMailboxData = 16075,
        GetSocialData = 50008,
        /// <summary>
        /// 读取一个邮件
        /// </summary>
        ReadMail = 38304,
        /// <summary>
        /// 邮件奖励领取
        /// </summary>
        ClaimMailReward = 11975,
        /// <summary>
        /// 开始排位赛
        /// </summary>
        StartLadderTournament = 13395,
        /// <summary>
        /// 结束排位锦标赛
        /// </summary>
        EndLadderTournament = 18742,
        /// <summary>
        /// 获取玩家所在的段位以及一些信息
        /// </summary>
        GetLadderRank = 35230,
        GetLadderLeaderboard = 16623,
        /// <summary>
        /// 获取公告看板的内容
        /// </summary>
        GetNoticeboard = 3955,
        /// <summary>
        /// 领取礼包码
        /// </summary>
        RedeemGift = 5964,
        /// <summary>
        /// 发送服务邮件
        /// </summary>
        SendServiceMail = 11426,
    }
    
    /// <summary>
    /// 仅发送客户端
    ///
    /// </summary>
    public enum ServerServiceMsgType
    {
        /// <summary>
        /// No member is 0, so default(ServerServiceMsgType) matches no name. Each value is
        /// distinct, which keeps ToString and parsing unambiguous. Values shared by name with
        /// ServerNetworkServiceMsgType also share their number.
        /// </summary>
        CreateAccount = 3795,
        Login = 47378,
        Logout = 56275,
        SetUsername = 24157,
        /// <summary>
        /// 设置玩家头像
        /// </summary>
        SetUserIcon = 36278,
        GetPlayerData = 41605,
        GetInventoryData = 18886,
        GetStateData = 24355,
        /// <summary>
        /// 购买商城商品
        /// </summary>
        BuyShopItem = 20507,
        /// <summary>
        /// 使用道具
        /// </summary>
        UsePowerUpItem = 29303,
        /// <summary>
        /// 道具升级
        /// </summary>
        UpgradePickUpItem = 33518,
        BuyHeart = 7201,
        BuyHeartContainer = 56601,
        UseHeart = 43525,
        SendHeart = 40226,
        GetHeartRefillCountdown = 57625,
        /// <summary>
        /// 出售道具
        /// </summary>
        SellItem = 45397,
        /// <summary>
        /// 角色升级
        /// </summary>
        UpgradeItemLevel = 6257,
        UpgradeItemStarLevel = 16870,
        /// <summary>
        /// 升级卢恩最大等级
        /// </summary>
        UpgradeMechaStarLevel = 35255,
        /// <summary>
        /// 狗机甲升级卢恩等级
        /// </summary>
        UpgradeRunesItem = 14793,
        BuyItem = 20552,
        SelectCharacter = 18888,
        SelectPet = 35199,
        UpgradePetLevel = 16134,
        SelectEquipment = 47452,
        SelectMecha = 47187,
        ExchangeItem = 9985,
        OpenGachabox = 40070,
        OpenSequenceGachaBox = 180,
        GetFreeGachaboxCountdown = 16992,
        ClaimDailyMission = 1954,
        ClaimAllDailyMission = 9459,
        ClaimArrestMission = 3922,
        ClaimStarMission = 4373,
        /// <summary>
        /// 活动任务领取
        /// </summary>
        ClaimActivityMission = 11093,
        /// <summary>
        /// 月卡领取
        /// </summary>
        ClaimVipReward = 51363,
        /// <summary>
        /// 领取章节星数奖励
        /// </summary>
        ClaimLevelChapterStarTreasure = 44027,
        /// <summary>
        /// 开始故事模式关卡
        /// </summary>
        StartStoryLevel = 3741,
        EndStoryLevel = 35854,
        CrushStoryLevel = 17197,
        ResetLevelChallengeCount = 3349,
        StartEndlessLevel = 60859,
        EndEndlessLevel = 31831,
        ClaimDailyReward = 20124,
        ReviveCharacter = 40746,
        GetLadderGroupUpState = 8950,
        /// <summary>
        /// This is the same number, 11975, as ClaimMailReward in ServerNetworkServiceMsgType.
        /// </summary>
        ClaimMailReward = 11975,
        ClaimLadderGroupUpReward = 41855,
        RemoveItemNewFlag = 42760,
        Popup = 47099,
        VerifyPopupItem = 49560,
        ClaimPackageShopItem = 22732,
        StartTimeGachaboxCountdown = 63771,
        GetFreeSlotGachaboxCountDown = 36839,
        GetNormalSlotGachaboxCountDown = 26637,
        ClaimTimeGachabox = 39836,
        PayTimeGachabox = 23224,
        UnlockLevelChapter = 23052,
        CancelBuyShopItem = 46755,
        SetTutorialState = 2376,
        GetTutorialState = 1607,
        SetTriggerTutorialState = 42097,
        GetTriggerTutorialState = 23438,
        /// <summary>
        /// 通知服务器播放广告结束
        /// </summary>
        ViewAd = 21199,
        /// <summary>
        /// This is the same number, 5964, as RedeemGift in ServerNetworkServiceMsgType.
        /// </summary>
        RedeemGift = 5964,
        FreeStartStoryLevel = 7787,
    }
    
    /// <summary>
    /// A default value reads as Success. InvalidContent covers a title or body that is empty or not
    /// allowed.
    /// </summary>
    public enum ServiceMailResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 不合法 MessageID
        /// </summary>
        InvalidMessage = 1,
        /// <summary>
        /// 不合法的邮件内容，标题/内容有1条为空/非法内容
        /// </summary>
        InvalidContent = 2,
    }
    
    /// <summary>
    /// 商店栏
    /// </summary>
    public enum ShopCategory
    {
        /// <summary>
        /// 体力
        /// </summary>
        Heart = 0,
        /// <summary>
        /// 货币
        /// </summary>
        Currency = 1,
        /// <summary>
        /// 道具
        /// </summary>
        PowerUp = 2,
        /// <summary>
        /// 礼包
        /// </summary>
        Package = 3,
        /// <summary>
        /// 特殊商品
        /// </summary>
        SpecialItem = 4,
    }
    
    /// <summary>
    /// 商店分类
    /// </summary>
    public enum ShopType
    {
        /// <summary>
        /// 普通商城
        /// </summary>
        NormalShop = 0,
        /// <summary>
        /// 快捷支付商品
        /// </summary>
        QuickPayment = 1,
    }
    
    /// <summary>
    /// 技能类型
    /// </summary>
    public enum SkillType
    {
        /// <summary>
        /// Dragon and passive skills do not alternate with a fixed parity. RedDragonSkill is 1
        /// (odd) but GoldDragonSkill is 4 (even). Tell them apart by name, not by odd or even
        /// value.
        /// </summary>
        None = 0,
        /// <summary>
        /// 红色龙技能
        /// </summary>
        RedDragonSkill = 1,
        /// <summary>
        /// 红色龙技能
        /// </summary>
        RedPassiveSkill = 2,
        /// <summary>
        /// 金色龙技能
        /// </summary>
        GoldPassiveSkill = 3,
        /// <summary>
        /// 金色龙技能
        /// </summary>
        GoldDragonSkill = 4,
        /// <summary>
        /// 地色龙技能
        /// </summary>
        EarthDragonSkill = 5,
        /// <summary>
        /// 地色龙技能
        /// </summary>
        EarthPassiveSkill = 6,
        /// <summary>
        /// 水色龙技能
        /// </summary>
        WaterDragonSkill = 7,
        /// <summary>
        /// 水色龙技能
        /// </summary>
        WaterPassiveSkill = 8,
        /// <summary>
        /// 光色龙技能
        /// </summary>
        LightDragonSkill = 9,
        /// <summary>
        /// 光色龙技能
        /// </summary>
        LightPassiveSkill = 10,
        /// <summary>
        /// 木色龙技能
        /// </summary>
        WoodDragonSkill = 11,
        /// <summary>
        /// 木色龙技能
        /// </summary>
        WoodPassiveSkill = 12,
        /// <summary>
        /// 狗狗激光技能
        /// </summary>
        BeamSkill = 13,
        /// <summary>
        /// 怒气技能
        /// </summary>
        FurySkill = 14,
        /// <summary>
        /// 角色加速技能
        /// </summary>
        BoostCharacterSkill = 15,
    }
    
    /// <summary>
    /// ForceLogout is the only member and is 0, so a default value already reads as ForceLogout.
    /// </summary>
    public enum SystemEventType
    {
        ForceLogout = 0,
    }
    
    /// <summary>
    /// 限时扭蛋箱槽位
    /// </summary>
    public enum TimeGachaboxSlot
    {
        /// <summary>
        /// 免费a槽
        /// </summary>
        FreeSlot = 0,
        /// <summary>
        /// The normal slots take 1 to 4, between FreeSlot 0 and the purchase slots 5 and 6.
        /// </summary>
        NormalASlot = 1,
        NormalBSlot = 2,
        NormalCSlot = 3,
        NormalDSlot = 4,
        /// <summary>
        /// 购买a槽
        /// </summary>
        PurchaseASlot = 5,
        /// <summary>
        /// 购买b槽
        /// </summary>
        PurchaseBSlot = 6,
    }
    
    /// <summary>
    /// 限时扭蛋的类型
    /// </summary>
    public enum TimeGachaboxType
    {
        /// <summary>
        /// 免费扭蛋
        /// </summary>
        FreeGachabox = 0,
        /// <summary>
        /// Type numbers do not line up with TimeGachaboxSlot; PurchaseGachaboxA is 2 while
        /// PurchaseASlot is 5. Casting one enum to the other gives the wrong member.
        /// </summary>
        CollectGachabox = 1,
        /// <summary>
        /// 购买a扭蛋
        /// </summary>
        PurchaseGachaboxA = 2,
        /// <summary>
        /// 购买b扭蛋
        /// </summary>
        PurchaseGachaboxB = 3,
    }
    
    /// <summary>
    /// Success is the only member, so every value of this type except a cast number is Success.
    /// </summary>
    public enum TutorialResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
    }
    
    /// <summary>
    /// 自动使用
    /// </summary>
    public enum UseMode
    {
        /// <summary>
        /// 从领取就使用
        /// </summary>
        AutoUse = 0,
        /// <summary>
        /// 手动使用
        /// </summary>
        ManualUse = 1,
    }
    
    /// <summary>
    /// 观看广告结果
    /// </summary>
    public enum ViewAdResult
    {
        /// <summary>
        /// 完成播放广告视频
        /// </summary>
        Finished = 0,
        /// <summary>
        /// 跳过播放广告
        /// </summary>
        Skipped = 1,
        /// <summary>
        /// 播放广告失败
        /// </summary>
        Failed = 2,
        /// <summary>
        /// 广告资源没有准备好
        /// </summary>
        NotReady = 3,
        /// <summary>
        /// 广告观看次数已达到上线
        /// </summary>
        AlreadyMaxViewCount = 4,
        /// <summary>
        /// 该条广告广告已经观看过
        /// </summary>
        AlreadyViewAd = 5,
    }
}
