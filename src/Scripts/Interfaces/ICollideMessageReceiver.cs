using UnityEngine;

/// <summary>
/// Receives the message of a MessageSenderTrigger that it touched.
/// </summary>
public interface ICollideMessageReceiver
{
    void HandleMessage(Message message, GameObject sender);
}
