/*
 * Outgoing requests to the network service, each returning void. The Reply and Push callbacks of
 * matching name live in IClientNetworkServiceDesign.
 */
using Lidgren.Network;

namespace Gravity.IxvoVia
{
    public interface IServerNetworkService
    {
        /// <summary>
        /// Account creation here takes only a device ID, unlike IServerService.CreateAccount, which
        /// takes a username and password.
        /// </summary>
        void CreateAccount(string deviceID);
        void Login(string username, string password);
        void Logout();
        void GetServerVersion();
        void SetUsername(string username);
        void SetUserIcon(string icon);
        void SetPlayerLevel(int level);
        void SetDeviceToken(string deviceToken);
        void SetPlatformInfo(PlatformInfo info);

        void GetAccountData();
        void GetGameStateData();
        void GetMailboxData();
        void GetSocialData();

        void ReadMail(int mailID);
        void ClaimMailReward(int mailID);

        void StartLadderTournament();
        void EndLadderTournament(LadderTournamentEndMessage message);

        void GetLadderRank();
        void GetLadderLeaderboard(LadderTournamentGroup group, long start, long end);

        void GetNoticeboard();

        void RedeemGift(string code);

        void SendServiceMail(ServiceMailMessage mail);
    }
}
