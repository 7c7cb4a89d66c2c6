/*
 * Bindable state for in-play hints. Each Enable…Hint flag notifies through SetProperty and decides
 * whether the shared timer should hide the hints automatically. The owner must call Update every
 * frame. When the timer ends while automatic hiding is on, ResetState clears every flag and raises
 * OnHintOver.
 */
using Gravity.DataBinding;

using System;

public class HintViewModel : BindableObject
{
    public event Action OnHintOver;

    private bool enableCarHint;
    private bool enableGaintHint;
    private bool enableFlyHint;
    private bool enableHuntHint;
    private bool enableTapHint;
    private bool enableSkillHint;
    private bool enableBossBattleHint;

    /// <summary>
    /// Holds the choice of the most recently changed hint, so the last setter wins, and turning one
    /// hint off cancels the countdown for any other hint still shown.
    /// </summary>
    private bool enableDelayDisable;

    private Timer timer;

    public bool EnableCarHint
    {
        get { return enableCarHint; }
        set
        {
            // When SetProperty returns false, the method stops here, and the timer and the
            // auto-hide flag keep their current state.
            if (!SetProperty(ref enableCarHint, value, "EnableCarHint"))
                return;

            enableDelayDisable = enableCarHint;
            // Restarting the timer gives the newly changed hint the full duration.
            timer.Reset();
        }
    }

    public bool EnableGaintHint
    {
        get { return enableGaintHint; }
        set
        {
            if (!SetProperty(ref enableGaintHint, value, "EnableGaintHint"))
                return;

            enableDelayDisable = enableGaintHint;
            timer.Reset();
        }
    }

    public bool EnableFlyHint
    {
        get { return enableFlyHint; }
        set
        {
            if (!SetProperty(ref enableFlyHint, value, "EnableFlyHint"))
                return;

            enableDelayDisable = enableFlyHint;
            timer.Reset();
        }
    }

    public bool EnableHuntHint
    {
        get { return enableHuntHint; }
        set
        {
            if (!SetProperty(ref enableHuntHint, value, "EnableHuntHint"))
                return;

            // The hunt hint never hides automatically; changing it stops any running countdown
            // until another hint turns automatic hiding back on.
            enableDelayDisable = false;
        }
    }

    public bool EnableTapHint
    {
        get { return enableTapHint; }
        set
        {
            if (!SetProperty(ref enableTapHint, value, "EnableTapHint"))
                return;

            timer.Reset();
            enableDelayDisable = enableTapHint;
        }
    }

    public bool EnableSkillHint
    {
        get { return enableSkillHint; }
        set
        {
            if (!SetProperty(ref enableSkillHint, value, "EnableSkillHint"))
                return;

            // Skill and boss hints turn on automatic hiding without resetting the timer, so they
            // continue from the countdown's current progress instead of a fresh duration.
            enableDelayDisable = enableSkillHint;
        }
    }

    public bool EnableBossBattleHint
    {
        get { return enableBossBattleHint; }
        set
        {
            if (!SetProperty(ref enableBossBattleHint, value, "EnableBossBattleHint"))
                return;

            enableDelayDisable = enableBossBattleHint;
        }
    }

    private BooleanEvent animationEvent = new BooleanEvent();
    public BooleanEvent AnimationEvent
    {
        get { return animationEvent; }
        set { SetProperty(ref animationEvent, value, "AnimationEvent"); }
    }

    private BooleanEvent skillAnimationEvent = new BooleanEvent();
    public BooleanEvent SkillAnimationEvent
    {
        get { return skillAnimationEvent; }
        set { SetProperty(ref skillAnimationEvent,value,"SkillAnimationEvent"); }
    }

    public void Update()
    {
        // The timer only advances while automatic hiding is on, so time spent with the hunt hint
        // or no hint is not counted.
        if ( enableDelayDisable == false )
            return;

        timer.Update();

        if (timer.IsEnd)
        {
            ResetState();
        }
    }

    public HintViewModel( float duration )
    {
        timer = new Timer( duration, true );
    }

    private HintViewModel()
    {

    }

    private void ResetState()
    {
        // These property assignments send change notifications, and each setter rewrites
        // enableDelayDisable, so the explicit false after them decides the final value.
        EnableCarHint = false;
        EnableGaintHint = false;
        EnableFlyHint = false;
        EnableHuntHint = false;
        EnableTapHint = false;
        EnableSkillHint = false;
        EnableBossBattleHint = false;
        enableDelayDisable = false;

        // The reset gives the next hint a full duration, and OnHintOver fires once per expiry.
        timer.Reset();
        if (OnHintOver != null)
            OnHintOver();
    }
}
