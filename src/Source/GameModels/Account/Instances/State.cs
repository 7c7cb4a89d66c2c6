/*
 * Tracks a player's play progress: unlocked chapters and levels, per-level and per-chapter states,
 * several mission sets, gacha slots, ad item states and a few counters. Message-backed properties
 * go through SetProperty with indices 0 to 14 into one StateMessageEx, and only they are
 * serialized by GetMessageBuffer. Auto-properties for first-payment and month-card missions,
 * feature-unlock missions and popup states stay on the object. Reset returns progress to its
 * starting point, and each Get method returns null for an ID it does not hold.
 */
using Gravity.IxvoVia;
using System.Collections.Generic;
using Lidgren.Network;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// 玩家的游玩状态
    /// </summary>
    public class State : MarkableObject
    {
        /// <summary>
        /// Store behind every property in the Message region; getters hand out its dictionaries
        /// directly.
        /// </summary>
        private StateMessageEx message;

        /// <summary>
        /// Gives the auto-properties empty starting values so Reset can clear the local
        /// dictionaries and callers can use the missions right away.
        /// </summary>
        public State()
        {
            FirstPaymentMission = new MissionMessage();
            MonthCardMission = new MissionMessage();
            FeatureUnlockMissions = new Dictionary<int, MissionMessage>();
            PopupStates = new Dictionary<PopupCondition, PopupConditionState>();
            PopupItemStates = new Dictionary<PackageCategoryFlag, PopupItemState>();
            message = new StateMessageEx();
        }

        #region Properties

        /// <summary>
        /// 首冲任务状态
        /// </summary>
        public MissionMessage FirstPaymentMission { get; set; }
        
        /// <summary>
        /// Neither this nor FirstPaymentMission is touched by Reset, and neither is part of the
        /// serialized message.
        /// </summary>
        public MissionMessage MonthCardMission { get; set; }

        /// <summary>
        /// 功能解锁任务状态
        /// </summary>
        public Dictionary<int, MissionMessage> FeatureUnlockMissions { get; set; }

        /// <summary>
        /// 弹窗触发条件状态
        /// </summary>
        public Dictionary<PopupCondition, PopupConditionState> PopupStates { get; set; }

        /// <summary>
        /// 弹窗礼包id对应购买的状态
        /// </summary>
        public Dictionary<PackageCategoryFlag, PopupItemState> PopupItemStates { get; set; }
        #endregion

        #region Functions

        /// <summary>
        /// Sends only the StateMessageEx contents; the auto-property missions and popup
        /// dictionaries are not included.
        /// </summary>
        public NetBuffer GetMessageBuffer()
        {
            var msg = NetworkCore.Instance.Client.CreateMessage();
            message.Serialize(msg);
            return msg;
        }

        /// <summary>
        /// Sets unlocked chapters and levels back to 1 through their setters and clears the
        /// dictionaries in place. GachaboxSlotStates, TutorialMissions, AdItemStates,
        /// EnableQuickPay, EndlessLevelGachaboxCount, LevelStarAmount and the two single missions
        /// stay as they were.
        /// </summary>
        public void Reset()
        {
            UnlockedLevelChapters = 1;
            UnlockedLevels = 1;
            FeatureUnlockMissions.Clear();
            LevelStates.Clear();
            LevelChapterStates.Clear();
            DailyMissions.Clear();
            AchievementMissions.Clear();
            VipMissions.Clear();
            StarMissions.Clear();
            ActivityMissions.Clear();
            PopupStates.Clear();
            PopupItemStates.Clear();
        }

        /// <summary>
        /// Keyed lookup by mission ID returning null when the ID is absent; the other Get methods
        /// below follow the same pattern.
        /// </summary>
        public MissionMessage GetStarMission(int missionID)
        {
            MissionMessage mission = null;
            if (!StarMissions.TryGetValue(missionID, out mission))
                return null;
            return mission;
        }

        public MissionMessage GetActivityMission(int missionID)
        {
            MissionMessage mission = null;
            if (!ActivityMissions.TryGetValue(missionID, out mission))
                return null;
            return mission;
        }

        public MissionMessage GetDailyMission(int missionID)
        {
            MissionMessage mission = null;
            if (!DailyMissions.TryGetValue(missionID, out mission))
                return null;
            return mission;
        }

        /// <summary>
        /// Achievement missions use LevelMissionMessage, unlike the other mission sets, which hold
        /// MissionMessage.
        /// </summary>
        public LevelMissionMessage GetAchievementMission(int missionID)
        {
            LevelMissionMessage mission = null;
            if (!AchievementMissions.TryGetValue(missionID, out mission))
                return null;
            return mission;
        }

        public MissionMessage GetVipMission(int missionID)
        {
            MissionMessage mission = null;
            if (!VipMissions.TryGetValue(missionID, out mission))
                return null;
            return mission;
        }

        /// <summary>
        /// Null means the chapter has no stored state.
        /// </summary>
        public LevelChapterState GetLevelChapterState(int chapterID)
        {
            LevelChapterState chapterState = null;
            if (!LevelChapterStates.TryGetValue(chapterID, out chapterState))
                return null;
            return chapterState;
        }

        /// <summary>
        /// Null means the level has no stored state.
        /// </summary>
        public LevelState GetLevelState(int levelID)
        {
            LevelState levelState = null;
            if (!LevelStates.TryGetValue(levelID, out levelState))
                return null;
            return levelState;
        }


        #endregion

        #region Message

        /// <summary>
        /// 已解锁的关卡章节
        /// </summary>
        public Dictionary<int, LevelChapterState> LevelChapterStates
        {
            // Message-backed properties here use SetProperty indices 0 to 14 in declaration order;
            // a new one needs an unused index.
            get{ return message.LevelChapterStates; }
            set{ SetProperty(message.LevelChapterStates, value, (x) => message.LevelChapterStates = x, 0); }
        }

        /// <summary>
        /// 已解锁的关卡
        /// </summary>
        public Dictionary<int, LevelState> LevelStates
        {
            get{ return message.LevelStates; }
            set{ SetProperty(message.LevelStates, value, (x) => message.LevelStates = x, 1); }
        }

        /// <summary>
        /// 每日任务
        /// </summary>
        public Dictionary<int, MissionMessage> DailyMissions
        {
            get{ return message.DailyMissions; }
            set{ SetProperty(message.DailyMissions, value, (x) => message.DailyMissions = x, 2); }
        }

        /// <summary>
        /// 成就任务
        /// </summary>
        public Dictionary<int, LevelMissionMessage> AchievementMissions
        {
            get{ return message.AchievementMissions; }
            set{ SetProperty(message.AchievementMissions, value, (x) => message.AchievementMissions = x, 3); }
        }

        /// <summary>
        /// vip成就任务
        /// </summary>
        public Dictionary<int, MissionMessage> VipMissions
        {
            get{ return message.VipMissions; }
            set{ SetProperty(message.VipMissions, value, (x) => message.VipMissions = x, 4); }
        }

        /// <summary>
        /// StarMissions and ActivityMissions are read by GetStarMission and GetActivityMission and
        /// cleared by Reset.
        /// </summary>
        public Dictionary<int, MissionMessage> StarMissions
        {
            get { return message.StarMissions; }
            set { SetProperty(message.StarMissions, value, (x) => message.StarMissions = x, 5); }
        }

        public Dictionary<int, MissionMessage> ActivityMissions
        {
            get { return message.ActivityMissions; }
            set { SetProperty(message.ActivityMissions, value, (x) => message.ActivityMissions = x, 6); }
        }

        /// <summary>
        /// Not cleared by Reset, so gacha slot states outlive a progress reset.
        /// </summary>
        public Dictionary<int, GachaboxSlotState> GachaboxSlotStates
        {
            get{ return message.GachaboxSlotStates; }
            set{ SetProperty(message.GachaboxSlotStates, value, (x) => message.GachaboxSlotStates = x, 7); }
        }

        public Dictionary<int, MissionMessage> TutorialMissions
        {
            get{ return message.TutorialMissions; }
            set{ SetProperty(message.TutorialMissions, value, (x) => message.TutorialMissions = x, 8); }
        }

        /// <summary>
        /// Keyed by string rather than int, unlike the other dictionaries in this class; Reset
        /// leaves it unchanged.
        /// </summary>
        public Dictionary<string, AdvertisementItemState> AdItemStates
        {
            get{ return message.AdItemStates; }
            set{ SetProperty(message.AdItemStates, value, (x) => message.AdItemStates = x, 9); }
        }

        /// <summary>
        /// Count of unlocked chapters; Reset sets it to 1, not 0.
        /// </summary>
        public int UnlockedLevelChapters
        {
            get { return message.UnlockedLevelChapters;  }
            set { SetProperty(message.UnlockedLevelChapters, value, (x) => message.UnlockedLevelChapters = x, 10); }
        }

        public int UnlockedLevels
        {
            get { return message.UnlockedLevels;  }
            set { SetProperty(message.UnlockedLevels, value, (x) => message.UnlockedLevels = x, 11); }
        }

        public bool EnableQuickPay
        {
            get{ return message.EnableQuickPay; }
            set{ SetProperty(message.EnableQuickPay, value, (x) => message.EnableQuickPay = x, 12); }
        }

        /// <summary>
        /// 无尽关卡购买算法计数器
        /// </summary>
        public int EndlessLevelGachaboxCount
        {
            // Counter kept in the message and left as it is by Reset.
            get{ return message.EndlessLevelGachaboxCount; }
            set{ SetProperty(message.EndlessLevelGachaboxCount, value, (x) => message.EndlessLevelGachaboxCount = x, 13); }
        }

        /// <summary>
        /// 关卡获得的总星星数
        /// </summary>
        public int LevelStarAmount
        {
            // Total stars earned in levels; sent in the message and left as it is by Reset.
            get { return message.LevelStarAmount; }
            set{ SetProperty(message.LevelStarAmount, value, (x) => message.LevelStarAmount = x, 14); }
        }

        #endregion
    }
}
