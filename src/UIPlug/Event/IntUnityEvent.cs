/*
 * Names a non-generic event type whose listeners receive one int.
 */
using UnityEngine.Events;

public class IntUnityEvent : UnityEvent<int>
{
}
