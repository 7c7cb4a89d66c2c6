/*
 * Tracks whether this client is logged in to the game server, using the reply events of
 * ClientNetworkService that the constructor subscribes to. Login sends the account name with an
 * empty password, but only while ConnectionController reports a connection. A successful login
 * reply sets the flag and raises LoggedIn once. A logout reply or OnDisconnected clears the flag
 * and raises LoggedOut once. A successful create-account reply replaces the device ID with the
 * server's user ID for later logins.
 */
using System;
using UnityEngine;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// 会话：用本机的账号登录游戏服务器。服务器回复登录成功时发出 LoggedIn，退出或断开连接时发出 LoggedOut。
    /// </summary>
    public class SessionController
    {
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public event Action LoggedIn;
        public event Action LoggedOut;

        private bool loggedIn;
        private string username;

        public SessionController()
        {
            var networkService = ClientNetworkService.Instance;
            networkService.ReplyCreateAccountEvent += OnReplyCreateAccount;
            networkService.ReplyLoginEvent += OnReplyLogin;
            networkService.ReplyLogoutEvent += OnReplyLogout;
        }

        public bool IsLoggedIn
        {
            get { return loggedIn; }
        }

        /// <summary>账号：服务器创建账号时给出的用户ID，否则是设备ID（GameLogin 用它创建账号）。</summary>
        public string Username
        {
            get { return string.IsNullOrEmpty(username) ? SystemInfo.deviceUniqueIdentifier : username; }
        }

        public void Login()
        {
            if (!ConnectionController.Instance.IsConnected)
            {
                logger.Warn("Login while not connected");
                return;
            }
            // When not connected, nothing is sent and the flag is unchanged. The caller gets no
            // return value; success is reported only through the LoggedIn event.
            ClientNetworkService.Instance.ServerService.Login(Username, string.Empty);
        }

        public void Logout()
        {
            // With no login in place there is nothing to end, so no Logout request is sent.
            if (!loggedIn)
            {
                return;
            }
            ClientNetworkService.Instance.ServerService.Logout();
        }

        private void OnReplyCreateAccount(AccountResult result, string userID)
        {
            if (result == AccountResult.Success && !string.IsNullOrEmpty(userID))
            {
                // A failed reply or an empty ID keeps the previous name, so Username falls back to
                // the device identifier until the server gives an ID.
                username = userID;
            }
        }

        private void OnReplyLogin(LoginResult result)
        {
            // The !loggedIn check stops a repeated success reply from raising LoggedIn twice.
            if (result == LoginResult.Success && !loggedIn)
            {
                loggedIn = true;
                if (LoggedIn != null)
                {
                    LoggedIn();
                }
            }
        }

        private void OnReplyLogout(LoginResult result)
        {
            // The result of the reply is not checked: any logout reply ends the session here.
            SetLoggedOut();
        }

        /// <summary>The connection to the server is gone: the session ends with it.</summary>
        internal void OnDisconnected()
        {
            SetLoggedOut();
        }

        private void SetLoggedOut()
        {
            // This guard makes sure a logout reply and a disconnect together raise LoggedOut at
            // most once.
            if (!loggedIn)
            {
                return;
            }
            loggedIn = false;
            if (LoggedOut != null)
            {
                LoggedOut();
            }
        }
    }
}
