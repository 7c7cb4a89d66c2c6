/*
 * When an object tagged Player enters this trigger volume, the player controller is switched into
 * or out of glide mode with this trigger's move speed. Camera-rotation arguments are passed only
 * on entry.
 */
using UnityEngine;

public class GlideTrigger : MonoBehaviour
{
    public enum TriggerType
    {
        None,
        EnterGlide,
        ExitGlide,
    }

    public TriggerType triggerType;

    public float moveSpeed;

    public CameraRotateEffect.RotateCameraArgs args;

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        switch (triggerType)
        {
            // A None trigger matches no action, so a Player entering it changes nothing.
            case TriggerType.None:
                break;
            case TriggerType.EnterGlide:
                PlayerController.Instance.OnEnterGlide(true, moveSpeed, args);
                break;
            case TriggerType.ExitGlide:
                PlayerController.Instance.OnEnterGlide(false, moveSpeed, null);
                break;
        }
        
    }
}
