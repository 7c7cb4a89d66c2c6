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
    /// 账号操作结果
    /// </summary>
    public enum AccountResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 需要连线
        /// </summary>
        NeedOnline = 1,
        /// <summary>
        /// 不合法用户名
        /// </summary>
        InvalidUsername = 2,
    }
    
    /// <summary>
    /// 广告位置
    /// </summary>
    public enum AdCategory
    {
        MainMenuBundle = 0,
        GamePause = 1,
        ClearLevelFailed = 2,
        BackButton = 3,
        EnterMainMenu = 4,
        MainMenuWait = 5,
        ClearLevelDoubleReward = 6,
        FreeHeart = 7,
        FreeGold = 8,
        FreeDiamond = 9,
        FreeMagnet = 10,
        ClearLevelFreeStart = 11,
    }
    
    /// <summary>
    /// 开始游戏时已弹出的窗口
    /// </summary>
    [IgnoreEnumValidation]
    [Flags]
    public enum BeginGamePopItem
    {
        None = 0,
        /// <summary>
        /// VIP 弹窗
        /// </summary>
        VIPPopItem = 1,
    }
    
    /// <summary>
    /// 角色
    /// </summary>
    public enum CharacterEnum
    {
        None = 0,
        RedDragon = 1,
        EarthDragon = 2,
        GoldDragon = 3,
        WoodDragon = 4,
        WaterDragon = 5,
        LightDragon = 6,
    }
    
    /// <summary>
    /// 章节星级奖励领取标记
    /// </summary>
    [IgnoreEnumValidation]
    [Flags]
    public enum ClaimLevelChapterRewardFlag
    {
        None = 0,
        LevelA = 1,
        LevelB = 2,
        LevelC = 4,
    }
    
    /// <summary>
    /// 货币类型
    /// </summary>
    public enum CurrencyType
    {
        /// <summary>
        /// 金币
        /// </summary>
        Gold = 0,
        /// <summary>
        /// 钻石
        /// </summary>
        Diamond = 1,
        /// <summary>
        /// 人民币
        /// </summary>
        CNY = 2,
    }
    
    /// <summary>
    /// 每日任务类型 (每天每种类型抽取一个任务)
    /// </summary>
    public enum DailyMissionType
    {
        TypeA = 0,
        TypeB = 1,
        TypeC = 2,
        TypeD = 3,
    }
    
    /// <summary>
    /// 领取签到奖励结果
    /// </summary>
    public enum DailyRewardResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 第二阶段第七天成功 (抽取奖励)
        /// </summary>
        TypeBSuccess = 1,
        /// <summary>
        /// 今天已领取
        /// </summary>
        AlreadyClaimed = 2,
    }
    
    /// <summary>
    /// 签到奖励阶段
    /// </summary>
    public enum DailyRewardType
    {
        /// <summary>
        /// 第一个七天
        /// </summary>
        DailyReward_A = 0,
        /// <summary>
        /// 之后的循环
        /// </summary>
        DailyReward_B = 1,
    }
    
    /// <summary>
    /// 设备平台
    /// </summary>
    public enum DevicePlatform
    {
        Android = 0,
        iOS = 1,
    }
    
    /// <summary>
    /// 道具生效时机
    /// </summary>
    public enum EffectOpportunity
    {
        /// <summary>
        /// 立即生效
        /// </summary>
        Instant = 0,
        /// <summary>
        /// 游戏开始时
        /// </summary>
        GameStart = 1,
        /// <summary>
        /// 游戏结束时
        /// </summary>
        GameOver = 2,
    }
    
    /// <summary>
    /// 功能解锁标记
    /// </summary>
    [IgnoreEnumValidation]
    [Flags]
    public enum FeatureUnlockFlag
    {
        None = 0,
        /// <summary>
        /// 无尽模式
        /// </summary>
        UnlockEndlessMode = 1,
    }
    
    /// <summary>
    /// 碎片类型
    /// </summary>
    public enum FragmentType
    {
        /// <summary>
        /// 宠物碎片
        /// </summary>
        Pet = 0,
        /// <summary>
        /// 宠物兑换碎片
        /// </summary>
        PetExchange = 1,
        /// <summary>
        /// 角色升星碎片
        /// </summary>
        Character = 2,
        /// <summary>
        /// 金印记
        /// </summary>
        MetalImprint = 3,
        /// <summary>
        /// 木印记
        /// </summary>
        WoodImprint = 4,
        /// <summary>
        /// 水印记
        /// </summary>
        WaterImprint = 5,
        /// <summary>
        /// 火印记
        /// </summary>
        FireImprint = 6,
        /// <summary>
        /// 土印记
        /// </summary>
        SoilImprint = 7,
    }
    
    /// <summary>
    /// 好友通知状态
    /// </summary>
    public enum FriendNotificationState
    {
        /// <summary>
        /// 收到请求
        /// </summary>
        Received = 0,
        /// <summary>
        /// 已接受
        /// </summary>
        Accepted = 1,
        /// <summary>
        /// 已拒绝
        /// </summary>
        Rejected = 2,
        /// <summary>
        /// 已删除
        /// </summary>
        Deleted = 3,
    }
    
    public enum FriendResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
    }
    
    /// <summary>
    /// 限时宝箱开启状态
    /// </summary>
    public enum GachaboxOpenState
    {
        /// <summary>
        /// 等待开启
        /// </summary>
        Pending = 0,
        /// <summary>
        /// 倒计时中
        /// </summary>
        Countdown = 1,
        /// <summary>
        /// 可领取
        /// </summary>
        Complete = 2,
    }
    
    public enum GachaboxResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 金币不足
        /// </summary>
        NotEnoughGold = 1,
        /// <summary>
        /// 钻石不足
        /// </summary>
        NotEnoughRuble = 2,
        /// <summary>
        /// 不合法 Item ID
        /// </summary>
        InvalidItemID = 3,
        /// <summary>
        /// 不合法 Item Type
        /// </summary>
        InvalidItemType = 4,
        /// <summary>
        /// 其他宝箱正在倒计时
        /// </summary>
        OtherItemCountdown = 5,
        /// <summary>
        /// 已经在倒计时
        /// </summary>
        AlreadyCountdown = 6,
        /// <summary>
        /// 倒计时已完成
        /// </summary>
        AlreadyCountdownComplete = 7,
    }
    
    /// <summary>
    /// 扭蛋类型
    /// </summary>
    public enum GachaboxType
    {
        /// <summary>
        /// 普通宠物扭蛋
        /// </summary>
        NormalPet = 0,
        /// <summary>
        /// 高级宠物扭蛋
        /// </summary>
        AdvancePet = 1,
        /// <summary>
        /// 新手宠物扭蛋
        /// </summary>
        TutorialPet = 2,
    }
    
    /// <summary>
    /// 关卡模式
    /// </summary>
    public enum GameLevelModeType
    {
        None = 0,
        /// <summary>
        /// 剧情模式
        /// </summary>
        StoryMode = 1,
        /// <summary>
        /// 无尽模式
        /// </summary>
        EndlessMode = 2,
        /// <summary>
        /// 新手模式
        /// </summary>
        TutorialModel = 3,
    }
    
    public enum GameStateResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
    }
    
    public enum GiftResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 需要连线
        /// </summary>
        NeedOnline = 1,
    }
    
    public enum HeartResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 不合法数量
        /// </summary>
        InvalidAmount = 1,
        /// <summary>
        /// 体力不足
        /// </summary>
        NotEnoughHeart = 2,
        /// <summary>
        /// 金币不足
        /// </summary>
        NotEnoughGold = 3,
        /// <summary>
        /// 钻石不足
        /// </summary>
        NotEnoughRuble = 4,
    }
}
