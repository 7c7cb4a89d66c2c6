/*
 * Turns incoming Lidgren network messages into C# events for the rest of the game. The private
 * constructor runs once, through the Nested holder behind Instance. It registers one handler
 * method per message type number in a NetworkMessageHandlers table. Each handler reads its payload
 * in a fixed order, casts integer codes to result enums and raises the matching event if anything
 * is subscribed. Push handlers pass the whole message on as a NetBuffer, so subscribers parse it
 * themselves. The public Raise methods fire the same events without any message.
 */
using System;
using System.Reflection;
using Gravity.IxvoVia;
using Lidgren.Network;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// 消息异步处理服务类，客户端服务端都用到这个类，主要是什么时候调用回调函数，客户端和服务端的逻辑是不同的。
    /// </summary>
    public class ClientNetworkService
    {
        private static readonly ILogger logger = new UnityLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Table from message type numbers to the handler methods registered in RegisterHandlers.
        /// It is internal, so other code in the same assembly can reach this table.
        /// </summary>
        internal NetworkMessageHandlers handlers;   // 消息处理函数
        /// <summary>
        /// Backing field for ServerService. It stays null until something assigns the property.
        /// </summary>
        private IServerNetworkService serverService; // 网络服务

        #region Account
        /// <summary>
        /// Reply events carry the decoded result of a request. Each handler raises only to the
        /// subscribers present when the message arrives, so a reply that comes before anyone
        /// subscribes is lost.
        /// </summary>
        public event Action<AccountResult, string> ReplyCreateAccountEvent;
        public event Action<LoginResult> ReplyLoginEvent;
        public event Action<LoginResult> ReplyLogoutEvent;
        public event Action<int> ReplyGetServerVersionEvent;

        public event Action<AccountResult> ReplySetUsernameEvent;
        public event Action<AccountResult> ReplySetUserIconEvent;
        public event Action<GameStateResult> ReplySetPlayerLevelEvent;
        public event Action<AccountResult> ReplySetDeviceTokenEvent;
        public event Action<AccountResult> ReplySetPlatformInfoEvent;

        /// <summary>
        /// Push events receive the incoming message itself. This class has not read any of its
        /// payload, so the subscriber must read every field in the order the sender wrote them.
        /// </summary>
        public event Action<NetBuffer> PushAccountDataEvent;
        #endregion

        #region Gamestate
        public event Action<NetBuffer> PushGameStateDataEvent;
        #endregion

        #region Mailbox
        public event Action<NetBuffer> PushMailboxDataEvent;
        #endregion

        #region Social
        public event Action<NetBuffer> PushSocialDataEvent;
        #endregion

        #region SystemEvent
        public event Action<SystemEventMessage> PushSystemEventEvent;
        #endregion

        #region Mail
        public event Action<MailResult, int> ReplyReadMailEvent;
        public event Action<MailResult, RewardReplyMessage> ReplyClaimMailRewardEvent;
        #endregion

        #region Ladder
        public event Action<LadderTournamentResult, string> ReplyStartLadderTournamentEvent;
        public event Action<LadderTournamentResult> ReplyEndLadderTournamentEvent;
        public event Action<long> ReplyGetLadderRankEvent;
        public event Action<RankResult, LeaderboardReplyMessage> ReplyGetLadderLeaderboardEvent;
        #endregion

        #region Noticeboard
        public event Action<NoticeboardMessage> ReplyGetNoticeboardEvent;
        #endregion

        #region Gift
        public event Action<GiftResult, RewardReplyMessage> ReplyRedeemGiftEvent;
        #endregion

        #region Mission
        /// <summary>
        /// This event carries no data, because its handler reads nothing from the message.
        /// </summary>
        public event Action ResetDailyMissionEvent;
        #endregion

        public event Action<ServiceMailResult> ReplySendServiceMailEvent;

        /// <summary>
        /// The constructor is private, so Instance is the only way to get an object. The handlers
        /// table must be created before RegisterHandlers fills it, or the first registration would
        /// fail on a null table.
        /// </summary>
        private ClientNetworkService()
        {
            handlers = new NetworkMessageHandlers();
            RegisterHandlers();
        }

        /// <summary>
        /// Returns the one shared object held by Nested. The CLR type initializer creates it the
        /// first time it is needed.
        /// </summary>
        public static ClientNetworkService Instance
        {
            get { return Nested.instance; }
        }

        /// <summary>
        /// 消息处理函数注册
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="handler"></param>
        void RegisterHandler(ushort msgType, NetworkMessageDelegate handler)
        {
            // Passes straight through to the table. Duplicate type numbers are handled however
            // NetworkMessageHandlers.RegisterHandler handles them.
            handlers.RegisterHandler(msgType, handler);
        }

        /// <summary>
        /// 消息处理函数注册
        /// </summary>
        void RegisterHandlers()
        {
            // Each number is the wire message type for the handler beside it. The number and the
            // handler's read order must both match what the sender writes for that type, or the
            // payload will be misread.
            RegisterHandler(39017, ReplyCreateAccount);
            RegisterHandler(60295, ReplyLogin);
            RegisterHandler(46145, ReplyLogout);
            RegisterHandler(23190, ReplyGetServerVersion);
            RegisterHandler(38905, ReplySetUsername);
            RegisterHandler(17426, ReplySetUserIcon);
            RegisterHandler(55331, ReplySetPlayerLevel);
            RegisterHandler(49423, ReplySetDeviceToken);
            RegisterHandler(6290, ReplySetPlatformInfo);
            RegisterHandler(47000, PushAccountData);

            RegisterHandler(29861, PushGameStateData);

            RegisterHandler(18766, PushMailboxData);

            RegisterHandler(18156, PushSocialData);

            RegisterHandler(58754, PushSystemEvent);

            RegisterHandler(55693, ReplyReadMail);
            RegisterHandler(8244, ReplyClaimMailReward);

            RegisterHandler(13870, ReplyStartLadderTournament);
            RegisterHandler(52836, ReplyEndLadderTournament);
            RegisterHandler(7972, ReplyGetLadderRank);
            RegisterHandler(48617, ReplyGetLadderLeaderboard);

            RegisterHandler(48228, ReplyGetNoticeboard);

            RegisterHandler(45648, ReplyRedeemGift);

            RegisterHandler(23685, ResetDailyMission);

            RegisterHandler(8785, ReplySendServiceMail);
        }

        #region Account
        /// <summary>
        /// Reads an Int32 result code and then the user ID string. Swapping the two reads would
        /// misparse the payload. Casting to AccountResult does not check the value, so an unknown
        /// code arrives as an enum value that has no name.
        /// </summary>
        void ReplyCreateAccount(NetIncomingMessage im)
        {
            AccountResult result = (AccountResult)im.ReadInt32();
            string userID = im.ReadString();
            if (ReplyCreateAccountEvent != null)
            {
                ReplyCreateAccountEvent(result, userID);
            }
        }

        /// <summary>
        /// Like the other single-result replies, this reads one Int32, casts it and raises the
        /// event only if something is subscribed. With no subscribers the reply has no effect.
        /// </summary>
        void ReplyLogin(NetIncomingMessage im)
        {
            LoginResult result = (LoginResult)im.ReadInt32();
            if (ReplyLoginEvent != null)
            {
                ReplyLoginEvent(result);
            }
        }

        void ReplyLogout(NetIncomingMessage im)
        {
            LoginResult result = (LoginResult)im.ReadInt32();
            if (ReplyLogoutEvent != null)
            {
                ReplyLogoutEvent(result);
            }
        }

        /// <summary>
        /// Passes the raw version number on. Comparing it with a local version is left to the
        /// subscribers.
        /// </summary>
        void ReplyGetServerVersion(NetIncomingMessage im)
        {
            int versionCode = im.ReadInt32();
            if (ReplyGetServerVersionEvent != null)
            {
                ReplyGetServerVersionEvent(versionCode);
            }
        }

        void ReplySetUsername(NetIncomingMessage im)
        {
            AccountResult result = (AccountResult)im.ReadInt32();
            if (ReplySetUsernameEvent != null)
            {
                ReplySetUsernameEvent(result);
            }
        }

        void ReplySetUserIcon(NetIncomingMessage im)
        {
            AccountResult result = (AccountResult)im.ReadInt32();
            if (ReplySetUserIconEvent != null)
            {
                ReplySetUserIconEvent(result);
            }
        }

        /// <summary>
        /// Although it sits in the Account region, this reply decodes its code as GameStateResult
        /// rather than AccountResult.
        /// </summary>
        void ReplySetPlayerLevel(NetIncomingMessage im)
        {
            GameStateResult result = (GameStateResult)im.ReadInt32();
            if (ReplySetPlayerLevelEvent != null)
            {
                ReplySetPlayerLevelEvent(result);
            }
        }

        void ReplySetDeviceToken(NetIncomingMessage im)
        {
            AccountResult result = (AccountResult)im.ReadInt32();
            if (ReplySetDeviceTokenEvent != null)
            {
                ReplySetDeviceTokenEvent(result);
            }
        }

        void ReplySetPlatformInfo(NetIncomingMessage im)
        {
            AccountResult result = (AccountResult)im.ReadInt32();
            if (ReplySetPlatformInfoEvent != null)
            {
                ReplySetPlatformInfoEvent(result);
            }
        }

        void PushAccountData(NetIncomingMessage im)
        {
            // The incoming message is itself a NetBuffer, so it is handed on as the same object,
            // without being read.
            NetBuffer msg = im;
            if (PushAccountDataEvent != null)
            {
                PushAccountDataEvent(msg);
            }
        }
        #endregion

        #region Gamestate
        void PushGameStateData(NetIncomingMessage im)
        {
            NetBuffer msg = im;
            if (PushGameStateDataEvent != null)
            {
                PushGameStateDataEvent(msg);
            }
        }
        #endregion

        #region Mailbox
        void PushMailboxData(NetIncomingMessage im)
        {
            NetBuffer msg = im;
            if (PushMailboxDataEvent != null)
            {
                PushMailboxDataEvent(msg);
            }
        }
        #endregion

        #region Social
        void PushSocialData(NetIncomingMessage im)
        {
            NetBuffer msg = im;
            if (PushSocialDataEvent != null)
            {
                PushSocialDataEvent(msg);
            }
        }
        #endregion

        #region SystemEvent
        void PushSystemEvent(NetIncomingMessage im)
        {
            // The whole payload is deserialized as a SystemEventMessage through ReadObject, so the
            // sender must have written that type.
            SystemEventMessage msg = (SystemEventMessage)im.ReadObject(typeof(SystemEventMessage));
            if (PushSystemEventEvent != null)
            {
                PushSystemEventEvent(msg);
            }
        }
        #endregion

        #region Mail
        /// <summary>
        /// Reads the result and then the mail ID, so subscribers can tell which mail the reply is
        /// about.
        /// </summary>
        void ReplyReadMail(NetIncomingMessage im)
        {
            MailResult result = (MailResult)im.ReadInt32();
            int mailID = im.ReadInt32();
            if (ReplyReadMailEvent != null)
            {
                ReplyReadMailEvent(result, mailID);
            }
        }

        /// <summary>
        /// The RewardReplyMessage is read after the result whatever the result is, so the sender
        /// has to write that object in every case for this read to line up.
        /// </summary>
        void ReplyClaimMailReward(NetIncomingMessage im)
        {
            MailResult result = (MailResult)im.ReadInt32();
            RewardReplyMessage reply = (RewardReplyMessage)im.ReadObject(typeof(RewardReplyMessage));
            if (ReplyClaimMailRewardEvent != null)
            {
                ReplyClaimMailRewardEvent(result, reply);
            }
        }
        #endregion

        #region Ladder
        /// <summary>
        /// The token string after the result is passed on unchanged. What it is used for is up to
        /// the subscribers.
        /// </summary>
        void ReplyStartLadderTournament(NetIncomingMessage im)
        {
            LadderTournamentResult result = (LadderTournamentResult)im.ReadInt32();
            string token = im.ReadString();
            if (ReplyStartLadderTournamentEvent != null)
            {
                ReplyStartLadderTournamentEvent(result, token);
            }
        }

        void ReplyEndLadderTournament(NetIncomingMessage im)
        {
            LadderTournamentResult result = (LadderTournamentResult)im.ReadInt32();
            if (ReplyEndLadderTournamentEvent != null)
            {
                ReplyEndLadderTournamentEvent(result);
            }
        }

        void ReplyGetLadderRank(NetIncomingMessage im)
        {
            // This reply has no result code. The payload is a single Int64 rank.
            long rank = im.ReadInt64();
            if (ReplyGetLadderRankEvent != null)
            {
                ReplyGetLadderRankEvent(rank);
            }
        }

        /// <summary>
        /// Same layout as the reward replies: an Int32 code, then an object read through
        /// ReadObject, here as a LeaderboardReplyMessage.
        /// </summary>
        void ReplyGetLadderLeaderboard(NetIncomingMessage im)
        {
            RankResult result = (RankResult)im.ReadInt32();
            LeaderboardReplyMessage reply = (LeaderboardReplyMessage)im.ReadObject(typeof(LeaderboardReplyMessage));
            if (ReplyGetLadderLeaderboardEvent != null)
            {
                ReplyGetLadderLeaderboardEvent(result, reply);
            }
        }
        #endregion

        #region Noticeboard
        void ReplyGetNoticeboard(NetIncomingMessage im)
        {
            // This message has no result code. The whole body is read as a NoticeboardMessage.
            NoticeboardMessage msg = (NoticeboardMessage)im.ReadObject(typeof(NoticeboardMessage));
            if (ReplyGetNoticeboardEvent != null)
            {
                ReplyGetNoticeboardEvent(msg);
            }
        }
        #endregion

        #region Gift
        /// <summary>
        /// Same layout as ReplyClaimMailReward: an Int32 result, then a RewardReplyMessage, both
        /// read unconditionally.
        /// </summary>
        void ReplyRedeemGift(NetIncomingMessage im)
        {
            GiftResult result = (GiftResult)im.ReadInt32();
            RewardReplyMessage reply = (RewardReplyMessage)im.ReadObject(typeof(RewardReplyMessage));
            if (ReplyRedeemGiftEvent != null)
            {
                ReplyRedeemGiftEvent(result, reply);
            }
        }
        #endregion

        #region Mission
        /// <summary>
        /// The message body is ignored. Only the arrival of this message type raises the event.
        /// </summary>
        void ResetDailyMission(NetIncomingMessage im)
        {
            if (ResetDailyMissionEvent != null)
            {
                ResetDailyMissionEvent();
            }
        }
        #endregion

        void ReplySendServiceMail(NetIncomingMessage im)
        {
            // Reads one Int32 and casts it to ServiceMailResult, with no range check.
            ServiceMailResult result = (ServiceMailResult)im.ReadInt32();
            if (ReplySendServiceMailEvent != null)
            {
                ReplySendServiceMailEvent(result);
            }
        }

        #region 响应事件

        /// <summary>
        /// The Raise methods fire the same events as the network handlers but take values that are
        /// already decoded. Subscribers cannot tell whether an event came from a message or from
        /// one of these calls.
        /// </summary>
        public void RaiseReplyCreateAccountEvent(AccountResult result, string userID)
        {
            if (ReplyCreateAccountEvent != null)
            {
                ReplyCreateAccountEvent(result, userID);
            }
        }

        public void RaiseReplyLoginEvent(LoginResult result)
        {
            if (ReplyLoginEvent != null)
            {
                ReplyLoginEvent(result);
            }
        }

        public void RaiseReplyLogoutEvent(LoginResult result)
        {
            if (ReplyLogoutEvent != null)
            {
                ReplyLogoutEvent(result);
            }
        }

        public void RaiseReplyGetServerVersionEvent(int versionCode)
        {
            if (ReplyGetServerVersionEvent != null)
            {
                ReplyGetServerVersionEvent(versionCode);
            }
        }

        public void RaiseReplySetUsernameEvent(AccountResult result)
        {
            if (ReplySetUsernameEvent != null)
            {
                ReplySetUsernameEvent(result);
            }
        }

        public void RaiseReplySetUserIconEvent(AccountResult result)
        {
            if (ReplySetUserIconEvent != null)
            {
                ReplySetUserIconEvent(result);
            }
        }

        public void RaiseReplySetPlayerLevelEvent(GameStateResult result)
        {
            if (ReplySetPlayerLevelEvent != null)
            {
                ReplySetPlayerLevelEvent(result);
            }
        }

        public void  RaiseReplySetDeviceTokenEvent(AccountResult result)
        {
            if (ReplySetDeviceTokenEvent != null)
            {
                ReplySetDeviceTokenEvent(result);
            }
        }

        public void RaiseReplySetPlatformInfoEvent(AccountResult result)
        {
            if (ReplySetPlatformInfoEvent != null)
            {
                ReplySetPlatformInfoEvent(result);
            }
        }

        /// <summary>
        /// The Raise methods for pushes take any NetBuffer. Subscribers read it the same way as a
        /// network push, so its read position needs to be at the start of the payload.
        /// </summary>
        public void RaisePushAccountDataEvent(NetBuffer buffer)
        {
            if (PushAccountDataEvent != null)
            {
                PushAccountDataEvent(buffer);
            }
        }

        public void RaisePushGameStateDataEvent(NetBuffer buffer)
        {
            if (PushGameStateDataEvent != null)
            {
                PushGameStateDataEvent(buffer);
            }
        }

        public void RaisePushMailboxDataEvent(NetBuffer buffer)
        {
            if (PushMailboxDataEvent != null)
            {
                PushMailboxDataEvent(buffer);
            }
        }

        public void RaisePushSocialDataEvent(NetBuffer buffer)
        {
            if (PushSocialDataEvent != null)
            {
                PushSocialDataEvent(buffer);
            }
        }

        public void RaisePushSystemEventEvent(SystemEventMessage msg)
        {
            if (PushSystemEventEvent != null)
            {
                PushSystemEventEvent(msg);
            }
        }

        public void RaiseReplyReadMailEvent(MailResult result, int mailID)
        {
            if (ReplyReadMailEvent != null)
            {
                ReplyReadMailEvent(result, mailID);
            }
        }

        public void RaiseReplyClaimMailRewardEvent(MailResult result, RewardReplyMessage reply)
        {
            if (ReplyClaimMailRewardEvent != null)
            {
                ReplyClaimMailRewardEvent(result, reply);
            }
        }

        public void RaiseReplyStartLadderTournamentEvent(LadderTournamentResult result, string token)
        {
            if (ReplyStartLadderTournamentEvent != null)
            {
                ReplyStartLadderTournamentEvent(result, token);
            }
        }

        public void RaiseReplyEndLadderTournamentEvent(LadderTournamentResult result)
        {
            if (ReplyEndLadderTournamentEvent != null)
            {
                ReplyEndLadderTournamentEvent(result);
            }
        }

        public void RaiseReplyGetLadderRankEvent(long rank)
        {
            if (ReplyGetLadderRankEvent != null)
            {
                ReplyGetLadderRankEvent(rank);
            }
        }

        public void RaiseReplyGetLadderLeaderboardEvent(RankResult result, LeaderboardReplyMessage reply)
        {
            if (ReplyGetLadderLeaderboardEvent != null)
            {
                ReplyGetLadderLeaderboardEvent(result, reply);
            }
        }

        public void RaiseReplyGetNoticeboardEvent(NoticeboardMessage msg)
        {
            if (ReplyGetNoticeboardEvent != null)
            {
                ReplyGetNoticeboardEvent(msg);
            }
        }

        public void RaiseReplyRedeemGiftEvent(GiftResult result, RewardReplyMessage reply)
        {
            if (ReplyRedeemGiftEvent != null)
            {
                ReplyRedeemGiftEvent(result, reply);
            }
        }

        /// <summary>
        /// Raises the daily mission reset without a message. It has the same effect for subscribers
        /// as message 23685 arriving.
        /// </summary>
        public void RaiseResetDailyMissionEvent()
        {
            if (ResetDailyMissionEvent != null)
            {
                ResetDailyMissionEvent();
            }
        }

        public void RaiseReplySendServiceMailEvent(ServiceMailResult result)
        {
            if (ReplySendServiceMailEvent != null)
            {
                ReplySendServiceMailEvent(result);
            }
        }
        #endregion

        #region 服务实例
        /// <summary>
        /// Holds whatever service is assigned. This class only stores and returns it and never
        /// calls it.
        /// </summary>
        public IServerNetworkService ServerService
        {
            get { return serverService;}
            set { serverService = value;}
        }
        #endregion

        /// <summary>
        /// 静态构造线程安全
        /// </summary>
        private class Nested
        {
            /// <summary>
            /// The CLR type initializer for Nested runs once, so every Instance call returns this
            /// single object and RegisterHandlers runs only once.
            /// </summary>
            internal static readonly ClientNetworkService instance = new ClientNetworkService();
        }
    }
}
