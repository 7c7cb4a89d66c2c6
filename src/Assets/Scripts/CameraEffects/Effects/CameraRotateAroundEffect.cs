/*
 * Swings the camera pivot's parent around its local Y axis from the rotation it had on enable,
 * sweeping from zero toward totalAngle over duration. Nothing is undone on disable;
 * ResumeCameraImmediately clears the parent rotation.
 */
using UnityEngine;

public class CameraRotateAroundEffect : BaseCameraEffect
{
    [System.Serializable]
    public class RotateAroundArgs : CameraEffectManager.CameraEffectArgs
    {
        public float duration;
        public float totalAngle;
        public bool revert;
    }

    float totalAngle;

    bool revert;

    Quaternion originalRotation;

    protected override void EffectOnEnable()
    {
        originalRotation = cameraPivot.transform.parent.localRotation;
    }

    protected override void EffectOnDisable()
    {
    }

    protected override void EffectOnLateUpdate()
    {
        float portion = timer / duration;

        Vector3 angle = Vector3.Slerp(Vector3.zero, Vector3.up * totalAngle, portion);
        Quaternion q = Quaternion.Euler(angle);
        // Composed after the start rotation, so the swing is relative to it.
        cameraPivot.transform.parent.localRotation = originalRotation * q;
    }

    public override void ApplyCameraEffectArgs(CameraEffectManager.CameraEffectArgs args)
    {
        var curArgs = args as RotateAroundArgs;
        if (curArgs == null)
            return;
        duration = curArgs.duration;
        // revert keeps the given angle's sign, otherwise it is negated, e.g. 90 becomes -90.
        totalAngle = curArgs.revert ? curArgs.totalAngle : -curArgs.totalAngle;
        revert = curArgs.revert;
    }
}
