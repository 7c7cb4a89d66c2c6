/*
 * Runs scripted tutorial steps. Trigger volumes call SetCurrentPendingTrigger, which does one of
 * four things: toggles input lock, shows a timed description, forwards an item hint to
 * GameElementSplineMove, or arms a pending step. An armed step shows an arrow or skill hint and
 * fades the "Tutorial" time scale along curve. While a step is pending, Update accepts only the
 * matching direction, forces the player state and calls DisableHint to restore time and hide every
 * hint; skill steps finish through OnTakeSkill instead. Three endless-mode hints record their
 * completion in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public enum TutorialState
	{
		None = 0,
		FadeIn = 1,
		Hold = 2,
		FadeOut = 3,
	}

	[Gravity.ExcelSerializer.IgnoreEnumValidation]
	public enum TutorialTrigger
	{
		None = 0,
		LockInput = 1,
		ResumeInput = 2,
		Jump = 3,
		Roll = 4,
		SideLeft = 5,
		SideRight = 6,
		PerfectRoll = 7,
		NormalRoll = 8,
		Skill = 9,
		IgnoreTarget = 10,
		ResumeLock = 11,
		BumperButton = 12,
		BumperCar = 13,
		Thief = 14,
		AttackHint = 15,
		JumpHint = 16,
		DodgeObstacle = 17,
		RollHint = 18,
		SkillHint = 19,
		BrokenCrateHint = 20,
		EnergyItemHint = 21,
		CoinUpgradeHint = 22,
		DangerConvertHint = 23,
		MagnetHint = 24,
		PerfectHint = 25,
		ShieldHint = 26,
		ShooseHint = 27,
		ScoreUpgradeHint = 28,
		SkillPauseHint = 29,
		SpeedUpHint = 30,
		EnemyGrowthHint = 31,
		BumperHint = 32,
		BrokenCrate = 33,
		AttackLeft = 34,
		AttackRight = 35,
		AttackLeftHighHP = 36,
		AttackRightHighHP = 37,
		TransformSkill = 38,
		TreasureGotHint = 39,
        EludeLeftFlying = 40,
        EludeRightFlying = 41,
        EludeLeftRush = 42,
        EludeRightRush = 43,
	}

	public TutorialTrigger currentType;

	public AnimationCurve curve;

	/// <summary>
	/// This value is stored under a finished trigger's name, and CheckTutorialCompleted treats only
	/// an exact match as done.
	/// </summary>
	public static readonly string TutorialCompleted = "Completed";

	public bool freeMode;

	/// <summary>
	/// Seconds of scaled time that a timed description stays up before UpdateTimer hides it, 4 by
	/// default.
	/// </summary>
	public float delayTime = 4f;

	public float scale = 1f;

	public float lengthOffset = 0.1f;

	private Quaternion startRotation;

	private float timer;

	/// <summary>
	/// Unscaled seconds that UpdateDelayTimer waits, while enableDelay is set, before applying
	/// delayPendingTrigger.
	/// </summary>
	public float delaySetTrigger;

	private bool enableAutoRelease;

	private bool enableDelay;

	private TutorialManager.TutorialTrigger delayPendingTrigger;

	private float delayTimer;

	public GameElementSplineMove.TutorialItemConfig[] itemPrefabConfig;

	/// <summary>
	/// Key passed to TimeController.SetTimeScale for every time-scale change made by this class.
	/// </summary>
	public static readonly string TimeScaleTag = "Tutorial";

	private bool enableLeftHint;

	private bool enableRightHint;

	private bool enableUpHint;

	private bool enableDownHint;

	private bool enableTapHint;

	private string hintDesc;

	private bool enableDesc;

	private bool changeFrontTargetToRight;

	private bool enableSkillHint;

	private int releaseCount;

	private static TutorialManager instance;

	/// <summary>
	/// Limits the FindObjectOfType search to one attempt until OnDisable resets it, so a missing
	/// manager is not searched for on every Instance call.
	/// </summary>
	private static bool excuteOnce;

	/// <summary>
	/// Each hint property returns early on an unchanged value, so InputGuiderHint.Instance is
	/// written to only on a real change.
	/// </summary>
	public bool EnableSkillHint
	{
		get
		{
			return this.enableSkillHint;
		}
		set
		{
			if (this.enableSkillHint == value)
			{
				return;
			}
			this.enableSkillHint = value;
			InputGuiderHint.Instance.EnableSkillHint = this.enableSkillHint;
		}
	}

	public bool EnableDesc
	{
		get
		{
			return this.enableDesc;
		}
		set
		{
			if (this.enableDesc == value)
			{
				return;
			}
			this.enableDesc = value;
			InputGuiderHint.Instance.EnableDesc = value;
		}
	}

	public string HintDesc
	{
		get
		{
			return this.hintDesc;
		}
		set
		{
			if (this.hintDesc == value)
			{
				return;
			}
			this.hintDesc = value;
			InputGuiderHint.Instance.HintDesc = this.hintDesc;
		}
	}

	public bool EnableTapHint
	{
		get
		{
			return this.enableTapHint;
		}
		set
		{
			if (this.enableTapHint == value)
			{
				return;
			}
			this.enableTapHint = value;
			InputGuiderHint.Instance.EnableDoubleTapHint = value;
		}
	}

	public bool EnableDownHint
	{
		get
		{
			return this.enableDownHint;
		}
		set
		{
			if (this.enableDownHint == value)
			{
				return;
			}
			this.enableDownHint = value;
			InputGuiderHint.Instance.EnableDownHint = value;
		}
	}

	public bool EnableUpHint
	{
		get
		{
			return this.enableUpHint;
		}
		set
		{
			if (this.enableUpHint == value)
			{
				return;
			}
			this.enableUpHint = value;
			InputGuiderHint.Instance.EnableUpHint = value;
		}
	}

	public bool EnableRightHint
	{
		get
		{
			return this.enableRightHint;
		}
		set
		{
			if (this.enableRightHint == value)
			{
				return;
			}
			this.enableRightHint = value;
			InputGuiderHint.Instance.EnableRightHint = value;
		}
	}

	public bool EnableLeftHint
	{
		get
		{
			return this.enableLeftHint;
		}
		set
		{
			if (this.enableLeftHint == value)
			{
				return;
			}
			this.enableLeftHint = value;
			InputGuiderHint.Instance.EnableLeftHint = this.enableLeftHint;
		}
	}

	public static TutorialManager Instance
	{
		get
		{
			// The !instance test uses Unity's object null check, so a destroyed manager counts as
			// missing.
			if (!instance && !excuteOnce)
			{
				instance = FindObjectOfType<TutorialManager>();
				excuteOnce = true;
			}
			return instance;
		}
	}

	private void Awake()
	{
		// Setting the instance in Awake means Instance needs no search once this manager has
		// woken.
		instance = this;
	}

	private void OnDisable()
	{
		// Clearing both fields lets the next Instance call search the scene again.
		instance = null;
		excuteOnce = false;
	}

	private void Start()
	{
		var playerController = PlayerController.Instance;
		// The manager parents itself to the player with an identity local transform, so it moves
		// with the player.
		transform.SetParent(playerController.transform);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		var gameDataManager = GameDataManager.GetInstance();
		// The data set is loaded on demand, and descDictionary then points at its tutorial item
		// table for all text lookups.
		if(Gravity.IxvoVia.GameDataSet.Instance.tutorialItemDictionary == null){
			Gravity.IxvoVia.GameDataSet.Instance.Init();
		}
		descDictionary = Gravity.IxvoVia.GameDataSet.Instance.tutorialItemDictionary;
		// Skill and exit presses from the InputGuiderHint UI are routed back to OnTakeSkill and
		// OnExitCurrentTutorial.
		InputGuiderHint.Instance.TakeSkillCommand = new Gravity.DataBinding.RelayCommand(this.OnTakeSkill, null);
		InputGuiderHint.Instance.ExitTutorialCommand = new Gravity.DataBinding.RelayCommand(this.OnExitCurrentTutorial, null);

		if(GameElementSplineMove.Instance)
		{
			GameElementSplineMove.Instance.config = this.itemPrefabConfig;
		}

		// Only these three triggers are tracked, each seeded from PlayerPrefs. SetEndlessTutorial
		// ignores every other trigger, and also returns early if it runs before Start has built
		// this table.
		tutorialCompleteData = new Dictionary<TutorialTrigger, bool>();
		tutorialCompleteData.Add(TutorialTrigger.SpeedUpHint, CheckTutorialCompleted(TutorialTrigger.SpeedUpHint));
		tutorialCompleteData.Add(TutorialTrigger.EnemyGrowthHint, CheckTutorialCompleted(TutorialTrigger.EnemyGrowthHint));
		tutorialCompleteData.Add(TutorialTrigger.TreasureGotHint, CheckTutorialCompleted(TutorialTrigger.TreasureGotHint));
	}

	private TutorialManager.TutorialTrigger currentPendingTrigger;

	private TutorialManager.TutorialTrigger pendingTrigger;

	private Dictionary<TutorialManager.TutorialTrigger, Gravity.IxvoVia.TutorialItemData> descDictionary;

	private Indicator currentIndicator;

	private void Update()
	{
		// The timers run before the pending check, so fades, delays and auto-release keep
		// advancing while no step is pending.
		UpdateTimer();
		UpdateDelayTimer();
		UpdatePauseFadeTimer();

		if (currentPendingTrigger == TutorialManager.TutorialTrigger.None)
		{
			return;
		}

		var playerController = PlayerController.Instance;
		var playerTargets = playerController.availableTargets;

		// Directions are tested in the order Left, Right, Down, Up, and only the first one pressed
		// is considered. A press that doesn't match the pending step returns at once and leaves
		// the step waiting.
		if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Left))
		{
			if (currentPendingTrigger != TutorialManager.TutorialTrigger.SideLeft
				&& currentPendingTrigger != TutorialManager.TutorialTrigger.AttackLeftHighHP
                && currentPendingTrigger != TutorialManager.TutorialTrigger.AttackLeft
                && currentPendingTrigger != TutorialManager.TutorialTrigger.EludeLeftFlying
                && currentPendingTrigger != TutorialManager.TutorialTrigger.EludeLeftRush)
			{
				return;
			}

			playerController.ForceChangeState("StepLeftState");
			DisableHint();
		}
		else if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Right))
		{
			if (currentPendingTrigger != TutorialManager.TutorialTrigger.SideRight
				&& currentPendingTrigger != TutorialManager.TutorialTrigger.AttackRight
				&& currentPendingTrigger != TutorialManager.TutorialTrigger.AttackRightHighHP
                && currentPendingTrigger != TutorialManager.TutorialTrigger.EludeRightFlying
                && currentPendingTrigger != TutorialManager.TutorialTrigger.EludeRightRush)
			{
				return;
			}

			playerController.ForceChangeState("StepRightState");
			DisableHint();
		}
		// down
		else if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Down))
		{
			if (currentPendingTrigger != TutorialManager.TutorialTrigger.Roll
				&& currentPendingTrigger != TutorialManager.TutorialTrigger.NormalRoll
				&& currentPendingTrigger != TutorialManager.TutorialTrigger.PerfectRoll
				&& currentPendingTrigger != TutorialManager.TutorialTrigger.BrokenCrate)
			{
				return;
			}

			// The slide attack needs both a PerfectRoll step and a set indicator; every other
			// accepted down press uses the plain slide.
			if(currentPendingTrigger == TutorialManager.TutorialTrigger.PerfectRoll && currentIndicator != null)
			{
				playerController.ForceChangeState("TutorialSlideAttackState");
			}
			else{
			playerController.ForceChangeState("SlideState");
			}
			DisableHint();
			// The indicator is cleared after any accepted down press, so it serves a single roll.
			currentIndicator = null;
		}
		else if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Up))
		{
			if (currentPendingTrigger != TutorialManager.TutorialTrigger.Jump)
			{
				return;
			}

			playerController.ForceChangeState("JumpState");
			DisableHint();
		}
	}

	private void UpdateDelayTimer()
	{
		if (!enableDelay)
		{
			return;
		}

		// Unscaled time keeps the delay counting while the tutorial time scale is slowed.
		this.delayTimer += Time.unscaledDeltaTime;

		if (this.delayTimer > this.delaySetTrigger)
		{
			this.enableDelay = false;
			this.SetCurrentPendingTrigger(this.delayPendingTrigger);
		}
	}

	public float pauseFadeTime = 0.5f;
	private float pauseTimer;
	private bool enablePauseFade;

	private void UpdatePauseFadeTimer()
	{
		if (!enablePauseFade)
		{
			return;
		}

		pauseTimer += Time.unscaledDeltaTime;
		// For example, with pauseFadeTime 0.5, after 0.25 unscaled seconds percent is 0.5 and the
		// scale becomes curve(0.5). Unscaled time lets the fade advance whatever scale it sets.
		var percent = Mathf.Clamp01(pauseTimer / pauseFadeTime);
		var timeController = TimeController.GetInstance();
		var time = curve.Evaluate(percent);
		timeController.SetTimeScale(TimeScaleTag, time);

		// The last frame has already applied curve(1), and the scale stays there until DisableHint
		// or OnExitCurrentTutorial sets it back to 1.
		if (pauseTimer > pauseFadeTime)
		{
			pauseTimer = 0;
			this.enablePauseFade = false;
		}
	}

	private void UpdateTimer()
	{
		if (!this.enableAutoRelease)
		{
			return;
		}

		// This timer uses scaled Time.deltaTime, unlike the delay and pause-fade timers.
		timer += Time.deltaTime;
		if (timer > delayTime)
		{
			this.enableAutoRelease = false;
			timer = 0;
			this.EnableDesc = false;
			InputGuiderHint.Instance.EnableTutorialHintDesc = false;
		}
	}

	private void DisableHint()
	{
		// Clearing the pending step makes Update ignore tutorial input from the next frame on.
		currentPendingTrigger = TutorialManager.TutorialTrigger.None;
		var timeController = TimeController.GetInstance();
		timeController.SetTimeScale(TimeScaleTag, 1);
		CameraEffectManager.GetInstance().useScaledTime = false;
		// Disable all hints
		this.EnableUpHint = false;
		this.EnableDownHint = false;
		this.EnableLeftHint = false;
		this.EnableRightHint = false;
		this.EnableTapHint = false;
		this.EnableDesc = false;
		this.EnableSkillHint = false;
		enablePauseFade = false;
		pauseTimer = 0;
		// In free mode, the first release only raises releaseCount from 0 to 1. The second
		// release, and every one after it, calls ResumeInput, because the count stays at 1.
		if (freeMode && releaseCount == 1)
		{
			ResumeInput();
		}
		else if(freeMode)
        {
			releaseCount++;
        }
	}

	private void LockInput()
	{
		// This sets tutorial mode on the player and on both character skills. ResumeInput clears
		// the same three flags, so the two methods must stay in step.
		PlayerController.Instance.tutorialMode = true;
		BaseCharacterSkill mechaSkill = PlayerController.Instance.skillManager.mechaSkill;
		mechaSkill.TutorialMode = true;
		TransformSkill transformSkill = PlayerController.Instance.skillManager.transformSkill;
		transformSkill.TutorialMode = true;
	}

	private void ResumeInput()
	{
		PlayerController.Instance.tutorialMode = false;
		BaseCharacterSkill mechaSkill = PlayerController.Instance.skillManager.mechaSkill;
		mechaSkill.TutorialMode = false;
		TransformSkill transformSkill = PlayerController.Instance.skillManager.transformSkill;
		transformSkill.TutorialMode = false;
	}

	public void OnTakeSkill()
	{
		if (currentPendingTrigger != TutorialManager.TutorialTrigger.Skill &&
			currentPendingTrigger != TutorialManager.TutorialTrigger.TransformSkill)
		{
			return;
		}
		SkillManager skillManager = PlayerController.Instance.skillManager;
		// The skill comes from PlayerSkill.Instance. Tutorial mode is dropped only for the
		// TakeSkill call and set back right after.
		BaseSkill skill = PlayerSkill.Instance.skill;
		skill.TutorialMode = false;
		skill.TakeSkill();
		skill.TutorialMode = true;

		DisableHint();
	}

	public void SetCurrentPendingTrigger(TutorialManager.TutorialTrigger trigger)
	{
		//这个地方游戏已经结束了就不再触发教程提示了
		if (PlayerController.Instance.IsDead)
		{
			return;
		}
		// currentType records every trigger that passes the death check, including those handled
		// by an early return below.
		currentType = trigger;
		// LockInput only sets the tutorial flags. It shows no hint and leaves
		// currentPendingTrigger as it was.
		if (trigger == TutorialManager.TutorialTrigger.LockInput)
		{
			LockInput();
			return;
		}
		// ResumeInput unlocks input and shows a timed description instead of arming a step;
		// UpdateTimer hides it after delayTime.
		if (trigger == TutorialManager.TutorialTrigger.ResumeInput)
		{
			ResumeInput();

			this.EnableDesc = true;
			if(descDictionary.ContainsKey(trigger))
			{
				this.HintDesc = descDictionary[trigger].hintDesc;
			}
			enableAutoRelease = true;
			return;
		}
		switch (trigger)
		{
		case TutorialManager.TutorialTrigger.Jump:
			this.EnableUpHint = true;
			break;
		case TutorialManager.TutorialTrigger.Roll:
		case TutorialManager.TutorialTrigger.BrokenCrate:
			this.EnableDownHint = true;
			break;
		case TutorialManager.TutorialTrigger.SideLeft:
        case TutorialManager.TutorialTrigger.AttackLeft:
        case TutorialManager.TutorialTrigger.AttackLeftHighHP:
        case TutorialManager.TutorialTrigger.EludeLeftFlying:
        case TutorialManager.TutorialTrigger.EludeLeftRush:
            this.EnableLeftHint = true;
			break;
        case TutorialManager.TutorialTrigger.SideRight:
        case TutorialManager.TutorialTrigger.AttackRight:
        case TutorialManager.TutorialTrigger.AttackRightHighHP:
        case TutorialManager.TutorialTrigger.EludeRightFlying:
        case TutorialManager.TutorialTrigger.EludeRightRush:
            this.EnableRightHint = true;
			break;
		case TutorialManager.TutorialTrigger.Skill:
		case TutorialManager.TutorialTrigger.TransformSkill:
			{
				SkillManager skillManager = PlayerController.Instance.skillManager;
				// Skill selects the mecha skill and TransformSkill selects the transform skill.
				// Each is taken out of tutorial mode before it refreshes.
				var skill = trigger == TutorialManager.TutorialTrigger.Skill ? (BaseCharacterSkill)skillManager.mechaSkill : (BaseCharacterSkill)skillManager.transformSkill;
				skill.TutorialMode = false;
				if(skill is TransformSkill)
                {
					(skill as TransformSkill).ForceUpdateSkill();
                }
                else
                {
					skill.RefeshSkill();
				}
				

				this.EnableSkillHint = true;
			}
			break;
		// IgnoreTarget and ResumeLock change nothing beyond currentType.
		case TutorialManager.TutorialTrigger.IgnoreTarget:
			return;
		case TutorialManager.TutorialTrigger.ResumeLock:
			return;
		// These two are stored in pendingTrigger only. They neither become currentPendingTrigger
		// nor show a hint.
		case TutorialManager.TutorialTrigger.PerfectRoll:
		case TutorialManager.TutorialTrigger.NormalRoll:
			pendingTrigger = trigger;
			return;
		// Item hints go to GameElementSplineMove with the table text, or with an empty string when
		// the trigger has no entry. No step becomes pending.
		case TutorialManager.TutorialTrigger.CoinUpgradeHint:
		case TutorialManager.TutorialTrigger.DangerConvertHint:
		case TutorialManager.TutorialTrigger.MagnetHint:
		case TutorialManager.TutorialTrigger.PerfectHint:
		case TutorialManager.TutorialTrigger.ShieldHint:
		case TutorialManager.TutorialTrigger.ShooseHint:
		case TutorialManager.TutorialTrigger.ScoreUpgradeHint:
		case TutorialManager.TutorialTrigger.SkillPauseHint:
		case TutorialManager.TutorialTrigger.BumperHint:
        {
            Gravity.IxvoVia.TutorialItemData desc = null;
            this.descDictionary.TryGetValue (trigger, out desc);

            GameElementSplineMove.Instance.EnableTutorialItemHint(trigger, desc != null ? desc.hintDesc : string.Empty);
            return;
        }
		// These are description-only hints: the text comes from the table when an entry exists,
		// and UpdateTimer closes the panel after delayTime.
		case TutorialManager.TutorialTrigger.BumperButton:
		case TutorialManager.TutorialTrigger.BumperCar:
		case TutorialManager.TutorialTrigger.Thief:
		case TutorialManager.TutorialTrigger.AttackHint:
		case TutorialManager.TutorialTrigger.JumpHint:
		case TutorialManager.TutorialTrigger.DodgeObstacle:
		case TutorialManager.TutorialTrigger.RollHint:
		case TutorialManager.TutorialTrigger.SkillHint:
		case TutorialManager.TutorialTrigger.BrokenCrateHint:
		case TutorialManager.TutorialTrigger.EnergyItemHint:
			if(descDictionary.ContainsKey(trigger))
			{
				this.HintDesc = descDictionary[trigger].hintDesc;
			}
			OnTutorialTriggerEnter(trigger);
			return;
		// The values that reach here are None, SpeedUpHint, EnemyGrowthHint and TreasureGotHint,
		// and they fall through to arm a pending step like the direction cases.
		default:
			{
			}
			break;
		}
		// Arming a step makes Update wait for the matching input, restarts the pause fade from
		// zero, shows the description and turns GameInput input on.
		currentPendingTrigger = trigger;
		enablePauseFade = true;
		pauseTimer = 0;
		this.EnableDesc = true;
		GameInput.Instance.EnableInput = true;
		if(descDictionary.ContainsKey(trigger))
		{
			this.HintDesc = descDictionary[trigger].hintDesc;
		}
	}

	public void OnTutorialTriggerEnter(TutorialManager.TutorialTrigger trigger)
	{
		// Every call shows the description panel and starts the auto-release timer, whichever
		// trigger is passed.
		InputGuiderHint.Instance.EnableTutorialHintDesc = true;
		enableAutoRelease = true;
	}

	public void OnExitCurrentTutorial()
	{
		// This closes the description and sets the tutorial time scale back to 1, but it leaves
		// the pending step and the direction hints in place.
		EnableDesc = false;

		var timeController = TimeController.GetInstance();
        timeController.SetTimeScale(TimeScaleTag, 1);
	}

	public void SetEndlessTutorial(TutorialTrigger trigger)
	{
		// Each tracked endless hint is shown at most once. An untracked or completed trigger
		// returns here; otherwise the hint is shown and marked complete at once. For example, a
		// second SpeedUpHint call finds true and does nothing.
		if(tutorialCompleteData == null || !tutorialCompleteData.ContainsKey(trigger) || tutorialCompleteData[trigger])
			return; 

		Gravity.IxvoVia.TutorialItemData desc = null;
		this.descDictionary.TryGetValue (trigger, out desc);

		GameElementSplineMove.Instance.EnableTutorialItemHint(trigger, desc != null ? desc.hintDesc : string.Empty);

		SaveTutorialCompleted(trigger);
	}

	private Dictionary<TutorialTrigger, bool> tutorialCompleteData;

	private void SaveTutorialCompleted(TutorialTrigger trigger)
	{
		if(tutorialCompleteData.ContainsKey(trigger))
		{
			tutorialCompleteData[trigger] = true;
		}
		// The key is the enum name, so SpeedUpHint is stored as "SpeedUpHint" with the value
		// "Completed". Save writes the preferences to disk right away.
		UnityEngine.PlayerPrefs.SetString(trigger.ToString(), TutorialCompleted);
		UnityEngine.PlayerPrefs.Save();
	}

	private bool CheckTutorialCompleted(TutorialTrigger trigger)
	{
		var key = trigger.ToString();
		if(!UnityEngine.PlayerPrefs.HasKey(key))
			return false;

		var value = UnityEngine.PlayerPrefs.GetString(key);
		// A missing, empty or different stored value all count as not completed.
		if(string.IsNullOrEmpty(value) || value != TutorialCompleted)
			return false;
		
		return true;
	}

}
