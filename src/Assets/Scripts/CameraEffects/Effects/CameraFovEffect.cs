/*
 * Animates the main camera's field of view. It fades from the value found on enable toward
 * targetFov over fadeInDuration, holds, then fades back over the last fadeOutDuration of duration.
 * The captured value is restored on disable.
 */
using UnityEngine;

public class CameraFovEffect : BaseCameraEffect
{
    [System.Serializable]
    public class FovEffectArgs : CameraEffectManager.CameraEffectArgs
    {
        public float targetFov;
        public float fadeInDuration;
        public float fadeOutDuration;
        public float duration;
    }

    public float targetFov;
    public float fadeInDuration;
    public float fadeOutDuration;

    float originalFov;

    Camera mainCamera;

    protected override void EffectOnEnable()
    {
        // Takes the first Camera under the pivot, inactive ones included; its current field of
        // view is what gets restored.
        mainCamera = cameraPivot.GetComponentsInChildren<Camera>(true)[0];
        originalFov = mainCamera.fieldOfView;
    }

    protected override void EffectOnLateUpdate()
    {
        // fade in
        if (timer < fadeInDuration)
        {
            float propotion = Mathf.Clamp01(timer / fadeInDuration);
            mainCamera.fieldOfView = Mathf.Lerp(originalFov, targetFov, propotion);
        }
        else // fade out
            if (timer + fadeOutDuration > duration)
        {
            // E.g. duration 3, fadeIn 1, fadeOut 1: timer 0.5 gives halfway to targetFov, 1 to 2
            // leaves the value untouched, and 2.5 gives (2.5 + 1 - 3) / 1 = 0.5, halfway back.
            float portion = Mathf.Clamp01((timer + fadeOutDuration - duration) / fadeOutDuration);
            mainCamera.fieldOfView = Mathf.Lerp(targetFov, originalFov, portion);
        }
    }

    protected override void EffectOnDisable()
    {
        mainCamera.fieldOfView = originalFov;
    }

    public override void ApplyCameraEffectArgs(CameraEffectManager.CameraEffectArgs args)
    {
        if (args is FovEffectArgs)
        {
            var blurArgs = args as FovEffectArgs;
            targetFov = blurArgs.targetFov;
            duration = blurArgs.duration;
            fadeInDuration = blurArgs.fadeInDuration;
            fadeOutDuration = blurArgs.fadeOutDuration;
            return;
        }
    }
}
