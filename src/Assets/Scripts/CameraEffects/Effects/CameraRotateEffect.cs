/*
 * Blends the camera pivot's local pose from where it was on enable toward targetPosition and
 * targetRotation over duration. It can optionally keep target x aligned to the player within plus
 * or minus horizontalOffset. On disable it can ask CameraEffectManager to ease the pivot back to
 * its rest pose, and ResetCamera snaps to the pose captured on enable.
 */
using UnityEngine;

public class CameraRotateEffect : BaseCameraEffect
{
    [System.Serializable]
    public class RotateCameraArgs : CameraEffectManager.CameraEffectArgs
    {
        public bool disableHorizontalAlign;

        public Vector3 targetPosition;
        public Vector3 targetRotation;

        public float horizontalOffset;
        public float duration;

        public bool enableAutoResume;

    }


    public Vector3 targetPosition;
    public Vector3 targetRotation;

    public float horizontalOffset;

    Quaternion rotation;

    Transform target;

    Vector3 originalPosition;
    Quaternion originalQuaternion;

    bool disableHorizontalAlign;

    bool enableAutoResume;

    protected override void EffectOnEnable()
    {
        target = cameraPivot.transform;
        originalPosition = target.localPosition;
        originalQuaternion = target.localRotation;

        // Computed once here, so a targetRotation changed after enable takes effect only on the
        // next activation.
        rotation = Quaternion.Euler(targetRotation);
    }

    protected override void EffectOnLateUpdate()
    {
        if (!disableHorizontalAlign)
        {
            targetPosition.x = PlayerController.Instance.transform.position.x;

            // E.g. horizontalOffset 2: player x 3.5 gives 2, -5 gives -2, and 1 stays 1.
            if (targetPosition.x > horizontalOffset)
                targetPosition.x = this.horizontalOffset;
            else
                if (targetPosition.x < -horizontalOffset)
                targetPosition.x = -horizontalOffset;
        }

        // Slerp clamps t, so once timer passes duration the pose holds at the target.
        target.localPosition = Vector3.Slerp(originalPosition, targetPosition, timer / duration);
        target.localRotation = Quaternion.Slerp(originalQuaternion, rotation, timer / duration);
    }

    public override void ApplyCameraEffectArgs(CameraEffectManager.CameraEffectArgs args)
    {
        // Other argument types leave the previous settings in place.
        if (args is RotateCameraArgs)
        {
            var rotateArgs = args as RotateCameraArgs;
            disableHorizontalAlign = rotateArgs.disableHorizontalAlign;
            targetPosition = rotateArgs.targetPosition;
            targetRotation = rotateArgs.targetRotation;
            horizontalOffset = rotateArgs.horizontalOffset;
            duration = rotateArgs.duration;
            enableAutoResume = rotateArgs.enableAutoResume;
        }
    }

    protected override void EffectOnDisable()
    {
        // Runs both when the duration ends and when the manager stops this effect.
        if (enableAutoResume)
            CameraEffectManager.GetInstance().StartResumeCamera();
    }

    public override void ResetCamera()
    {
        target.localPosition = originalPosition;
        target.localRotation = originalQuaternion;
    }
}
