/*
 * When a collider whose tag passes Tag.CheckTag enters the trigger, the message goes to that
 * collider's ICollideMessageReceiver with owner as the source. If owner also has a receiver, it
 * gets the same message naming the other object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MessageSenderTrigger : MonoBehaviour
{
    [Tag]
    public string[] targetTag;

    public Message message;

    public GameObject owner;

    private void OnTriggerEnter(Collider other)
    {
        if (!Tag.CheckTag(other, targetTag))
        {
            return;
        }

        var receiver = other.GetComponent<ICollideMessageReceiver>();

        if (receiver == null)
            return;

        // 发送自己的消息
        receiver.HandleMessage(message, owner);

        // The second delivery happens only if the first receiver was found and owner is set.
        if (owner == null)
        {
            return;
        }

        var sender = owner.GetComponent<ICollideMessageReceiver>();
        if (sender == null)
        {
            return;
        }

        // 发送对方的消息
        sender.HandleMessage(message, other.gameObject);
    }
}
