/*
 * Contract for objects that accept an animation event passed as a string message.
 */
using UnityEngine;

public interface IAnimationEventReceiver
{
    void OnNotifyAnimationEvent(string message);
}
