/*
 * Moves the camera pivot in world space toward a target Transform plus offset, while turning its
 * local rotation toward targetRotation, both over duration. The target's position is read every
 * frame, so a moving target is followed. Nothing is restored on disable, so the pivot stays where
 * the effect left it.
 */
using UnityEngine;

public class FocusTargetEffect : BaseCameraEffect
{
    public class FocusTargetArgs : CameraEffectManager.CameraEffectArgs
    {
        public Vector3 targetRotation;
        public Vector3 offset;
        public Transform target;
        public float duration;
    }

    public Vector3 targetRotation;
    public Vector3 offset;

    public Transform target;

    Transform cameraTransform;

    Quaternion rotation;

    Vector3 startPosition;
    Quaternion startRotation;

    protected override void EffectOnEnable()
    {
        base.EffectOnEnable();

        cameraTransform = cameraPivot.transform;
        rotation = Quaternion.Euler(targetRotation);

        startPosition = cameraTransform.position;
        startRotation = cameraTransform.localRotation;
    }

    public override void ApplyCameraEffectArgs(CameraEffectManager.CameraEffectArgs args)
    {
        if (!(args is FocusTargetArgs))
            return;

        var curArgs = args as FocusTargetArgs;
        targetRotation = curArgs.targetRotation;
        offset = curArgs.offset;
        target = curArgs.target;
        duration = curArgs.duration;
    }

    protected override void EffectOnLateUpdate()
    {
        base.EffectOnLateUpdate();

        // Snapping first means the final frame, when timer has reached duration, leaves the exact
        // target rotation.
        cameraTransform.localRotation = rotation;

        float portion = Mathf.Clamp01(timer / duration);
        if (timer < duration)
        {
            var curRotation = Quaternion.Slerp(startRotation, rotation, portion);
            cameraTransform.localRotation = curRotation;
            // target must be set by the arguments or the inspector.
            cameraTransform.position = Vector3.Lerp(startPosition, target.transform.position + offset, portion);
        }
    }
}
