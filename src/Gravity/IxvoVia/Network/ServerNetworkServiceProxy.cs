/*
 * Turns each request of IServerNetworkService into one outgoing Lidgren message and sends it to
 * the game server through the NetClient given to the constructor. Every request method follows the
 * same steps. CreateMessage takes an empty message from the client, and the request number from
 * ServerNetworkServiceMsgType is written first as a ushort. The arguments follow in a fixed order.
 * SendMessage then runs the MessageCodec over the finished message and hands it to the client with
 * ReliableOrdered delivery. The order of the writes in each method is the wire format, so the
 * reader on the server must read the same types in the same order.
 */
using Lidgren.Network;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// 联网服务代理：把 IServerNetworkService 的请求写成消息（消息号见 ServerNetworkServiceMsgType），
    /// 经 NetClient 发给游戏服务器；与 ServerServiceProxy 同样编码。未连接时消息不会发出。
    /// </summary>
    public class ServerNetworkServiceProxy : IServerNetworkService
    {
        /// <summary>
        /// Shared by every request. The proxy only takes messages from this client and sends
        /// through it; it never creates or replaces the client.
        /// </summary>
        private NetClient client;
        /// <summary>
        /// Built over the same client. SendMessage passes every message through it just before
        /// sending.
        /// </summary>
        private MessageCodec messageEncoder;

        public ServerNetworkServiceProxy(NetClient client)
        {
            this.client = client;
            this.messageEncoder = new MessageCodec(client);
        }

        // 创建账号（设备ID）
        public void CreateAccount(string deviceID)
        {
            var msg = CreateMessage();
            // The request number always comes first as a 2-byte ushort, so the receiver knows
            // which request it has before it reads any argument.
            msg.Write((ushort)ServerNetworkServiceMsgType.CreateAccount);
            // Lidgren writes a string with its length in front, so each string argument is read
            // back with exactly one string read.
            msg.Write(deviceID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 账号密码登陆
        public void Login(string username, string password)
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.Login);
            msg.Write(username);
            // The password follows the username as a second string. SessionController passes an
            // empty string here.
            msg.Write(password);
            // ReliableOrdered means the message is resent until it is acknowledged and arrives in
            // send order with the other ReliableOrdered messages on its channel. So a Login sent
            // before SetUsername is handled first.
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 退出账号
        public void Logout()
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.Logout);
            // A request without arguments is only the 2-byte number.
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 获取服务器版本
        public void GetServerVersion()
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.GetServerVersion);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 修改玩家昵称
        public void SetUsername(string username)
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.SetUsername);
            msg.Write(username);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 设置玩家头像
        public void SetUserIcon(string icon)
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.SetUserIcon);
            msg.Write(icon);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 设置玩家等级
        public void SetPlayerLevel(int level)
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.SetPlayerLevel);
            // The level is written as a 4-byte int, so the server must read an int here, not a
            // ushort or a long.
            msg.Write(level);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 设置推送设备标识
        public void SetDeviceToken(string deviceToken)
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.SetDeviceToken);
            msg.Write(deviceToken);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 设置平台信息
        public void SetPlatformInfo(PlatformInfo info)
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.SetPlatformInfo);
            // WriteObject puts the whole PlatformInfo after the request number as one block.
            // LadderTournamentEndMessage and ServiceMailMessage are sent the same way below.
            msg.WriteObject(info);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 获取账号数据
        public void GetAccountData()
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.GetAccountData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 获取游戏状态数据
        public void GetGameStateData()
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.GetGameStateData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 获取邮箱数据
        public void GetMailboxData()
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.GetMailboxData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 获取社交数据
        public void GetSocialData()
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.GetSocialData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 读取一个邮件
        public void ReadMail(int mailID)
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.ReadMail);
            // The mail ID is a 4-byte int. ReadMail and ClaimMailReward carry the same payload and
            // differ only in the request number.
            msg.Write(mailID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 邮件奖励领取
        public void ClaimMailReward(int mailID)
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.ClaimMailReward);
            msg.Write(mailID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 开始排位赛
        public void StartLadderTournament()
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.StartLadderTournament);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 结束排位锦标赛
        public void EndLadderTournament(LadderTournamentEndMessage message)
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.EndLadderTournament);
            msg.WriteObject(message);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 获取玩家所在的段位以及一些信息
        public void GetLadderRank()
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.GetLadderRank);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 获取排行榜
        public void GetLadderLeaderboard(LadderTournamentGroup group, long start, long end)
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.GetLadderLeaderboard);
            // The group enum is sent as an int, then start and end as two 8-byte longs. For
            // example, a leaderboard request is 2 bytes of request number followed by 4 + 8 + 8
            // bytes of arguments.
            msg.Write((int)group);
            msg.Write(start);
            msg.Write(end);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 获取公告看板的内容
        public void GetNoticeboard()
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.GetNoticeboard);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 领取礼包码
        public void RedeemGift(string code)
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.RedeemGift);
            msg.Write(code);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        // 发送服务邮件
        public void SendServiceMail(ServiceMailMessage mail)
        {
            var msg = CreateMessage();
            msg.Write((ushort)ServerNetworkServiceMsgType.SendServiceMail);
            msg.WriteObject(mail);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        /// <summary>
        /// Public, so other code can build a message from the same client. Only SendMessage applies
        /// the codec, so a message sent straight through the client skips it.
        /// </summary>
        public NetOutgoingMessage CreateMessage()
        {
            return client.CreateMessage();
        }

        /// <summary>
        /// The codec runs on the message as it has been written so far, so every field must be
        /// written before this call. Returns Lidgren's send result, which the request methods above
        /// do not check.
        /// </summary>
        public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method)
        {
            messageEncoder.EncodeMessage(msg);
            return client.SendMessage(msg, method);
        }
    }
}
