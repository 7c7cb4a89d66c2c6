/*
 * Moves the camera pivot in world space from its position on enable to a fixed targetPosition, and
 * turns its local rotation toward targetRotation over duration. Unlike FocusTargetEffect,
 * disabling snaps the pivot onto the final pose, so stopping early still ends at the target.
 */
using UnityEngine;

public class MoveToTargetEffect : BaseCameraEffect
{
    [System.Serializable]
    public class MoveToTargetTargetArgs : CameraEffectManager.CameraEffectArgs
    {
        public Vector3 targetRotation;
        public Vector3 targetPosition;
        public float duration;
    }

    public Vector3 targetRotation;
    public Vector3 targetPosition;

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
        if (!(args is MoveToTargetTargetArgs))
            return;

        var curArgs = args as MoveToTargetTargetArgs;
        targetRotation = curArgs.targetRotation;
        targetPosition = curArgs.targetPosition;
        duration = curArgs.duration;
    }

    protected override void EffectOnLateUpdate()
    {
        base.EffectOnLateUpdate();

        // Sets the exact target rotation for frames where timer has reached duration; the branch
        // below overrides it while blending.
        cameraTransform.localRotation = rotation;

        float portion = Mathf.Clamp01(timer / duration);
        if (timer < duration)
        {
            var curRotation = rotation;
            // E.g. duration 2 at timer 0.5 gives portion 0.25, a quarter of the way in both
            // position and rotation.
            curRotation = Quaternion.Lerp(startRotation, rotation, portion);
            cameraTransform.localRotation = curRotation;
            cameraTransform.position = Vector3.Lerp(startPosition, targetPosition, portion);
        }
    }

    protected override void EffectOnDisable()
    {
        // Only acts once EffectOnEnable has cached the pivot transform.
        if (cameraTransform != null)
        {
            cameraTransform.localRotation = rotation;
            cameraTransform.position = targetPosition;
        }
    }
}
