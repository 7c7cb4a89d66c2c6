// Stand-in for Lidgren.Network's NetConnection: one peer's link to a remote end point and its status.
using System.Net;

namespace Lidgren.Network
{
    /// <summary>
    /// Holds one link's end point, status and timing fields, and passes sending and disconnecting
    /// to its peer.
    /// </summary>
    public class NetConnection
    {
        internal double startTime;
        internal double lastSent;
        internal double lastHeard;
        internal byte[] hail;

        internal NetConnection(NetPeer peer, IPEndPoint remoteEndPoint)
        {
            Peer = peer;
            RemoteEndPoint = remoteEndPoint;
            Status = NetConnectionStatus.None;
        }

        public NetPeer Peer { get; private set; }

        public IPEndPoint RemoteEndPoint { get; private set; }

        public NetConnectionStatus Status { get; internal set; }

        public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method, int sequenceChannel)
        {
            return Peer.SendMessage(msg, this, method, sequenceChannel);
        }

        public void Disconnect(string byeMessage)
        {
            Peer.Disconnect(this, byeMessage);
        }

        public override string ToString()
        {
            return "[NetConnection to " + RemoteEndPoint + " " + Status + "]";
        }
    }
}
