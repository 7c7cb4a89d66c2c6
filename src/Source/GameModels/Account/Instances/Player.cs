/*
 * Holds a player's profile, currencies, progress and daily-reward data. Most properties read and
 * write fields of one PlayerMessage through SetProperty, each with its own index from 0 to 23, and
 * only those fields reach the buffer GetMessageBuffer returns. The remaining auto-properties, such
 * as tutorial flags, pet counters and timestamps, LastLogin, PlayerRank, LoginState and
 * PaymentAmount, live only on this object. Heart is kept as a separate PlayerHeart, and its
 * message is attached to the PlayerMessage on the first serialization.
 */
using System;
using Lidgren.Network;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// 玩家
    /// </summary>
    public class Player : MarkableObject
    {
        /// <summary>
        /// Backing store for every message-mapped property; the getters read it directly.
        /// </summary>
        PlayerMessage message;
        /// <summary>
        /// Set once AssembleMessage has run, so the heart is attached only on the first
        /// GetMessageBuffer call.
        /// </summary>
        bool messageAssembled;

        /// <summary>
        /// Heart is created here, so it is non-null until someone assigns it.
        /// </summary>
        public Player()
        {
            this.message = new PlayerMessage();
            Heart = new PlayerHeart();
        }

        #region Properties

        /// <summary>
        /// 玩家ID
        /// </summary>
        public string UserID
        {
            get { return message.UserID;  }
            // Indices follow declaration order from 0 (UserID) to 23 (PlayerHeart); a new
            // message-mapped property needs an index not yet used.
            set { SetProperty(message.UserID, value, (x) => message.UserID = x, 0); }
        }

        /// <summary>
        /// 玩家名称
        /// </summary>
        public string Username
        {
            get { return message.Username;  }
            set { SetProperty(message.Username, value, (x) => message.Username = x, 1); }
        }

        /// <summary>
        /// 玩家头像
        /// </summary>
        public string UserIcon
        {
            get { return message.UserIcon;}
            set { SetProperty(message.UserIcon, value, (x) => message.UserIcon = x, 2); }
        }

        /// <summary>
        /// 金币
        /// </summary>
        public long Gold
        {
            // Gold and Diamond are long, so their range is far beyond the int counters elsewhere
            // in this class.
            get { return message.Gold;  }
            set { SetProperty(message.Gold, value, (x) => message.Gold = x, 3); }
        }

        /// <summary>
        /// 钻石
        /// </summary>
        public long Diamond
        {
            get { return message.Diamond;  }
            set { SetProperty(message.Diamond, value, (x) => message.Diamond = x, 4); }
        }
        /// <summary>
        /// 当前选中的角色Item ID
        /// </summary>
        public string SelectedCharacter
        {
            get { return message.SelectedCharacter;  }
            set { SetProperty(message.SelectedCharacter, value, (x) => message.SelectedCharacter = x, 5); }
        }

        /// <summary>
        /// Message-mapped at index 6, alongside SelectedCharacter at 5.
        /// </summary>
        public string SelectedPet
        {
            get { return message.SelectedPet;  }
            set { SetProperty(message.SelectedPet, value, (x) => message.SelectedPet = x, 6); }
        }

        /// <summary>
        /// 当前经验值
        /// </summary>
        public int Experience
        {
            get { return message.Experience;  }
            set { SetProperty(message.Experience, value, (x) => message.Experience = x, 7); }
        }

        /// <summary>
        /// 当前等级
        /// </summary>
        public int Level
        {
            get { return message.Level;  }
            set { SetProperty(message.Level, value, (x) => message.Level = x, 8); }
        }

        public int ActivityValue
        {
            get { return message.ActivityValue; }
            set { SetProperty(message.ActivityValue, value, (x) => message.ActivityValue = x, 9); }
        }

        /// <summary>
        /// 上次领取每日登录奖励的时间
        /// </summary>
        public DateTime LastSignTime
        {
            get { return message.LastSignTime; }
            // Date of the last daily login reward claim; together with SignDays and SignStage it
            // is sent in the message.
            set { SetProperty(message.LastSignTime, value, (x) => message.LastSignTime = x, 10); }
        }

        /// <summary>
        /// 每日登录奖励领取天数
        /// </summary>
        public int SignDays
        {
            get { return message.SignDays; }
            set { SetProperty(message.SignDays, value, (x) => message.SignDays = x, 11); }
        }

        /// <summary>
        /// 每日登录奖励类型
        /// </summary>
        public DailyRewardType SignStage
        {
            get { return message.SignStage; }
            set { SetProperty(message.SignStage, value, (x) => message.SignStage = x, 12); }
        }

        /// <summary>
        /// 充值等级
        /// </summary>
        public int VipLevel
        {
            get { return message.VipLevel; }
            set { SetProperty(message.VipLevel, value, (x) => message.VipLevel = x, 13); }
        }

        /// <summary>
        /// Auto-properties like this one are stored on the Player object, not in the message, so
        /// GetMessageBuffer never sends them.
        /// </summary>
        public bool OpenTutorialPetGachabox { get; set; }

        public bool OpenTutorialNormalGachabox { get; set; }

        /// <summary>
        /// 关卡挑战
        /// </summary>
        public int LevelTicketCount
        {
            get { return message.LevelTicketCount; }
            set { SetProperty(message.LevelTicketCount, value, (x) => message.LevelTicketCount = x, 14); }
        }
        /// <summary>
        /// 关卡挑战重置次数上线
        /// </summary>
        public int LevelChallengeResetMax
        {
            get { return message.LevelChallengeResetMax; }
            set { SetProperty(message.LevelChallengeResetMax, value, (x) => message.LevelChallengeResetMax = x, 15); }
        }
        /// <summary>
        /// 关卡挑战已经次数
        /// </summary>
        public int DailyLevelChallengeResetCount
        {
            get { return message.DailyLevelChallengeResetCount; }
            set { SetProperty(message.DailyLevelChallengeResetCount, value, (x) => message.DailyLevelChallengeResetCount = x, 16); }
        }

        /// <summary>
        /// 普通扭蛋灰背简单算法计数器
        /// </summary>
        public int SpecialNormalPetCounter { get; set; }

        /// <summary>
        /// 上次领取普通扭蛋灰背的时间
        /// </summary>
        public DateTime FreeNormalPetDateTime { get; set; }

        /// <summary>
        /// 高级扭蛋灰背简单算法计数器
        /// </summary>
        public int SpecialAdvancePetCounter { get; set; }

        public int TutorialState { get; set; }

        /// <summary>
        /// 上次领取高级扭蛋灰背的时间
        /// </summary>
        public DateTime FreeAdvancePetDateTime { get; set; }

        public DateTime LastLogin { get; set; }

        /// <summary>
        /// 功能解锁标识
        /// </summary>
        public FeatureUnlockFlag FeatureUnlock
        {
            // Stored as a FeatureUnlockFlag value in the message under index 17.
            get { return message.FeatureUnlock; }
            set { SetProperty(message.FeatureUnlock, value, (x) => message.FeatureUnlock = x, 17); }
        }

        /// <summary>
        /// 无尽模式积分
        /// </summary>
        public Int64 EndlessScore
        {
            get { return message.EndlessScore; }
            set { SetProperty(message.EndlessScore, value, (x) => message.EndlessScore = x, 18); }
        }

        /// <summary>
        /// 竞技场组别
        /// </summary>
        public LadderTournamentGroup CurrentLadderGroup
        {
            get { return message.CurrentLadderGroup; }
            set { SetProperty(message.CurrentLadderGroup, value, (x) => message.CurrentLadderGroup = x, 19); }
        }
        
        /// <summary>
        /// 竞技场积分
        /// </summary>
        public Int64 LadderScore
        {
            get { return message.LadderScore; }
            set { SetProperty(message.LadderScore, value, (x) => message.LadderScore = x, 20); }
        }

        public int GeneralUpgradeLevel
        {
            get {return message.GeneralUpgradeLevel;}
            set { SetProperty(message.GeneralUpgradeLevel, value, (x) => message.GeneralUpgradeLevel = x, 21); }
        }
        
        /// <summary>
        /// PlayerRank is held locally only, unlike EndlessScore and LadderScore, which are
        /// message-mapped.
        /// </summary>
        public long PlayerRank { get; set; }

        public PaymentStateMessage PaymentState
        {
            get { return message.PaymentState; }
            set { SetProperty(message.PaymentState, value, (x) => message.PaymentState = x, 22); }
        }

        public PlayerLoginState LoginState { get; set; }
        /// <summary>
        /// 玩家体力信息
        /// </summary>
        public PlayerHeart Heart { get; set; }

        /// <summary>
        /// Reads the heart data inside the message, which is set from Heart.Message only when
        /// AssembleMessage runs; assigning it here goes through SetProperty with index 23.
        /// </summary>
        public PlayerHeartMessage PlayerHeart 
        {
            get { return message.PlayerHeart; }
            set { SetProperty(message.PlayerHeart, value, (x) => message.PlayerHeart = x, 23); }
        }

        /// <summary>
        /// TriggerTutorialState and PaymentAmount are unsigned and local to this object.
        /// </summary>
        public uint TriggerTutorialState{get;set;}

        public uint PaymentAmount{get;set;}

        #endregion

        /// <summary>
        /// Raises the flag first, then places the current Heart's message into the player message.
        /// </summary>
        private void AssembleMessage()
        {
            messageAssembled = true;
            message.PlayerHeart = Heart.Message; 
        }

        public NetBuffer GetMessageBuffer()
        {
            // Assembly happens once, so a PlayerHeart assigned to Heart after the first call is
            // not placed into message.PlayerHeart by later calls.
            if (!messageAssembled) { AssembleMessage(); }

            // Needs NetworkCore.Instance.Client; the buffer contains only the PlayerMessage
            // fields.
            var msg = NetworkCore.Instance.Client.CreateMessage();
            message.Serialize(msg);
            return msg;
        }

    }
}
