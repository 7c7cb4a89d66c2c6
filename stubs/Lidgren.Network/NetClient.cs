// Stand-in for Lidgren.Network's NetClient: a peer with a single connection, to the server.
using System;
using System.Net;

namespace Lidgren.Network
{
    /// <summary>
    /// Keeps a single server connection and forgets it once its status reads Disconnected. Sending
    /// without a connection returns FailedNotConnected.
    /// </summary>
    public class NetClient : NetPeer
    {
        private NetConnection serverConnection;

        public NetClient(NetPeerConfiguration config) : base(config)
        {
        }

        /// <summary>The connection to the server, or null when not connected (or connecting).</summary>
        public NetConnection ServerConnection
        {
            get
            {
                Heartbeat();
                if (serverConnection != null && serverConnection.Status == NetConnectionStatus.Disconnected)
                {
                    serverConnection = null;
                }
                return serverConnection;
            }
        }

        public NetConnectionStatus ConnectionStatus
        {
            get
            {
                var connection = ServerConnection;
                return connection != null ? connection.Status : NetConnectionStatus.Disconnected;
            }
        }

        public override NetConnection Connect(IPEndPoint remoteEndPoint, NetOutgoingMessage hailMessage)
        {
            if (ServerConnection != null)
            {
                // This throws here, whereas Lidgren's NetClient logs a warning and returns null.
                throw new InvalidOperationException("Connect attempt failed; Already connected");
            }
            serverConnection = base.Connect(remoteEndPoint, hailMessage);
            return serverConnection;
        }

        public void Disconnect(string byeMessage)
        {
            var connection = ServerConnection;
            if (connection != null)
            {
                connection.Disconnect(byeMessage);
            }
            serverConnection = null;
        }

        public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method)
        {
            return SendMessage(msg, method, 0);
        }

        public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method, int sequenceChannel)
        {
            var connection = ServerConnection;
            if (connection == null)
            {
                return NetSendResult.FailedNotConnected;
            }
            return SendMessage(msg, connection, method, sequenceChannel);
        }

        public override string ToString()
        {
            return "[NetClient " + ConnectionStatus + "]";
        }
    }
}
