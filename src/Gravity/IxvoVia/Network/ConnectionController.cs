using System;
using Lidgren.Network;
using UnityEngine;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// 连接控制：连接、断开、重连游戏服务器。每帧读取 NetClient 的消息：连接状态的变化（连上时发出 Connected，
    /// 连接失败或超时时发出 ConnectionTimeout），服务器的数据消息交给 NetworkCore 分发。
    /// 首次使用时创建自己的 GameObject，切换场景时保留。
    /// </summary>
    public class ConnectionController : MonoBehaviour
    {
        /// <summary>
        /// Logger is tagged with the declaring type, found by reflection once per class.
        /// </summary>
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private static ConnectionController instance;
        /// <summary>
        /// Set once the live instance is destroyed. After that, Instance returns null instead of
        /// building a new GameObject during teardown.
        /// </summary>
        private static bool released;

        public event Action Connected;
        public event Action ConnectionTimeout;

        private readonly SessionController sessionController = new SessionController();
        private bool disableNetwork;
        private bool connecting;
        private bool connected;
        private bool reconnecting;
        private NetConnection connection;

        public static ConnectionController Instance
        {
            get
            {
                if (instance == null && !released)
                {
                    // An instance placed in the scene is reused before a new one is created.
                    instance = FindObjectOfType<ConnectionController>();
                    if (instance == null)
                    {
                        var go = new GameObject("ConnectionController");
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<ConnectionController>();
                    }
                }
                return instance;
            }
        }

        public SessionController SessionController
        {
            get { return sessionController; }
        }

        /// <summary>单机模式下不再连接服务器（Connect 返回 false）。</summary>
        public bool DisableNetwork
        {
            get { return disableNetwork; }
            set { disableNetwork = value; }
        }

        public bool IsConnected
        {
            get { return connected; }
        }

        void Awake()
        {
            // Only the first component becomes the instance. Later ones are not destroyed.
            if (instance == null)
            {
                instance = this;
            }
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                Disconnect();
                instance = null;
                released = true;
            }
        }

        /// <summary>
        /// 开始连接 NetworkCore.Init(host, port) 给出的服务器。连接结果在之后的帧里以 Connected 或
        /// ConnectionTimeout 报告。无法开始连接时返回 false。
        /// </summary>
        public bool Connect()
        {
            var core = NetworkCore.Instance;
            if (disableNetwork || !core.EnableNetwork || core.Client == null)
            {
                return false;
            }
            // A pending or open connection counts as success, and no second Connect is issued.
            if (connecting || connected)
            {
                return true;
            }

            try
            {
                // Start and Connect share the try, so an exception from either returns false and
                // leaves connecting unset.
                core.Start();
                connection = core.Client.Connect(core.ServerHost, core.ServerPort);
            }
            catch (Exception e)
            {
                logger.Error("Connect to {0}:{1} failed: {2}", core.ServerHost, core.ServerPort, e.Message);
                return false;
            }
            // Set only after Connect returned without throwing. OnStatusChanged uses this flag to
            // accept the Connected status.
            connecting = true;
            return true;
        }

        public void Disconnect()
        {
            var client = NetworkCore.Instance.Client;
            // Cleared before the client disconnects, so a Connected status still queued from this
            // attempt is ignored. A later Disconnected status then raises no ConnectionTimeout.
            connecting = false;
            if (client != null && client.ConnectionStatus != NetConnectionStatus.Disconnected)
            {
                client.Disconnect("bye");
            }
            if (connected)
            {
                connected = false;
                sessionController.OnDisconnected();
            }
        }

        /// <summary>重新开启网络并连接服务器。</summary>
        public void Reconnect()
        {
            disableNetwork = false;
            Disconnect();
            // True only when the new attempt started. This flag makes the next Connected status
            // log the session back in.
            reconnecting = Connect();
        }

        void Update()
        {
            var client = NetworkCore.Instance.Client;
            // While the peer is not running, messages stay queued and nothing is dispatched.
            if (client == null || client.Status != NetPeerStatus.Running)
            {
                return;
            }

            NetIncomingMessage im;
            while ((im = client.ReadMessage()) != null)
            {
                switch (im.MessageType)
                {
                    case NetIncomingMessageType.StatusChanged:
                        // A StatusChanged payload is the status byte followed by the reason
                        // string. Statuses for any connection other than the current one are
                        // dropped.
                        var status = (NetConnectionStatus)im.ReadByte();
                        var reason = im.ReadString();
                        if (im.SenderConnection == connection)
                        {
                            OnStatusChanged(status, reason);
                        }
                        break;
                    case NetIncomingMessageType.Data:
                        // Data arriving before the connection is confirmed is discarded.
                        if (connected)
                        {
                            NetworkCore.Instance.HandleDataMessage(im);
                        }
                        break;
                    default:
                        logger.Debug("Unhandled message {0}", im.MessageType);
                        break;
                }
                // Every message is returned to the client's pool, handled or not, so im must not
                // be used after this call.
                client.Recycle(im);
            }
        }

        private void OnStatusChanged(NetConnectionStatus status, string reason)
        {
            logger.Info("Connection status {0}: {1}", status, reason);
            if (status == NetConnectionStatus.Connected)
            {
                // A Connected status with no attempt pending is ignored, for example one that
                // arrives after Disconnect.
                if (!connecting)
                {
                    return;
                }
                connecting = false;
                connected = true;
                if (Connected != null)
                {
                    Connected();
                }
                // 重连后恢复会话（启动时由 GameLogin 在校验版本后登录）
                if (reconnecting)
                {
                    reconnecting = false;
                    sessionController.Login();
                }
            }
            else if (status == NetConnectionStatus.Disconnected)
            {
                // Captured before the flags are cleared. ConnectionTimeout fires both for a failed
                // attempt and for a dropped link, but not after Disconnect has already reset both
                // flags.
                bool wasActive = connecting || connected;
                connecting = false;
                reconnecting = false;
                if (connected)
                {
                    connected = false;
                    sessionController.OnDisconnected();
                }
                if (wasActive && ConnectionTimeout != null)
                {
                    ConnectionTimeout();
                }
            }
        }
    }
}
