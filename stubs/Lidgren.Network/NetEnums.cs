// Stand-in for Lidgren.Network's enums: delivery methods, send results, message types, connection and peer status.
namespace Lidgren.Network
{
    public enum NetDeliveryMethod : byte
    {
        Unknown = 0,
        Unreliable = 1,
        UnreliableSequenced = 2,
        ReliableUnordered = 34,
        ReliableSequenced = 35,
        ReliableOrdered = 67,
    }

    public enum NetSendResult
    {
        FailedNotConnected = 0,
        Sent = 1,
        Queued = 2,
        Dropped = 3,
    }

    public enum NetIncomingMessageType
    {
        Error = 0,
        StatusChanged = 1,
        UnconnectedData = 2,
        ConnectionApproval = 4,
        Data = 8,
        Receipt = 16,
        DiscoveryRequest = 32,
        DiscoveryResponse = 64,
        VerboseDebugMessage = 128,
        DebugMessage = 256,
        WarningMessage = 512,
        ErrorMessage = 1024,
        NatIntroductionSuccess = 2048,
        ConnectionLatencyUpdated = 4096,
    }

    public enum NetConnectionStatus
    {
        None,
        InitiatedConnect,
        ReceivedInitiation,
        RespondedAwaitingApproval,
        RespondedConnect,
        Connected,
        Disconnecting,
        Disconnected,
    }

    public enum NetPeerStatus
    {
        NotRunning = 0,
        Starting = 1,
        Running = 2,
        ShutdownRequested = 3,
    }
}
