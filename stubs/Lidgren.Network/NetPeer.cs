// Stand-in for Lidgren.Network's NetPeer: a UDP socket, its connections and the queue of received messages.
// Small datagram protocol of its own: [kind byte][payload]. Work is done on the caller's thread, whenever the
// peer is used (ReadMessage, SendMessage, Connect, status reads): datagrams are taken in, connect requests
// re-sent, and a connection that gets no answer within Configuration.ConnectionTimeout is reported
// Disconnected through a StatusChanged message (status byte, then the reason string). Its clock is the engine
// stand-in's real-time clock, which the host's frame loop advances, so a time-out takes the same frames in every run.
// As the host's frames take almost no real time, a read that follows a datagram sent on a live connection (or a first
// connect request) waits up to 0.1 s of real time for a datagram, so a server on this machine answers within those frames.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Lidgren.Network
{
    /// <summary>
    /// The peer only makes outgoing connections. Connect adds an entry and sends a connect request.
    /// Each Heartbeat passes waiting datagrams to HandleDatagram and then runs each connection's
    /// timers. Every status change is queued by EnqueueStatus for ReadMessage to return. Send sets
    /// awaitingAnswer, and ReadMessage or SetDisconnected clear it.
    /// </summary>
    public class NetPeer
    {
        private const byte KindConnect = 1;
        private const byte KindConnectResponse = 2;
        private const byte KindData = 3;
        private const byte KindDisconnect = 4;
        private const byte KindPing = 5;

        private readonly Queue<NetIncomingMessage> receivedMessages = new Queue<NetIncomingMessage>();
        private readonly List<NetConnection> connections = new List<NetConnection>();
        private double startTime;
        private UdpClient socket;
        private bool awaitingAnswer;

        private const int AnswerWaitMicroseconds = 100000;

        public NetPeer(NetPeerConfiguration config)
        {
            if (config == null) throw new ArgumentNullException("config");
            Configuration = config;
            Status = NetPeerStatus.NotRunning;
        }

        public NetPeerConfiguration Configuration { get; private set; }

        public NetPeerStatus Status { get; private set; }

        /// <summary>The bound local port (0 when not running).</summary>
        public int Port
        {
            get { return socket != null ? ((IPEndPoint)socket.Client.LocalEndPoint).Port : 0; }
        }

        public List<NetConnection> Connections
        {
            get
            {
                Heartbeat();
                return new List<NetConnection>(connections);
            }
        }

        public int ConnectionsCount
        {
            get
            {
                Heartbeat();
                return connections.Count;
            }
        }

        private double Now
        {
            get { return UnityEngine.Time.realtimeSinceStartup - startTime; }
        }

        public void Start()
        {
            if (Status == NetPeerStatus.Running)
            {
                return;
            }
            Status = NetPeerStatus.Starting;
            socket = new UdpClient(new IPEndPoint(Configuration.LocalAddress ?? IPAddress.Any, Configuration.Port));
            startTime = UnityEngine.Time.realtimeSinceStartup;
            Status = NetPeerStatus.Running;
        }

        /// <summary>
        /// This closes the socket and queues a Disconnected status for each connection before it
        /// returns, whereas Lidgren's Shutdown only requests the shutdown, which its network thread
        /// carries out later.
        /// </summary>
        public void Shutdown(string bye)
        {
            if (Status != NetPeerStatus.Running)
            {
                return;
            }
            Status = NetPeerStatus.ShutdownRequested;
            foreach (var connection in connections.ToArray())
            {
                Disconnect(connection, bye);
            }
            socket.Close();
            socket = null;
            Status = NetPeerStatus.NotRunning;
        }

        public NetOutgoingMessage CreateMessage()
        {
            return new NetOutgoingMessage();
        }

        public NetOutgoingMessage CreateMessage(int initialCapacity)
        {
            return new NetOutgoingMessage(initialCapacity);
        }

        /// <summary>Next received message (status changes and data), or null when there is none.</summary>
        public NetIncomingMessage ReadMessage()
        {
            if (awaitingAnswer && socket != null)
            {
                awaitingAnswer = false;
                socket.Client.Poll(AnswerWaitMicroseconds, SelectMode.SelectRead);
            }
            Heartbeat();
            return receivedMessages.Count > 0 ? receivedMessages.Dequeue() : null;
        }

        /// <summary>
        /// This does nothing here, whereas Lidgren puts the message back in its pool for reuse.
        /// </summary>
        public void Recycle(NetIncomingMessage msg)
        {
        }

        public NetConnection Connect(string host, int port)
        {
            return Connect(host, port, null);
        }

        public NetConnection Connect(string host, int port, NetOutgoingMessage hailMessage)
        {
            var address = Resolve(host);
            if (address == null)
            {
                // Nothing to send to: the attempt fails straight away.
                CheckRunning();
                var failed = new NetConnection(this, new IPEndPoint(IPAddress.None, port));
                failed.Status = NetConnectionStatus.InitiatedConnect;
                EnqueueStatus(failed, "Connecting to " + host + ":" + port);
                failed.Status = NetConnectionStatus.Disconnected;
                EnqueueStatus(failed, "Could not resolve host " + host);
                return failed;
            }
            return Connect(new IPEndPoint(address, port), hailMessage);
        }

        public NetConnection Connect(IPEndPoint remoteEndPoint)
        {
            return Connect(remoteEndPoint, null);
        }

        public virtual NetConnection Connect(IPEndPoint remoteEndPoint, NetOutgoingMessage hailMessage)
        {
            if (remoteEndPoint == null) throw new ArgumentNullException("remoteEndPoint");
            CheckRunning();
            Heartbeat();
            foreach (var existing in connections)
            {
                if (existing.RemoteEndPoint.Equals(remoteEndPoint))
                {
                    throw new InvalidOperationException("Already connected to that endpoint!");
                }
            }

            var connection = new NetConnection(this, remoteEndPoint);
            connection.hail = hailMessage != null ? CopyBytes(hailMessage) : new byte[0];
            connection.startTime = Now;
            connection.lastHeard = Now;
            connection.Status = NetConnectionStatus.InitiatedConnect;
            connections.Add(connection);
            EnqueueStatus(connection, "Connecting to " + remoteEndPoint);
            SendConnect(connection);
            return connection;
        }

        public NetSendResult SendMessage(NetOutgoingMessage msg, NetConnection recipient, NetDeliveryMethod method)
        {
            return SendMessage(msg, recipient, method, 0);
        }

        /// <summary>
        /// Here method and sequenceChannel are ignored. Each message goes out as one unreliable,
        /// unordered datagram that is never re-sent or split, and a payload too large for the
        /// socket comes back as Dropped. Lidgren instead honours the delivery method and fragments
        /// large messages.
        /// </summary>
        public NetSendResult SendMessage(NetOutgoingMessage msg, NetConnection recipient, NetDeliveryMethod method, int sequenceChannel)
        {
            if (msg == null) throw new ArgumentNullException("msg");
            Heartbeat();
            if (recipient == null || socket == null || recipient.Status != NetConnectionStatus.Connected)
            {
                return NetSendResult.FailedNotConnected;
            }
            var payload = new byte[1 + msg.LengthBytes];
            payload[0] = KindData;
            Buffer.BlockCopy(msg.Data, 0, payload, 1, msg.LengthBytes);
            return Send(recipient, payload) ? NetSendResult.Sent : NetSendResult.Dropped;
        }

        internal void Disconnect(NetConnection connection, string byeMessage)
        {
            if (connection.Status == NetConnectionStatus.Disconnected)
            {
                return;
            }
            if (connection.Status == NetConnectionStatus.Connected)
            {
                var bye = new NetOutgoingMessage();
                bye.Write(KindDisconnect);
                bye.Write(byeMessage);
                Send(connection, CopyBytes(bye));
            }
            SetDisconnected(connection, byeMessage);
        }

        /// <summary>Takes in the datagrams that arrived and runs the connections' timers.</summary>
        protected void Heartbeat()
        {
            if (socket == null)
            {
                return;
            }

            while (socket != null && socket.Available > 0)
            {
                IPEndPoint from = null;
                byte[] datagram;
                try
                {
                    datagram = socket.Receive(ref from);
                }
                catch (SocketException)
                {
                    break;
                }
                HandleDatagram(from, datagram);
            }

            var now = Now;
            foreach (var connection in connections.ToArray())
            {
                if (connection.Status == NetConnectionStatus.InitiatedConnect)
                {
                    if (now - connection.startTime >= Configuration.ConnectionTimeout)
                    {
                        SetDisconnected(connection, "Failed to establish connection - no response from remote host");
                    }
                    else if (now - connection.lastSent >= Configuration.ResendHandshakeInterval)
                    {
                        SendConnect(connection);
                    }
                }
                else if (connection.Status == NetConnectionStatus.Connected)
                {
                    if (now - connection.lastHeard >= Configuration.ConnectionTimeout)
                    {
                        SetDisconnected(connection, "Connection timed out");
                    }
                    else if (now - connection.lastSent >= Configuration.PingInterval)
                    {
                        Send(connection, new[] { KindPing });
                    }
                }
            }
        }

        private void HandleDatagram(IPEndPoint from, byte[] datagram)
        {
            if (datagram.Length == 0)
            {
                return;
            }
            // A datagram from an end point with no entry is dropped, and no branch answers a
            // connect request. So, unlike Lidgren, this peer cannot accept incoming connections.
            var connection = connections.Find(c => c.RemoteEndPoint.Equals(from));
            if (connection == null)
            {
                return;
            }
            connection.lastHeard = Now;

            var kind = datagram[0];
            if (kind == KindConnectResponse)
            {
                if (connection.Status == NetConnectionStatus.InitiatedConnect)
                {
                    connection.Status = NetConnectionStatus.Connected;
                    EnqueueStatus(connection, "Connected to " + from);
                }
            }
            else if (kind == KindData)
            {
                if (connection.Status == NetConnectionStatus.Connected)
                {
                    var msg = new NetIncomingMessage(NetIncomingMessageType.Data);
                    msg.Write(datagram, 1, datagram.Length - 1);
                    msg.SenderConnection = connection;
                    msg.ReceiveTime = Now;
                    receivedMessages.Enqueue(msg);
                }
            }
            else if (kind == KindDisconnect)
            {
                var reason = string.Empty;
                try
                {
                    var bye = new NetIncomingMessage();
                    bye.Write(datagram, 1, datagram.Length - 1);
                    reason = bye.ReadString();
                }
                catch (InvalidOperationException)
                {
                }
                SetDisconnected(connection, reason);
            }
        }

        private void SendConnect(NetConnection connection)
        {
            var request = new NetOutgoingMessage();
            request.Write(KindConnect);
            request.Write(Configuration.AppIdentifier);
            request.Write(connection.hail);
            Send(connection, CopyBytes(request));
        }

        private bool Send(NetConnection connection, byte[] datagram)
        {
            connection.lastSent = Now;
            awaitingAnswer |= connection.Status == NetConnectionStatus.Connected || connection.startTime == Now;
            try
            {
                socket.Send(datagram, datagram.Length, connection.RemoteEndPoint);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private void SetDisconnected(NetConnection connection, string reason)
        {
            connection.Status = NetConnectionStatus.Disconnected;
            connections.Remove(connection);
            awaitingAnswer = false;
            EnqueueStatus(connection, reason);
        }

        private void EnqueueStatus(NetConnection connection, string reason)
        {
            var msg = new NetIncomingMessage(NetIncomingMessageType.StatusChanged);
            msg.Write((byte)connection.Status);
            msg.Write(reason);
            msg.SenderConnection = connection;
            msg.ReceiveTime = Now;
            receivedMessages.Enqueue(msg);
        }

        private void CheckRunning()
        {
            if (Status != NetPeerStatus.Running)
            {
                throw new InvalidOperationException("Must call Start() first");
            }
        }

        private static byte[] CopyBytes(NetBuffer buffer)
        {
            var bytes = new byte[buffer.LengthBytes];
            Buffer.BlockCopy(buffer.Data, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        private static IPAddress Resolve(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                return null;
            }
            IPAddress address;
            if (IPAddress.TryParse(host, out address))
            {
                return address.AddressFamily == AddressFamily.InterNetwork ? address : null;
            }
            try
            {
                foreach (var candidate in Dns.GetHostAddresses(host))
                {
                    if (candidate.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return candidate;
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ArgumentException)
            {
            }
            return null;
        }
    }
}
