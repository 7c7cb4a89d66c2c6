using UnityEngine;

/// <summary>
/// Steps are numbered in declared order; ChallengeLevel2 here is 37 while
/// GuideStageType.ChallengeLevel2 is 4, so casting between the two enums does not match them up.
/// </summary>
public enum GuideStepType
{
    /// <summary>
    /// None is 0, the value of an unset step.
    /// </summary>
    None,
    /// <summary>
    /// 游戏内引导文字
    /// </summary>
    PlayIntroduce,
    /// <summary>
    /// 开始挑战按键引导
    /// </summary>
    ChallengeButton,
    /// <summary>
    /// 挑战关卡节点
    /// </summary>
    LevelNode,
    /// <summary>
    /// 挑战关卡详情界面
    /// </summary>
    LevelNodePanel,
    /// <summary>
    /// 连续挑战按钮
    /// </summary>
    ContinueChallenge,
    /// <summary>
    /// 人物按钮
    /// </summary>
    CharacterButton,
    /// <summary>
    /// 人物界面预览框引导
    /// </summary>
    PreviewRole,
    /// <summary>
    /// 人物界面升级按钮
    /// </summary>
    LevelUpButton,
    /// <summary>
    /// 退出人物界面
    /// </summary>
    ExitCharacterPanel,
    /// <summary>
    /// 机甲按钮
    /// </summary>
    MechaButton,
    /// <summary>
    /// 机甲界面机甲选择与预览框
    /// </summary>
    PreviewMecha,
    /// <summary>
    /// 机甲界面升级按钮
    /// </summary>
    MechaUpgradeButton,
    /// <summary>
    /// 退出机甲界面
    /// </summary>
    ExitMechaPanel,
    /// <summary>
    /// 玩家进入结算界面后，抽中了时间爆点宝箱
    /// </summary>
    OpenTimeBox,
    /// <summary>
    /// 时间爆点宝箱内将抽中到宠物（提示玩家）
    /// </summary>
    TimeBoxRewardHint,
    /// <summary>
    /// 【宠物系统】 解锁玩家宠物系统
    /// </summary>
    UnlockPet,
    /// <summary>
    /// 【宠物系统】 进入宠物界面
    /// </summary>
    EnterPetPanel,
    /// <summary>
    /// 【宠物系统】 进入宠物召唤界面
    /// </summary>
    EnterPetGacha,
    /// <summary>
    /// 【宠物系统】 获得宠物
    /// </summary>
    GetPet,
    /// <summary>
    /// 【宠物系统】 获得宠物后，提醒玩家返回宠物界面
    /// </summary>
    ReturnPetPanel,
    /// <summary>
    /// 【宠物系统】 解锁宠物进化系统
    /// </summary>
    UnlockEvolve,
    /// <summary>
    /// 【宠物系统】 宠物进化按键
    /// </summary>
    EvolveButton,
    /// <summary>
    /// 【宠物系统】 进入宠物进化界面
    /// </summary>
    EvolvePanel,
    /// <summary>
    /// 【宠物系统】 点击确定进化
    /// </summary>
    EvovleAction,
    /// <summary>
    /// 【宠物系统】 解锁宠物刻印
    /// </summary>
    UnlockRunes,
    /// <summary>
    /// 【宠物系统】 宠物刻印按钮
    /// </summary>
    RunesButton,
    /// <summary>
    /// 【宠物系统】 进入宠物刻印界面
    /// </summary>
    RunesPanel,
    /// <summary>
    /// 【宠物系统】 模拟选中刻印灵魂清单（暂未想好与下阶段的联动方案）
    /// </summary>
    RunesAction,
    /// <summary>
    /// 【无尽模式】 解锁无尽时间宝箱
    /// </summary>
    GetTimeBox,
    /// <summary>
    /// 【无尽模式】 进入时间宝箱界面
    /// </summary>
    TimeBoxPanel,
    /// <summary>
    /// PreviewTimeBox is 31, between TimeBoxPanel at 30 and OpenEndlessBox at 32.
    /// </summary>
    PreviewTimeBox,
    /// <summary>
    /// 【无尽模式】 开启无尽时间宝箱
    /// </summary>
    OpenEndlessBox,
    /// <summary>
    /// 【无尽模式】 玩家必须装备宠物
    /// </summary>
    EquipPet,
    /// <summary>
    /// 【无尽模式】 出现无尽按钮
    /// </summary>
    EndlessButton,
    /// <summary>
    /// 【无尽模式】 开始无尽模式
    /// </summary>
    StartEndless,
    /// <summary>
    /// 回退进入到下一个关卡
    /// </summary>
    GoToEndless,
    /// <summary>
    /// 挑战第二关
    /// </summary>
    ChallengeLevel2,
    /// <summary>
    /// 确认获得宠物
    /// </summary>
    ConfirmGotPet,
    /// <summary>
    /// 领取VIP奖励
    /// </summary>
    ClaimVIPReward,
    /// <summary>
    /// 购买VIP礼包
    /// </summary>
    VIPPackage,
    /// <summary>
    /// 点击查看礼包
    /// </summary>
    PopBenefitsBundle,
    /// <summary>
    /// 查看Boss攻击引导
    /// </summary>
    PreviewNextAttack,
    /// <summary>
    /// 关闭查看Boss攻击引导
    /// </summary>
    ClosePreviewAttack,
    /// <summary>
    /// 前往进化
    /// </summary>
    GoToEvolveWay,
    /// <summary>
    /// 前往符文
    /// </summary>
    GoToRunesWay,
    /// <summary>
    /// Keep MaxCount last: its value, 46, equals the number of steps before it, None included.
    /// </summary>
    MaxCount
}
