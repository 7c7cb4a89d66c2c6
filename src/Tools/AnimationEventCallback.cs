using UnityEngine;

/// <summary>
/// Receives Animation Events from clips by method name and forwards them to the assigned delegates;
/// an unset delegate makes an event a no-op.
/// </summary>
public class AnimationEventCallback : MonoBehaviour
{
    public System.Action startEvent;

    public System.Action processEvent;

    public System.Action endEvent;

    void AnimationStartEvent()
    {
        if (this.startEvent != null)
        {
            this.startEvent();
        }
    }

    void AnimationProcessEvent()
    {
        if (this.processEvent != null)
        {
            this.processEvent();
        }
    }

    void AnimationEndEvent()
    {
        if (this.endEvent != null)
        {
            this.endEvent();
        }
    }

    /// <summary>
    /// Drops the delegates so nothing captured by them is called or kept after destruction.
    /// </summary>
    void OnDestroy()
    {
        this.startEvent = null;
        this.processEvent = null;
        this.endEvent = null;
    }
}
