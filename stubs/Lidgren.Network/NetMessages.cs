// Stand-in for Lidgren.Network's NetIncomingMessage and NetOutgoingMessage: NetBuffers with the message's type and sender.
namespace Lidgren.Network
{
    public class NetIncomingMessage : NetBuffer
    {
        public NetIncomingMessage()
        {
            MessageType = NetIncomingMessageType.Data;
        }

        public NetIncomingMessage(NetIncomingMessageType messageType)
        {
            MessageType = messageType;
        }

        public NetIncomingMessageType MessageType { get; internal set; }

        /// <summary>The connection the message came from (null for unconnected messages).</summary>
        public NetConnection SenderConnection { get; internal set; }

        /// <summary>Time (seconds since the peer started) the message was received.</summary>
        public double ReceiveTime { get; internal set; }

        public override string ToString()
        {
            return "[NetIncomingMessage " + MessageType + ", " + LengthBytes + " bytes]";
        }
    }

    public class NetOutgoingMessage : NetBuffer
    {
        /// <summary>
        /// Public here, but in Lidgren this constructor is internal and messages come from the
        /// peer's CreateMessage.
        /// </summary>
        public NetOutgoingMessage()
        {
        }

        internal NetOutgoingMessage(int initialCapacity) : base(initialCapacity)
        {
        }

        public override string ToString()
        {
            return "[NetOutgoingMessage " + LengthBytes + " bytes]";
        }
    }
}
