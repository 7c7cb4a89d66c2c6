/*
 * Concrete non-generic subclass of UnityEvent<bool>, for bool-carrying view-model events.
 */
using UnityEngine.Events;

public class BooleanEvent : UnityEvent<bool>
{
    public BooleanEvent()
    {

    }
}
