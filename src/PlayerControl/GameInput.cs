/*
 * Turns axis and button input and touch gestures into VirtualButton flags set by inputConfigs, and
 * IsButtonDown reports a press only on the frame it starts. Update copies the axis state to last
 * and rebuilds it each frame. Touch events set bits in a separate swipe state, which LateUpdate
 * moves to last and then clears, so each gesture reads as a press for one frame. When input is
 * disabled, nothing is recorded and IsButtonDown returns false. Instance falls back to a scene
 * search when the static reference is empty, for example after OnDisable.
 */
using System;
using UnityEngine;

public class GameInput : MonoBehaviour
{
    [Serializable]
    public class InputConfig
    {
        /// <summary>
        /// Each config maps one input source onto these button flags. Several configs may share a
        /// flag, or one config may set several flags.
        /// </summary>
        public VirtualButton input;
        public AxisInput axisInput = AxisInput.None;
        public string axisName;
        public SwipeInput swipeInput = SwipeInput.None;
    }

    public enum AxisInput
    {
        None,
        Negative,
        Positive,
        Button
    }

    public enum SwipeInput
    {
        None,
        SwipeUp,
        SwipeDown,
        SwipeLeft,
        SwipeRight,
        SingleTap,
        DoubleTap
    }

    /// <summary>
    /// Each value is a separate bit, so several buttons can be held at once in one state value.
    /// </summary>
    [Flags]
    public enum VirtualButton
    {
        None = 0x0,
        Left = 0x1,
        Right = 0x2,
        Up = 0x4,
        Down = 0x8,
        Bomb = 0x10,
        Skill = 0x20,
        SingleTap = 0x40
    }

    public InputConfig[] inputConfigs;
    public TouchInput touchInput;

    public bool enableDebug = false;

    VirtualButton currentButtonState = VirtualButton.None;
    VirtualButton lastButtonState = VirtualButton.None;

    VirtualButton currentSwipeState = VirtualButton.None;
    VirtualButton lastSwipeState = VirtualButton.None;

    [SerializeField]
    private bool enableInput = false;
    public bool EnableInput
    {
        get
        {
            return enableInput;
        }
        set
        {
            enableInput = value;
        }
    }

    static GameInput instance;
    /// <summary>
    /// Gets the current instance.
    /// </summary>
    public static GameInput Instance
    {
        get
        {
            if (!instance)
                instance = FindObjectOfType(typeof(GameInput)) as GameInput;

            if (!instance)
            {
                Debug.Log("Can not find GameInput instance");
            }

            return instance;
        }
    }

    void OnDisable()
    {
        // Clearing the reference makes Instance search the scene again instead of returning a
        // disabled component.
        instance = null;
    }

    void Awake()
    {
        instance = this;

        // Handlers are hooked here and removed in OnDestroy, so touchInput must be assigned before
        // Awake.
        touchInput.OnSwipe += HandleSwipe;
        touchInput.OnDoubleTap += HandleDoubleTap;
        touchInput.OnSingleTap += HandleSingleTap;
    }

    void OnDestroy()
    {
        touchInput.OnSwipe -= HandleSwipe;
        touchInput.OnDoubleTap -= HandleDoubleTap;
        touchInput.OnSingleTap -= HandleSingleTap;
    }

    void Update()
    {
        // The previous frame's state must be saved before clearing, or IsButtonDown could never
        // see a rising edge.
        lastButtonState = currentButtonState;
        currentButtonState = VirtualButton.None;

        for (int i = 0; i < inputConfigs.Length; i++)
        {
            if (inputConfigs[i].axisInput == AxisInput.Negative || inputConfigs[i].axisInput == AxisInput.Positive)
            {
                // Only the sign of the raw axis counts; an exact zero is not a press.
                float val = Input.GetAxisRaw(inputConfigs[i].axisName);
                if ((inputConfigs[i].axisInput == AxisInput.Negative && val < 0) ||
                    (inputConfigs[i].axisInput == AxisInput.Positive && val > 0))
                {
                    SetButton(inputConfigs[i].input, true, ref currentButtonState);
                }
            }

            if (inputConfigs[i].axisInput == AxisInput.Button)
            {
                if (Input.GetButton(inputConfigs[i].axisName))
                {
                    SetButton(inputConfigs[i].input, true, ref currentButtonState);
                }
            }
        }
    }

    void LateUpdate()
    {
        // Swipe presses last from their event until this LateUpdate.
        lastSwipeState = currentSwipeState;
        currentSwipeState = VirtualButton.None;
    }

    void SetButton(VirtualButton button, bool pressed, ref VirtualButton state)
    {
        // While disabled nothing is written, so presses during that time are not stored and read
        // back later.
        if (!enableInput)
            return;
        
        if (pressed)
        {
            state = state | button;
        }
        else
        {
            state = state & ~button;
        }
    }

    public bool IsButtonDown(VirtualButton button)
    {
        if (!enableInput)
            return false;

        // A button is down when a bit is set now that was clear last frame, in either the axis or
        // the gesture state. For example, Left held for two frames is true on the first and false
        // on the second. For a combined mask, any bit of it set last frame makes that half false.
        return (((lastButtonState & button) == 0) && ((currentButtonState & button) != 0)) ||
            (((lastSwipeState & button) == 0) && ((currentSwipeState & button) != 0));
    }

    void HandleSwipe(TouchInput.SwipeDirection direction)
    {
        SwipeInput swipeInput = ConvertToSwipeInput(direction);

        for (int i = 0; i < inputConfigs.Length; i++)
        {
            // Configs with no gesture are skipped. Tap configs never match here because the
            // conversion only yields the four directions or None.
            if (inputConfigs[i].swipeInput == SwipeInput.None)
                continue;

            if (inputConfigs[i].swipeInput == swipeInput)
            {
                SetButton(inputConfigs[i].input, true, ref currentSwipeState);
            }
        }
    }

    void HandleSingleTap()
    {
        for (int i = 0; i < inputConfigs.Length; i++)
        {
            if (inputConfigs[i].swipeInput == SwipeInput.SingleTap)
            {
                SetButton(inputConfigs[i].input, true, ref currentSwipeState);
            }
        }
    }

    void HandleDoubleTap()
    {
        for (int i = 0; i < inputConfigs.Length; i++)
        {
            if (inputConfigs[i].swipeInput == SwipeInput.DoubleTap)
            {
                SetButton(inputConfigs[i].input, true, ref currentSwipeState);
            }
        }
    }

    SwipeInput ConvertToSwipeInput(TouchInput.SwipeDirection direction)
    {
        SwipeInput input = SwipeInput.None;
        // An unknown direction logs an error and yields None, which matches no config because None
        // entries are skipped.
        switch (direction)
        {
            case TouchInput.SwipeDirection.Up:
                input = SwipeInput.SwipeUp;
                break;
            case TouchInput.SwipeDirection.Down:
                input = SwipeInput.SwipeDown;
                break;
            case TouchInput.SwipeDirection.Left:
                input = SwipeInput.SwipeLeft;
                break;
            case TouchInput.SwipeDirection.Right:
                input = SwipeInput.SwipeRight;
                break;
            case TouchInput.SwipeDirection.None:
                input = SwipeInput.None;
                break;
            default:
                Debug.LogError("Unhandled swipe direction " + direction);
                break;
        }

        return input;
    }
}
