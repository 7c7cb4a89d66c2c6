/*
 * A character skill driven by a state machine. TakeSkill enters PrepareState, which freezes the
 * "CharacterSkill" time scale, shows the skill hint and locks pausing for prepareDuration of
 * unscaled time. TakingState then restores time and runs skillDuration of scaled time, followed by
 * SkillEndState, an optional ExtraTimeState, and CoolingState, where the base cool-down counts
 * again. Assigning SkillStateProperty runs that state's entry actions, so the order of assignments
 * matters. CharacterSkillCountDown is a bindable countdown of the skill's full length for the UI.
 */
using UnityEngine;
using Gravity.DataBinding;
using DevTools;

public class BaseCharacterSkill : BaseSkill {
	public enum SkillState { None, CoolingState, PrepareState, TakingState, SkillEndState, ExtraTimeState }

	const string TimeScaleTag = "CharacterSkill";

	public float skillDuration;
	public float prepareDuration;
	public ParticleSystem skillFx;
    internal string descName;

    float characterSkillCountDown;
    public float CharacterSkillCountDown
    {
        get
        {
            return characterSkillCountDown;
        }
        set
        {
            SetProperty(ref characterSkillCountDown, value);
        }
    }

    private bool enableSkillDurationCount;
    public bool EnableSkillDurationCount
    {
        get { return enableSkillDurationCount; }
        set { SetProperty(ref enableSkillDurationCount, value); }
    }

    // Tmp privates.
    protected float currentCoolingDown;
	SkillState skillState;
    /// <summary>
    /// Remaining time of the current prepare, taking or extra stage.
    /// </summary>
    protected float timer = 0;
    public SkillState SkillStateProperty
    {
        get {
            return skillState;
        }
        set {
            // Re-assigning the current state is ignored, so entry actions run once per transition.
            if (skillState == value) {
                return;
            }
            skillState = value;
            switch (skillState) {
                case SkillState.SkillEndState:
                    OnCharacterSkillEnd();
                    break;
                case SkillState.PrepareState:
                    // The prepare countdown uses unscaled time, so it still advances with this
                    // time scale at 0.
                    TimeController.GetInstance().SetTimeScale(TimeScaleTag, 0);
                    timer = prepareDuration;
                    HintViewModel hintViewModel = PlayerController.Instance.HintViewModel;
                    hintViewModel.EnableSkillHint = true;
                    hintViewModel.SkillAnimationEvent.Invoke(true);
                    GameGUIInstance.Instance.pauseButton.SetActive(false);
                    GamePropManager.Instance.gameResumeViewModel.lockPause = true;
                    OnSkillPrepare();
                    break;
                case SkillState.TakingState:
                    GamePropManager.Instance.gameResumeViewModel.lockPause = false;
                    GameGUIInstance.Instance.pauseButton.SetActive(true);
                    TimeController.GetInstance().SetTimeScale(TimeScaleTag, 1);
                    OnTakeCharacterSkill();
                    timer = skillDuration;
                    break;
                default:
                    break;
            }
        } 
    }

    public override string SkillName => null;

    #region implemented abstract members of BaseSkill
    virtual protected void PrepareStateAction()
    {
    }

    virtual protected void OnSkillPrepare()
    {
    }

    /// <summary>
    /// Returns false with no extra time by default; an override returning true sets the
    /// ExtraTimeState length.
    /// </summary>
    virtual protected bool CheckExtraDuration(ref float duration)
    {
        duration = 0;
        return false;
    }

    virtual protected void OnTakeCharacterSkill()
    {
        // CancelSkill passes true here instead.
        PlayerController.Instance.TakeCharacterSkill(false);
    }

    virtual protected void OnCharacterSkillEnd()
    {
    }

    virtual protected void OnSkillTaking()
    {
    }

    public void OnDamagedTarget(IDamageable obj)
    {
        PlayerController.Instance.comboController.DamagedGameElements(obj);
    }

    public override void RefeshSkill()
    {
        base.RefeshSkill();
        GameGUIInstance.Instance.PlayCharacterSkillFx(true);
    }

    public override void ModifyValue(float newValue)
    {
        skillDuration = newValue;
    }

	/// <summary>
	/// Does nothing in tutorial mode, without a player, or while the player is dead or
	/// skill-locked. Otherwise, the base resets the cool-down and counts a use before preparation
	/// starts.
	/// </summary>
	public override void TakeSkill() {
		if (TutorialMode) {
			return;
		}
		var playerController = PlayerController.Instance;
		if (playerController == null) {
			return;
		}
		if (playerController.IsDead || playerController.IsSkillLocked) {
			return;
		}
		base.TakeSkill();
		SkillStateProperty = SkillState.PrepareState;
		currentCoolingDown = 0;
	}

	/// <summary>
	/// Unlike the base check, this ignores disableSkill and glide state, requires CanUseSkill
	/// unless in tutorial mode, and is always false on boss levels. Like the base, it updates the
	/// icon and effect flag as a side effect.
	/// </summary>
	public override bool SkillCanTake() {
		var playerController = PlayerController.Instance;
		var result = 
            !playerController.IsDead && 
            GameInput.Instance.EnableInput && 
            !playerController.IsSkillLocked && 
            (playerController.CanUseSkill || tutorialMode);
        if (LevelManager.Instance && LevelManager.Instance.levelType == LevelType.BossLevel) {
            result = false;
        }
		if (!result) {
			result = false;
		}
		if (!tutorialMode && IsLocked) {
			result = false;
		}
		// canUseTimes 0 means unlimited uses.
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
	
	/// <summary>
	/// Only CoolingState advances the base cool-down; None and SkillEndState do nothing here.
	/// </summary>
	public override void OnUpdate () {
		switch (skillState) {
	        case SkillState.None:
                break;
            case SkillState.CoolingState:
                base.OnUpdate();
                break;
            case SkillState.PrepareState:
                // The prepare countdown freezes while the level is paused.
                bool isPaused = LevelStateMachine.GetInstance()
                    ? LevelStateMachine.GetInstance().IsPaused
                    : false;
                if (isPaused) {
                    break;
                }
			    timer -= Time.unscaledDeltaTime;
                if (timer < 0) {
				    SkillStateProperty = SkillState.TakingState;
                    float extraDuration = 0;
                    // Extra time is read at the end of preparation so the countdown shows the full
                    // length; for example, skillDuration 5 plus extra 2 starts it at 7.
                    CheckExtraDuration(ref extraDuration);
                    CharacterSkillCountDown = skillDuration + extraDuration;
                    EnableSkillDurationCount = true;
			    }
                PrepareStateAction();
                break;
            case SkillState.TakingState:
                timer -= Time.deltaTime;
                if (timer < 0) {
                    // Passing through SkillEndState fires OnCharacterSkillEnd before moving on in
                    // the same frame.
                    SkillStateProperty = SkillState.SkillEndState;
				    float extraDuration = 0;
				    if (CheckExtraDuration(ref extraDuration)) {
					    SkillStateProperty = SkillState.ExtraTimeState;
					    timer = extraDuration;
				    } else {
					    SkillStateProperty = SkillState.CoolingState;
				    }
                }
                break;
            case SkillState.ExtraTimeState:
                timer -= Time.deltaTime;
                if (timer < 0) {
                    SkillStateProperty = SkillState.CoolingState;
                }
                break;
            default:
                break;
        }
        // The countdown uses scaled time and is clamped to 0 when it runs out.
        if (EnableSkillDurationCount)
        {
            CharacterSkillCountDown -= Time.deltaTime;
            if (CharacterSkillCountDown < 0)
            {
                EnableSkillDurationCount = false;
                CharacterSkillCountDown = 0;
            }
        }
    }
	
	#endregion

	/// <summary>
	/// Does nothing unless the skill is preparing, taking or in extra time. A cancel during
	/// preparation undoes the pause lock and the time freeze itself, because TakingState's entry
	/// never runs.
	/// </summary>
	public void CancelSkill ()
	{
		if (SkillStateProperty == SkillState.CoolingState || SkillStateProperty == SkillState.None || SkillStateProperty == SkillState.SkillEndState) {
			return;
		}
		if (SkillStateProperty == SkillState.PrepareState) {
			GamePropManager.Instance.gameResumeViewModel.lockPause = false;
			GameGUIInstance.Instance.pauseButton.SetActive(true);
			TimeController.GetInstance().SetTimeScale(TimeScaleTag, 1);
		}
		PlayerController.Instance.TakeCharacterSkill (true);
		SkillStateProperty = SkillState.SkillEndState;
		SkillStateProperty = SkillState.CoolingState;
        EnableSkillDurationCount = false;
        CharacterSkillCountDown = 0;
    }

	/// <summary>
	/// The cap is checked after adding, so the call that reaches GameData.MAX_COOL_DOWN_TIME and
	/// all later ones add nothing until TakeSkill resets the total.
	/// </summary>
	public virtual void ApplyCoolDownTime(float time) {
		currentCoolingDown += time;
		if (currentCoolingDown >= GameData.MAX_COOL_DOWN_TIME) {
			return;
		}
		CurrentTimer += time;
	}
	
}
