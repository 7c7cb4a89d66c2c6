/*
 * Reads only the first touch and classifies it as a swipe or a tap. On Began it opens a swipe
 * record. On every later Moved, Ended or Canceled it measures the movement, and once the movement
 * passes minDistance in inches it fires OnSwipe once and drops the record. A touch that ends
 * without qualifying becomes a tap: OnSingleTap always fires, then either OnDoubleTap or
 * OnDelayedSingleTap depending on the time since the last tap. OnTap reports the touch position on
 * every frame a touch exists. Turning AcceptInput off discards the open swipe and the double-tap
 * flag.
 */
using UnityEngine;
using System;

public class TouchInput : MonoBehaviour
{
    [Serializable]
    public class InputInfo
    {
        /// <summary>
        /// minDistance is measured in inches of screen travel and doubleTapDuration in seconds.
        /// </summary>
        public float minDistance = 0.1f;
        public float doubleTapDuration = 0.3f;
    }

    class Swipe
    {
        public Vector3 start;
        public Vector3 end;
        public float startTime;
        public float endTime;
    }

    public enum SwipeDirection
    {
        Up,
        Down,
        Left,
        Right,
        None
    }

    public event Action<SwipeDirection> OnSwipe;
    public event Action<Vector3> OnTap;
    public event Action OnDoubleTap;
    public event Action OnSingleTap;
    public event Action OnDelayedSingleTap;

    public InputInfo swipeInfo;

    public float swipeDownwardsWeight;
    public float swipeHorizontalWeight;
    public float swipeUpwardsWeight;

    Swipe currentSwipe = null;

    float lastTapTime = 0;
    bool wasDoubleTapped = false;

    public bool AcceptInput
    {
        get; set;
    }

    void Awake()
    {
        AcceptInput = true;
    }

    void Update()
    {
        // When input is refused, any swipe in progress is dropped, so a touch that started earlier
        // cannot finish as a swipe or tap.
        if (!AcceptInput)
        {
            if (currentSwipe != null || wasDoubleTapped)
            {
                currentSwipe = null;
                wasDoubleTapped = false;
            }

            return;
        }

        HandleControls();
    }

    void HandleControls()
    {
        if(Input.touchCount > 0)
        {
            // Other fingers are ignored.
            Touch touch = Input.touches[0];
            if(OnTap != null)
            {
                // This fires on every frame and in every phase while a finger is down, not only
                // for taps.
                OnTap((Vector3)touch.position);
            }

            if(touch.phase == TouchPhase.Began)
            {
                currentSwipe = new Swipe();
                currentSwipe.start = (Vector3)touch.position;
                currentSwipe.startTime = Time.realtimeSinceStartup;
            }

            if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if(currentSwipe != null)
                {
                    currentSwipe.endTime = Time.realtimeSinceStartup;
                    currentSwipe.end = (Vector3)touch.position;

                    SwipeDirection direction = AnalyzeSwipe(currentSwipe);
                    if(direction != SwipeDirection.None)
                    {
                        if(OnSwipe != null)
                        {
                            OnSwipe(direction);
                        }
                        // Dropping the record stops later phases of the same touch from firing a
                        // second swipe or a tap.
                        currentSwipe = null;
                    }
                }
            }

            if (touch.phase == TouchPhase.Ended)
            {
                // The record survives to here only if no swipe fired. The same start and end were
                // already found to be too short above, so this always leads to HandleTap.
                if(currentSwipe != null)
                {
                    currentSwipe.endTime = Time.realtimeSinceStartup;
                    currentSwipe.end = (Vector3)touch.position;
                    if (AnalyzeSwipe(currentSwipe) == SwipeDirection.None)
                    {
                        HandleTap();
                    }
                }
            }
        }
    }

    void HandleTap()
    {
        // Single tap fires for every tap, including the second tap of a double tap.
        if (OnSingleTap != null)
            OnSingleTap();

        // Taps within the window alternate. For example, taps at 0, 0.2 and 0.35 seconds with a
        // 0.3 window give a double tap at 0.2 and nothing extra at 0.35, because the flag is then
        // reset. A fourth tap soon after would fire a double tap again.
        if (Time.realtimeSinceStartup < lastTapTime + swipeInfo.doubleTapDuration)
        {
            // 誤操作抑制
            if (!wasDoubleTapped)
            {
                if (OnDoubleTap != null)
                    OnDoubleTap();
                wasDoubleTapped = true;
            }
            else
            {
                wasDoubleTapped = false;
            }
        }
        else
        {
            wasDoubleTapped = false;

            // This fires at once for a tap outside the double-tap window; it does not wait.
            if (OnDelayedSingleTap != null)
                OnDelayedSingleTap();
        }

        lastTapTime = Time.realtimeSinceStartup;
    }
    
    SwipeDirection AnalyzeSwipe( Swipe swipe)
    {
        float screenDpi = Screen.dpi;
        // An unknown screen DPI is reported as zero, so 96 is assumed. For example, a 20 pixel
        // move at 96 DPI is about 0.21 inches, which passes the 0.1 default.
        if (screenDpi <= 1f)
            screenDpi = 96;

        float distance = Vector2.Distance(swipe.start, swipe.end) / screenDpi;

        if (distance < swipeInfo.minDistance)
            return SwipeDirection.None;

        Vector3 swipeValue = swipe.end - swipe.start;
        SwipeDirection currentDirection = SwipeDirection.None;
        float value = 0;

        // Weights are percentages added to one, so 50 makes a factor of 1.5 for that direction.
        float upWeight = 1 + swipeUpwardsWeight * 0.01f;
        float downWeight = 1 + swipeDownwardsWeight * 0.01f;
        float nearestWeight = 1 + swipeHorizontalWeight * 0.01f;

        // The direction with the largest weighted projection wins. Ties keep the earlier direction
        // because the test is strictly greater. For example, a move of (30, 40) with horizontal
        // weight 50 gives up 40 and right 45, so Right wins.
        float dot = Vector3.Dot(swipeValue, Vector3.up * upWeight);
        if (dot > value)
        {
            value = dot;
            currentDirection = SwipeDirection.Up;
        }

        dot = Vector3.Dot(swipeValue, Vector3.down * downWeight);
        if (dot > value)
        {
            value = dot;
            currentDirection = SwipeDirection.Down;
        }

        dot = Vector3.Dot(swipeValue, Vector3.left * nearestWeight);
        if (dot > value)
        {
            value = dot;
            currentDirection = SwipeDirection.Left;
        }

        dot = Vector3.Dot(swipeValue, Vector3.right * nearestWeight);
        if (dot > value)
        {
            value = dot;
            currentDirection = SwipeDirection.Right;
        }

        return currentDirection;
    }
}
