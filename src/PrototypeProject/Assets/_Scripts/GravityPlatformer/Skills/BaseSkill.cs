/*
 * Base class for bindable skills that cool down and can be limited in uses. In Time mode, OnUpdate
 * counts CurrentTimer up while the skill is unlocked and has uses left. The skill becomes
 * available when the timer reaches CoolDownTime, and NormalizedCount and NormalizedDownCount are
 * derived from it for the UI. TakeSkillCommand, created in OnAwake, wraps TakeSkill with
 * SkillCanTake as its guard, so subclasses call OnAwake before the command is used.
 */
using Gravity.DataBinding;
using UnityEngine;

public abstract class BaseSkill : BindableMonoBehaviour, IParaModifiable {
	public enum SkillCoolDownMode { Time, Energy }

	public const string ConstIconName = "Icon_equipment";

	public float coolDownTime;
	/// <summary>
	/// 0 means unlimited; any other value limits the uses between refreshes.
	/// </summary>
	public int canUseTimes;

	internal string enabledSkillIcon;
	internal string disabledSkillIcon;

	protected bool tutorialMode;
	/// <summary>
	/// Defaults to Time; any other mode makes OnUpdate skip timing.
	/// </summary>
	protected SkillCoolDownMode coolDownMode;

	internal Vector3 moveStartPosition;

    protected int currentUseTimes;

	#region For update view;

	/// <summary>
	/// Raised once each time SkillCoolDown turns true.
	/// </summary>
	internal event System.Action OnCoolDown;
    internal event System.Action<float> OnTimerChanged;
    float currentTimer;
	float normalizedCount;
	bool isLocked;
    string iconName;
    ICommand takeSkillCommand;
    int currentRemainCount;

    #endregion

    internal bool TutorialMode {
		get{
			return tutorialMode;
		}
		set{
			tutorialMode = value;
		}
	}

    public bool EnableSkillFx
    {
        get { return enableSkillFx; }
        set { SetProperty(ref enableSkillFx, value); }
    }

    public abstract string SkillName
    {
        get;
    }

    public bool SkillCoolDown
    {
        get { return skillCoolDown; }
        set { SetProperty(ref skillCoolDown, value); }
    }

    public int CurrentRemainCount
    {
        get { return currentRemainCount; }
        set { SetProperty(ref currentRemainCount, value); }
    }

    public int CurrentUseTimes {
        get {
            return currentUseTimes;
        }
        set {
            if (currentUseTimes == value)
                return;
            currentUseTimes = value;
            // With unlimited uses, CurrentRemainCount is never updated.
            if (canUseTimes == 0) {
                return;
            }
            // For example, canUseTimes 3 with 2 uses leaves 1; overuse clamps to 0.
            CurrentRemainCount = Mathf.Clamp(canUseTimes - currentUseTimes, 0, canUseTimes);
        }
    }

	public float CurrentTimer {
		get {
			return currentTimer; 
		}
		set {
            if (currentTimer == value)
                return;
			currentTimer = value;
            // A zero cool-down skips normalization and avoids dividing by zero.
            if (CoolDownTime == 0)
                return;
            var newCount = Mathf.Clamp01(currentTimer / CoolDownTime);
            // Changes under 0.001 are dropped to spare UI updates. For example, a timer of 2.5
            // with cool-down 10 gives 0.25, and NormalizedDownCount becomes 0.75.
            if (MathUtility.Approximately(newCount, normalizedCount, 0.001f))
                return;
            NormalizedCount = newCount;
            NotifyPropertyChanged("NormalizedDownCount");
	    } 
	}

    public float NormalizedDownCount
    {
        get
        {
            return Mathf.Clamp01(1 - NormalizedCount);
        }
    }

    public float CoolDownTime {
		get {
			return coolDownTime;
		}
	}

	public virtual float NormalizedCount {
		get {
			return normalizedCount;
		}
		private set{
            // OnTimerChanged fires only when the stored value actually changes.
            if (!SetProperty(ref normalizedCount, value))
                return;
            OnTimerChanged?.Invoke(normalizedCount);
        }
	}

	public bool IsLocked {
		get {
			return isLocked;
		}
		set {
			// EnableSkillView depends on this flag, so its binding is notified as well.
			if (SetProperty(ref isLocked, value))
				NotifyPropertyChanged("EnableSkillView");
		}
	}

	public string IconName {
		get {
			return iconName;
		}
		set {
			SetProperty(ref iconName, value);
		}
	}

	public ICommand TakeSkillCommand {
		get {
			return takeSkillCommand;
		}
		set {
			SetProperty(ref takeSkillCommand, value);
		}
	}

    bool skillCoolDown;
    bool disableSkill;

	public bool DisableSkill {
		get {
			return disableSkill;
		}
		set {
			if (SetProperty(ref disableSkill, value))
				NotifyPropertyChanged("EnableSkillView");
		}
	}

	public virtual bool EnableSkillView {
		get {
			return !disableSkill && !isLocked;
		}
	}

    bool enableSkillFx;

	public virtual void TakeSkill() {
		CurrentTimer = 0;
        // Uses are counted only when limited; otherwise the count stays 0.
        CurrentUseTimes = canUseTimes != 0 ? CurrentUseTimes + 1 : 0;
        SkillCoolDown = false;
        if (this is BaseCharacterSkill) {
			GameGUIInstance.Instance.PlayCharacterSkillFx(false);
        }
        TaskViewModel.Instance.AddData(1, Gravity.IxvoVia.KPIType.UseSkillTimes);
    }

	/// <summary>
	/// Writes the field directly, so no property notifications are sent.
	/// </summary>
	public virtual void Init() {
		currentTimer = 0;
	}

	public virtual void OnUpdate() {
        if (IsLocked || coolDownMode != SkillCoolDownMode.Time) {
            return;
        }
        if (canUseTimes != 0 && CurrentRemainCount <= 0) {
            return;
        }
		CurrentTimer += Time.deltaTime;

		CheckIfSkillCoolDown();
	}

	public virtual bool SkillCanTake() {
		if (disableSkill) {
			return false;
		}
		// Blocked when the player is dead, input is disabled, or the player is gliding.
		bool result = !(PlayerController.Instance.IsDead || !GameInput.Instance.EnableInput || PlayerController.Instance.IsGlideState);
		if (!result) {
			result = false;
		}
		if (!tutorialMode && IsLocked) {
			result = false;
		}
        if (canUseTimes != 0 && CurrentRemainCount <= 0) {
            result = false;
        }
		if (CurrentTimer < CoolDownTime) {
			result = false;
		}
        IconName = result ? enabledSkillIcon : disabledSkillIcon;
		EnableSkillFx = result;
        return result;
	}

	protected virtual void OnAwake() {
		TakeSkillCommand = new RelayCommand(TakeSkill, SkillCanTake);
	}

	protected void CheckIfSkillCoolDown()
	{
		if(CurrentTimer >= CoolDownTime && !SkillCoolDown)
		{
			SkillCoolDown = true;

			if(OnCoolDown != null)
				OnCoolDown();
		}
	}

	/// <summary>
	/// Clears the uses and fills the timer, so the skill is available immediately and OnCoolDown
	/// fires if it had not already.
	/// </summary>
	public virtual void RefeshSkill()
	{
        CurrentUseTimes = 0;
		CurrentTimer = coolDownTime;
		CheckIfSkillCoolDown();
		EnableSkillFx = true;
	}

	#region IParaModifiable implementation
	
	/// <summary>
	/// This sets the cool-down length, not a skill duration.
	/// </summary>
	public virtual void ModifyDuration (float newDuration)
	{
		coolDownTime = newDuration;
	}
	
	public abstract void ModifyValue (float newValue);
	#endregion

}
