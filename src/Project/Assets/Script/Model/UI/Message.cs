/// <summary>
/// A message that a MessageSenderTrigger hands to an ICollideMessageReceiver.
/// </summary>
public enum Message
{
    None = 0,
    Hunting = 1,
    ExitHunting = 2,
}
