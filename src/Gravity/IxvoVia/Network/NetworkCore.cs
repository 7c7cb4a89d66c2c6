/*
 * Owns the Lidgren client and connects the client-side services to it. Both Init overloads build
 * the client, codec and server proxy only once and connect the services only once, so later Init
 * calls just change the stored host, port and mode flag. HandleDataMessage is the receiving path:
 * it decodes a message, reads a 16-bit message number, looks that number up first in
 * ClientNetworkService's handlers and then in ClientService's, and calls the match. Decode
 * failures, unknown numbers and handler exceptions are logged, not thrown. Start and Shutdown
 * drive the client's socket and do nothing before Init.
 */
using System;
using Lidgren.Network;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// 网络核心：持有与游戏服务器通讯的 NetClient，把服务接到客户端上，并把收到的消息分发给消息处理函数。
    /// Init(host, port) 联网模式（可连接服务器），Init() 单机模式（不连接，只用本地服务）。
    /// 两种模式下客户端的 IServerService 都是 LocalServerService（单机逻辑）；联网部分（账号、邮件、天梯……）
    /// 通过 ClientNetworkService.ServerService 发送到服务器。
    /// </summary>
    public class NetworkCore
    {
        /// <summary>
        /// The logger is named after the declaring type, which reflection finds while the static
        /// field is initialized.
        /// </summary>
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public const string AppIdentifier = "IxvoVia";

        private NetClient client;
        private MessageCodec messageDecoder;
        private ServerNetworkServiceProxy networkServiceProxy;
        /// <summary>
        /// This is set on the first InitServices call, so the services are connected once for the
        /// whole process.
        /// </summary>
        private bool servicesInitialized;

        private string serverHost;
        private int serverPort;
        private bool enableNetwork;

        #region Singleton
        private class Nested
        {
            internal static readonly NetworkCore instance = new NetworkCore();
        }

        public static NetworkCore Instance
        {
            get { return Nested.instance; }
        }
        #endregion

        private NetworkCore()
        {
        }

        public NetClient Client
        {
            get { return client; }
        }

        public string ServerHost
        {
            get { return serverHost; }
        }

        public int ServerPort
        {
            get { return serverPort; }
        }

        /// <summary>Whether Init(host, port) chose a server to connect to.</summary>
        public bool EnableNetwork
        {
            get { return enableNetwork; }
        }

        /// <summary>
        /// 联网模式：记下服务器地址，建立客户端与服务，ConnectionController.Connect 时连接。
        /// </summary>
        public void Init(string host, int port)
        {
            serverHost = host;
            serverPort = port;
            enableNetwork = true;
            // Once a client exists, InitClient returns at once, so a later change of host or mode
            // reuses the client and proxy from the first call.
            InitClient();
            InitServices();
        }

        /// <summary>
        /// 单机模式：客户端只用于生成消息缓冲，服务由本地服务提供。
        /// </summary>
        public void Init()
        {
            // Host and port keep whatever an earlier Init(host, port) stored.
            enableNetwork = false;
            InitClient();
            InitServices();
        }

        private void InitClient()
        {
            if (client != null)
            {
                return;
            }
            // Lidgren accepts a connection only between peers whose app identifiers match.
            var config = new NetPeerConfiguration(AppIdentifier);
            client = new NetClient(config);
            messageDecoder = new MessageCodec(client);
            networkServiceProxy = new ServerNetworkServiceProxy(client);
        }

        private void InitServices()
        {
            if (servicesInitialized)
            {
                return;
            }
            servicesInitialized = true;

            var clientService = ClientService.Instance;
            var networkService = ClientNetworkService.Instance;
            var localService = LocalServerService.Instance;

            // The network service sends to the server through the proxy directly, with no local
            // service in between.
            networkService.ServerService = networkServiceProxy;

            // The local service needs both the client service to answer and the proxy to forward
            // to before its Init runs.
            localService.clientService = clientService;
            localService.remoteServerService = networkServiceProxy;
            localService.Init();

            // This is assigned last, so ClientService only ever points at a local service that is
            // already initialized.
            clientService.ServerService = localService;
        }

        /// <summary>Starts the client's socket when it is not running yet.</summary>
        public void Start()
        {
            // The status check skips the call when the socket is already running.
            if (client != null && client.Status != NetPeerStatus.Running)
            {
                client.Start();
            }
        }

        /// <summary>Stops the client: its connection is closed and its socket released.</summary>
        public void Shutdown()
        {
            if (client != null)
            {
                // The string is the goodbye reason Lidgren sends with the disconnect.
                client.Shutdown("bye");
            }
        }

        /// <summary>
        /// 处理一条服务器数据消息：解码后读出消息号，交给注册了它的处理函数（ClientService、ClientNetworkService）。
        /// </summary>
        public void HandleDataMessage(NetIncomingMessage im)
        {
            try
            {
                // Decoding works on im itself before anything is read from it. If it fails,
                // nothing is dispatched.
                messageDecoder.DecodeMessage(im);
            }
            catch (Exception e)
            {
                logger.Error("Decode message failed: {0}", e.Message);
                return;
            }

            // The message number is the first 16-bit value of the decoded message.
            ushort msgType = im.ReadUInt16();

            // 联网服务的消息交给 ClientNetworkService；其余（同一协议里客户端服务的消息）交给 ClientService。
            var handler = ClientNetworkService.Instance.handlers.GetHandler(msgType);
            // ClientNetworkService is asked first, so if both services register the same number,
            // its handler wins and ClientService's never runs.
            if (handler == null)
            {
                handler = ClientService.Instance.handlers.GetHandler(msgType);
            }
            if (handler == null)
            {
                logger.Warn("Unhandled message type {0}", msgType);
                return;
            }

            try
            {
                // The handler reads the rest of the message from im's current position, right
                // after the message number.
                handler(im);
            }
            catch (Exception e)
            {
                // The exception stops here with its message number logged, so it does not reach
                // the caller.
                logger.Error("Handle message {0} failed: {1}", msgType, e.Message);
            }
        }
    }
}
