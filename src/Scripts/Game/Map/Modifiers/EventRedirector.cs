/*
 * Forwards animation-event calls made on this object to another transform. Each handler resends
 * the same message name, with its string argument where it has one, to target, or to the parent
 * when target is unset. DontRequireReceiver lets the receiver lack any of these methods without an
 * error.
 */
using UnityEngine;

public class EventRedirector : MonoBehaviour
{
    /// <summary>
    /// When left empty, messages go to the parent, so the object then needs one.
    /// </summary>
    public Transform target;

    /// <summary>
    /// Used by the events that take no argument; the string handlers repeat the same
    /// target-or-parent choice inline.
    /// </summary>
    private void SendEvent( string eventName )
    {
        if( target != null )
        {
            // SendMessage reaches the components on the target object itself, not its children.
            target.SendMessage( eventName , SendMessageOptions.DontRequireReceiver );
        }
        else
        {
            transform.parent.SendMessage( eventName , SendMessageOptions.DontRequireReceiver );
        }
    }

    private void EnableAttackBox()
    {
        SendEvent("EnableAttackBox");
    }

    private void DisableAttackBox()
    {
        SendEvent("DisableAttackBox");
    }

    private void FootTrample()
    {
        SendEvent("FootTrample");
    }

    /// <summary>
    /// The message string is passed on unchanged as the forwarded call's argument.
    /// </summary>
    private void PlayFx( string message )
    {
        if ( target != null )
        {
            target.SendMessage("PlayFx", message, SendMessageOptions.DontRequireReceiver );
        }
        else
        {
            transform.parent.SendMessage("PlayFx", message, SendMessageOptions.DontRequireReceiver );
        }
    }

    /// <summary>
    /// Forwards the message under the same name, with the same rule for choosing the receiver.
    /// </summary>
    private void OnCharacterAnimationEvent( string message )
    {
        if ( target != null )
        {
            target.SendMessage("OnCharacterAnimationEvent", message, SendMessageOptions.DontRequireReceiver );
        }
        else
        {
            transform.parent.SendMessage("OnCharacterAnimationEvent", message, SendMessageOptions.DontRequireReceiver );
        }
    }

    private void OnPlayFxEvent(string message)
    {
        if ( target != null )
        {
            target.SendMessage("OnPlayFxEvent", message , SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            transform.parent.SendMessage("OnPlayFxEvent", message , SendMessageOptions.DontRequireReceiver);
        }
    }

    private void NotifyAnimationEvent( string message )
    {
        if( target != null )
        {
            target.SendMessage("NotifyAnimationEvent", message , SendMessageOptions.DontRequireReceiver );
        }
        else
        {
            transform.parent.SendMessage("NotifyAnimationEvent" , message , SendMessageOptions.DontRequireReceiver );
        }
        
    }
}
