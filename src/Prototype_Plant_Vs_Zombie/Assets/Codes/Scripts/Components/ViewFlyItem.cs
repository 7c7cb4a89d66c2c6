/*
 * Moves a spawned icon along a Bezier curve from a start point to a target, optionally scaling and
 * rotating it, then runs a callback and either destroys or hides itself. StartFlyingFromUI2UI sets
 * the path and enters Flying directly, or enters Prepare. Prepare waits holdTime, Delay then waits
 * delayTime, and Flying runs for duration. Each state has its own update method. All three run
 * every frame in a fixed order, so a state entered by an earlier method is already advanced in the
 * same frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ViewFlyItem : MonoBehaviour
{
    public enum FlyStateType
    {
        None,
        Prepare,
        Flying,
        Delay
    }

    public float duration;   
    public float constValue;
    public Vector2 handleInRange = new Vector2(-1,1); 
    public bool isDestroy;

    public Image icon;
    public string valueConverterName;  

    public float holdTime;
    public float delayTime; 
    public bool enableScale;
    public Vector3 targetScale;
    public Vector3 scaleOffset;
    public bool enableRotation;
    [Rotation]
    public Quaternion targetRotation;
    public bool ignoreTimeScale;

    /// <summary>
    /// Set by the spawner to the item's spawn index and used to shrink later items when they enter
    /// Flying.
    /// </summary>
    internal float indexOffset; 

    private Timer timer;
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private Vector3 currentHandleIn;
    private Action completeAction;
    private Vector3 forceDirection;
    private FlyStateType flyState;

    /// <summary>
    /// Assigning the current state does nothing. Any change builds a fresh Timer sized for the new
    /// state. Entering Flying also shrinks the item by its index. Example: scaleOffset (0.1, 0.1,
    /// 0) with indexOffset 2 gives local scale (0.8, 0.8, 1).
    /// </summary>
    public FlyStateType FlyState
    {
        get { return flyState; }
        set {
            if (flyState == value)
            {
                return;
            }

            flyState = value;
            switch (flyState)
            {
                case FlyStateType.Prepare:
                    timer = new Timer(holdTime, false);
                    forceDirection = UnityEngine.Random.onUnitSphere;
                    break;
                case FlyStateType.Flying:
                    timer = new Timer(duration, false);
                    transform.localScale = Vector3.one - scaleOffset * indexOffset;
                    break;
                case FlyStateType.Delay:
                    timer = new Timer(delayTime, false);
                    break;
                case FlyStateType.None:
                    break;
                default:
                    break;
            }
        }
    }

    private void Update()
    {
        UpdateHoldState();
        UpdateDelay();
        UpdateFlyingState();      
    }

    public void SetIcon(string iconName)
    {
        if (icon == null)
        {
            return;
        }

        var valueConverter = Gravity.DataBinding.ValueConverterProvider.Instance.GetValueConverter(valueConverterName);
        icon.sprite = valueConverter.Convert(iconName, typeof(Sprite)) as Sprite; 
    }

    /// <summary>
    /// The Timer is rebuilt after the state is assigned, so restarting an item that is already in
    /// that state still resets its clock. The handle has a random x within handleInRange and a y of
    /// constValue, and is added to the start point passed to the curve.
    /// </summary>
    public void StartFlyingFromUI2UI(Vector3 scrPosition, Vector3 destPosition, Action action, bool enablePrepare = false)
    {
        if (!enablePrepare)
        {
            FlyState = FlyStateType.Flying;
            timer = new Timer(duration, false);
        }
        else
        {
            FlyState = FlyStateType.Prepare;
            timer = new Timer(holdTime, false);
        }       

        transform.position = scrPosition;       
        startPosition = scrPosition;
        targetPosition = destPosition;
        completeAction = action;
        var handleIn = UnityEngine.Random.Range(handleInRange.x, handleInRange.y);
        currentHandleIn = new Vector3(handleIn, constValue, 0);
    }

    /// <summary>
    /// The delay always advances on unscaled time, whatever ignoreTimeScale says.
    /// </summary>
    private void UpdateDelay()
    {
        if (FlyState != FlyStateType.Delay)
        {
            return;
        }

        timer.Update(Time.unscaledDeltaTime);
        if (timer.IsEnd)
        {
            FlyState = FlyStateType.Flying;
        }
    }

    private void UpdateFlyingState()
    {
        if (flyState != FlyStateType.Flying)
        {
            return;
        }

        if (ignoreTimeScale)
        {
            timer.Update(Time.unscaledDeltaTime);
        }
        else
        {
            timer.Update();
        }
        // One normalized time drives position, scale and rotation together. Scale lerps from one
        // to targetScale.
        var time = timer.NormalizedTime;
        transform.position = BezierCurvy.Bezier(startPosition + currentHandleIn, startPosition, targetPosition, targetPosition, time);
        if (enableScale)
        {
            transform.localScale = Vector3.Lerp(Vector3.one, targetScale, time);
        }
        if (enableRotation)
        {
            // Each frame lerps from the current world rotation and writes the result to the local
            // rotation.
            transform.localRotation = Quaternion.Lerp(transform.rotation, targetRotation, time);
        }

        // The callback runs before the object is destroyed or deactivated. Returning to None stops
        // all three update methods from touching the item again.
        if (timer.IsEnd)
        {
            if (completeAction != null)
            {
                completeAction();
            }
            if (isDestroy)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
            FlyState = FlyStateType.None;
        }
    }

    /// <summary>
    /// Once holdTime ends, the item moves to Delay rather than straight to Flying.
    /// </summary>
    private void UpdateHoldState()
    {
        if (FlyState != FlyStateType.Prepare)
        {
            return;
        }
        if (ignoreTimeScale)
        {
            timer.Update(Time.unscaledDeltaTime);
        }
        else
        {
            timer.Update();
        }
        if (timer.IsEnd)
        {
            FlyState = FlyStateType.Delay;
        }
    }    
}
