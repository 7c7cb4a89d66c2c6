/*
 * Callbacks the network layer calls on the client. Each Reply method answers the
 * IServerNetworkService request of matching name with a result code and, for some requests, an id,
 * token, rank or reply message. The Push methods hand over raw Lidgren NetBuffer data.
 */
namespace Gravity.IxvoVia
{
    public interface IClientNetworkServiceDesign
    {
        void ReplyCreateAccount(AccountResult result, string userID);
        void ReplyLogin(LoginResult result);
        void ReplyLogout(LoginResult result);
        void ReplyGetServerVersion(int versionCode);
        void ReplySetUsername(AccountResult result);
        void ReplySetUserIcon(AccountResult result);
        void ReplySetPlayerLevel(GameStateResult result);
        void ReplySetDeviceToken(AccountResult result);
        void ReplySetPlatformInfo(AccountResult result);

        /// <summary>
        /// Named after the GetAccountData, GetGameStateData, GetMailboxData and GetSocialData
        /// requests, but they receive the unparsed buffer, so the implementer does the reading.
        /// </summary>
        void PushAccountData(Lidgren.Network.NetBuffer buffer);
        void PushGameStateData(Lidgren.Network.NetBuffer buffer);
        void PushMailboxData(Lidgren.Network.NetBuffer buffer);
        void PushSocialData(Lidgren.Network.NetBuffer buffer);

        /// <summary>
        /// PushSystemEvent, like ResetDailyMission below, has no request of matching name in
        /// IServerNetworkService.
        /// </summary>
        void PushSystemEvent(SystemEventMessage msg);
        void ReplyReadMail(MailResult result, int mailID);
        void ReplyClaimMailReward(MailResult result, RewardReplyMessage reply);

        void ReplyStartLadderTournament(LadderTournamentResult result, string token);
        void ReplyEndLadderTournament(LadderTournamentResult result);
        void ReplyGetLadderRank(long rank);
        void ReplyGetLadderLeaderboard(RankResult result, LeaderboardReplyMessage reply);
        void ReplyGetNoticeboard(NoticeboardMessage msg);

        void ReplyRedeemGift(GiftResult result, RewardReplyMessage reply);

        void ResetDailyMission();
        void ReplySendServiceMail(ServiceMailResult result);
    }
}
