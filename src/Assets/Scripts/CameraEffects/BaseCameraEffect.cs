/*
 * Runs a timed camera effect. Enabling the GameObject resets the timer and starts the effect. Each
 * LateUpdate advances the timer by scaled or unscaled time, as the owning CameraEffectManager
 * chooses, and freezes it while the level is paused. It then calls the subclass hook. Once timer
 * reaches duration the object deactivates itself, which fires EffectOnDisable; subclasses fill in
 * the virtual hooks and ApplyCameraEffectArgs.
 */
using UnityEngine;

public class BaseCameraEffect : MonoBehaviour
{
    public float duration;
    public Transform cameraPivot;
    protected float timer;

    internal CameraEffectManager owner;
    bool isStartEffect = false;

    void OnEnable()
    {
        timer = 0;
        isStartEffect = true;
        EffectOnEnable();
    }

    void OnDisable()
    {
        EffectOnDisable();
    }

    void LateUpdate()
    {
        if (!isStartEffect)
            return;

        bool isPaused = false;
        if (owner.checkPause)
            isPaused = LevelStateMachine.GetInstance() ? LevelStateMachine.GetInstance().IsPaused : false;

        if (owner.useScaledTime)
            timer += isPaused ? 0 : Time.deltaTime;
        else
            timer += isPaused ? 0 : Time.unscaledDeltaTime;

        if (!isPaused)
            EffectOnLateUpdate();

        // The hook above has already run this frame, so a subclass sees one update with timer at
        // or past duration before the object is deactivated.
        if (timer < duration)
            return;

        isStartEffect = false;
        gameObject.SetActive(false);
    }

    public virtual void ResetCamera()
    {
    }

    public virtual void ApplyCameraEffectArgs(CameraEffectManager.CameraEffectArgs args)
    {

    }


    protected virtual void EffectOnEnable()
    {

    }

    protected virtual void EffectOnLateUpdate()
    {

    }

    protected virtual void EffectOnDisable()
    {

    }

}
