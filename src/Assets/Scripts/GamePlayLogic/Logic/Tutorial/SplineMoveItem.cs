/*
 * Moves an object from a start point to a target over lerpTime seconds, converting screen
 * positions to world space through the owner's trail camera. The owner supplies timing, cameras,
 * offset and default scales. SetupPosition must run before StartMove so both screen end points are
 * set, and LateUpdate then advances the move each frame. When the move ends, MoveOver is invoked,
 * the owner's active count drops by one and the component disables itself.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class SplineMoveItem : MonoBehaviour
{
    internal GameElementSplineMove owner;
    internal Action MoveOver;
    internal bool moveInFxCamera;
    internal AnimationCurve xAxisCurve;
    [Header("Para For Override Scale")] internal bool overrideScale;
    internal Vector3 startScale;
    internal Vector3 targetScale;
    internal Camera mainCamera;
    private Vector3 targetScreenPosition;
    private bool startMove;
    private float lerpTimer;
    private Vector3 startPosition;

    void LateUpdate()
    {
        if (!startMove)
        {
            return;
        }


        if (LevelStateMachine.GetInstance().IsPaused)
        {
            return;
        }
        
        // ignoreTimeScale picks unscaled time, so the move keeps running while the time scale is
        // 0.
        lerpTimer += owner.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float inst = Mathf.Clamp01(lerpTimer / owner.lerpTime);
        // Slerp between screen positions bends the path into an arc, and x is then replaced by the
        // curve. At inst 0.5 with a curve value of 0.8, x is 80% of the way while y follows the
        // arc.
        Vector3 lerpValue = Vector3.Slerp(startPosition, targetScreenPosition, inst);
        float xValue = xAxisCurve.Evaluate(inst);
        lerpValue.x = Mathf.Lerp(startPosition.x, targetScreenPosition.x, xValue);
        // Only the main-camera mode scales the object during the move; FX mode keeps the zero
        // scale set in SetupPosition until the end.
        if (!moveInFxCamera)
        {
            if (!overrideScale)
            {
                transform.localScale = Vector3.Lerp(owner.startScale, owner.targetScale, inst);
            }
            else
            {
                transform.localScale = Vector3.Lerp(startScale, targetScale, inst);                
            }

            Vector3 nextPosition = owner.trailCamera.ScreenToWorldPoint(lerpValue);
            nextPosition += owner.screenPositionOffset;
            transform.position = nextPosition;
        }
        else
        {
            Vector3 nextPosition = owner.trailCamera.ScreenToWorldPoint(lerpValue);
            nextPosition += owner.screenPositionOffset;
            transform.position = nextPosition;
        }

        // inst was clamped to 1 this frame, so the object already sits on the target before
        // finishing.
        if (lerpTimer > owner.lerpTime)
        {
            if (MoveOver != null)
            {
                MoveOver();
            }

            if (owner)
            {
                owner.currentSplineMoveItemCount -= 1;
            }
            lerpTimer = 0;
            startMove = false;

            if (!overrideScale)
            {
                transform.localScale = Vector3.one;
            }
            else
            {
                transform.localScale = targetScale;
            }
            enabled = false;
        }
    }

    /// <summary>
    /// In FX mode firstPosition is already a screen position and only its z is dropped; otherwise
    /// it is a world point converted through mainCamera. In both modes the target is a world point
    /// read through the UI camera.
    /// </summary>
    public void SetupPosition(Vector3 firstPosition, Vector3 lastPosition)
    {
        Camera uiCamera = GameGUIInstance.Instance.uiCamera;

        lastPosition = uiCamera.WorldToScreenPoint(lastPosition);
        lastPosition.z = 0;
        targetScreenPosition = lastPosition;
        
        
        if (moveInFxCamera)
        {
            firstPosition.z = 0;
            transform.parent = owner.fxParent;
            startPosition = firstPosition;

            Vector3 nextPosition = owner.trailCamera.ScreenToWorldPoint(startPosition);
            nextPosition += owner.screenPositionOffset;
            transform.position = nextPosition;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.zero;
            transform.gameObject.SetActive(true);
            enabled = true;

            ParticleSystem fx = GetComponent<ParticleSystem>();
            if (fx)
            {
                fx.Play();
            }
        }
        else
        {
            Vector3 newFirstPosition = mainCamera.WorldToScreenPoint(firstPosition);
            newFirstPosition.z = 0;
            startPosition = newFirstPosition;
            
            enabled = true;
        }
    }

    [ContextMenu("StartMove")]
    public void StartMove()
    {
        startMove = true;
        lerpTimer = 0;
    }

    /// <summary>
    /// Stops the move and calls MoveOver, but leaves the owner's count, the scale and the enabled
    /// state as they are.
    /// </summary>
    [ContextMenu("DisableMove")]
    public void DisableMove()
    {
        if (MoveOver != null)
        {
            MoveOver();
        }
        startMove = false;
    }
}
