/*
 * Bumper that reacts when the player enters its trigger: it plays sound and animation, can slow
 * time, and hands its spline to PlayerController to move the player along it. A successful move
 * starts a camera sequence. actionSequence is copied into a queue, CurrentState's setter starts
 * the matching effect, and Update dequeues the next entry once the current duration has passed.
 * The triggered flag blocks re-entry until the delayEnableTrigger timer ends. As a recyclable
 * instance it rebuilds its queue and hides its targets on ActiveInstance. It can also bake and
 * reapply the transforms and height values of its spline segments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FluffyUnderware.Curvy;
using Gravity.IxvoVia;

public class SplineBumper : MonoBehaviour, IRecyclableInstance
{
	public enum ActionState
	{
		None,
		FovEffect,
		SideCameraFocus,
		BackCameraFocus,
		Hold,
		ResumeCamera,
	}

	[Serializable]
	public class SplineMoveData
	{
        public CurvySpline splineData;

		public bool disableRoll;

		[Header("Need connection")]
		public bool disableSwitchLane = false;

        public float distance2Start;

        /// <summary>
        /// Spline parameter. ActiveInstance sets it to 0, and ResetSplineTF restores it from
        /// originalTF.
        /// </summary>
        internal float tf;

        internal int direction;

        internal Vector3 position;

        internal float originalTF;

        public void ResetSplineTF()
        {
            tf = originalTF;
        }
	}

	[Serializable]
	public class EffectConfig
	{
		public CameraRotateEffect.RotateCameraArgs sideFocusArgs;
		public CameraRotateEffect.RotateCameraArgs rotateBackArgs;
		public CameraFovEffect.FovEffectArgs fovEffectArgs;
	}

	[Serializable]
	public class ActionConfig
	{
		public ActionState state;

		public float duration;
	}

	[Header("Only play animation ignore spline set")]
	public bool disableSpline;

	public SplineMoveData splineMoveData;

	public SensorController activeTrigger;

	public Animator buttonAnimator;

	public GameObject[] activeTargets;

	public TimeScaleController timeScaleController;

	// camera action
	public ActionConfig[] actionSequence;
	public EffectConfig effectConfig;

    public bool forceBump;

    private Queue<ActionConfig> actionQueue;

	private ActionConfig currentState;
	public ActionConfig CurrentState
	{
		get { return currentState; }
		set { 
			// Setting the same entry again does nothing, and null ends the sequence without
			// starting an effect.
			if (currentState == value) {
				return;
			}
			currentState = value;
			if (currentState == null) {
				return;
			}
			var manager = CameraEffectManager.GetInstance();
			switch (currentState.state) {
                // Hold starts no effect; it only occupies its duration in the queue.
                case ActionState.Hold:
                    break;
				case ActionState.BackCameraFocus:
					manager.StartEffect("RotateCameraEffect", effectConfig.rotateBackArgs);
					break;
				case ActionState.FovEffect:
					manager.StartEffect("FovEffect", effectConfig.fovEffectArgs);
					break;
				case ActionState.SideCameraFocus:
					manager.StartEffect("RotateCameraEffect", effectConfig.sideFocusArgs);
					break;
                case ActionState.ResumeCamera:
                    manager.StartResumeCamera();
                    break;
				default:
					break;
			}
		}
	}

    float timer;

    void Start()
    {
        // Targets are hidden at start only when a separate activation trigger exists to reveal
        // them.
        if (activeTrigger != null)
        {
            activeTrigger.TriggerEnter += ActiveTriggerTriggerEnter;
            foreach(var target in activeTargets)
            {
                target.SetActive(false);
            }
        }

        InitActionQueue();
        initialized = true;

        // Records the starting tf so ResetSplineTF can restore it.
        splineMoveData.originalTF = splineMoveData.tf;

        enableTriggerTimer = new Timer(delayEnableTrigger, false);
    }

    void ActiveTriggerTriggerEnter(Collider obj)
    {
        if (buttonAnimator)
        {
        	buttonAnimator.SetTrigger("StartAnimation");
        }
        foreach(var target in activeTargets)
        {
            target.SetActive(true);
        }

        GameAudioManager.GetInstance();
    }
		
	bool initialized;

	float originalTF = 0;

	public float delayEnableTrigger = 1f;
	Timer enableTriggerTimer;

	bool triggered;

	void OnTriggerEnter(Collider other)
	{
		// While triggered is set, further entries are ignored until Update clears it after
		// delayEnableTrigger.
		if (triggered || !other.CompareTag("Player"))
		{
			return;
		}
		GameAudioManager audioInstance = GameAudioManager.GetInstance();
        if (audioInstance)
        {
            audioInstance.PlaySingleAudio(AudioName.Bumper);
        }

        Animator ani = GetComponentInChildren<Animator>();
        if (ani && splineMoveData.disableSwitchLane)
        {
            ani.SetTrigger("Bump");
        }

		if (timeScaleController != null)
		{
			timeScaleController.EnableTimeScale(true);
		}

		// Set before the spline checks, so even an entry that ends early below starts the
		// re-trigger delay.
		triggered = true;
		var player = PlayerController.Instance;
		if (disableSpline)
		{
			// With disableSpline, a player already in a spline move or jump keeps that move, and
			// only the sound, animation and time scale apply.
			if (player.TargetState == "SplineMoveState" || player.TargetState == "SplineJumpState")
			{
				return;
			}
		}

		// The bumper's world position travels with the spline data to the player controller.
		splineMoveData.position = transform.position;
        var res = true;
        if (splineMoveData.disableSwitchLane)
        {
        	// 独立switch lane spline
            res = PlayerController.Instance.DoSplineMoveDisableSwitchLane(splineMoveData, false);
        }
        else
        {
        	// 走协议，spline需要对应
            res = PlayerController.Instance.DoSplineMove(splineMoveData, forceBump);
        }
		// If the player controller rejects the move, no camera sequence starts and no KPI is
		// recorded.
		if (!res)
		{
			return;
		}
		// Starts the first camera action. An empty sequence leaves the state null.
		CurrentState = actionQueue.Count > 0 ? actionQueue.Dequeue() : null;

		// 记录得分任务
		UpdateDataToTask();
	}

	private void UpdateDataToTask()
	{
		var instance = TaskViewModel.Instance;
		if (!instance)
		{
			return;
		}
		// Adds one to the BumperTimes count. This is skipped when no TaskViewModel exists.
		instance.AddData(1, KPIType.BumperTimes);
	}

	void Update()
	{
		if (triggered)
		{
			enableTriggerTimer.Update();
			if (enableTriggerTimer.IsEnd)
			{
				enableTriggerTimer.Reset();
				triggered = false;
			}
		}
		// A None entry halts timing, so the queue only moves on when the next accepted entry
		// dequeues.
		if (currentState == null || currentState.state == ActionState.None)
			return;
		timer += Time.deltaTime;

		// Example: [FovEffect 0.5, Hold 1, ResumeCamera 0.3] switches each step once the timer
		// exceeds its duration, resetting to 0 each time, and ends with a null state.
		if (timer > CurrentState.duration)
		{
			timer = 0f;
			CurrentState = actionQueue.Count > 0 ? actionQueue.Dequeue() : null;
		}
	}

	void InitActionQueue()
	{
		currentState = null;
		if (actionQueue != null)
			actionQueue.Clear();
		else
			actionQueue = new Queue<ActionConfig>();
		
		for (var i = 0; i < actionSequence.Length; i++)
		{
			var item = actionSequence[i];
			actionQueue.Enqueue(item);
			switch (item.state)
			{
				case ActionState.SideCameraFocus:
					// Each effect runs for its step's duration. If a state appears twice, the
					// later entry's duration wins.
					effectConfig.sideFocusArgs.duration = item.duration;
					break;
				case ActionState.BackCameraFocus:
					effectConfig.rotateBackArgs.duration = item.duration;
					break;
				case ActionState.FovEffect:
					effectConfig.fovEffectArgs.duration = item.duration;
					break;
				default:
					break;
			}
		}
	}

    public void ActiveInstance()
    {
        gameObject.SetActive(true);
        splineMoveData.tf = 0;
        // The queue only exists after Start has run. Before that, Start builds it.
        if (actionQueue != null)
        {
            InitActionQueue();
            timer = 0f;
        }

        foreach (var target in activeTargets)
        {
            target.SetActive(false);
        }

		if (buttonAnimator)
		{
	        buttonAnimator.Play("Null", 0);
		}

        triggered = false;
    }

    public void DeActiveInstance()
    {
        gameObject.SetActive(false);
        initialized = false;
    }

	[Serializable]
	public struct SplineBakeData
	{
		public Vector3 localPosition;
		public Quaternion localRotation;
		public float metaData;
	}

	public SplineBakeData[] BakeSplineData()
	{
		// Includes inactive children. Each segment is expected to carry a HeightMetaData
		// component.
		var meshFilters = GetComponentsInChildren<CurvySplineSegment>(true);
		var res = new SplineBakeData[meshFilters.Length];
		for (var i = 0; i < res.Length; i++)
		{
			var item = meshFilters[i];
			res[i] = new SplineBakeData();
			res[i].localPosition = item.transform.localPosition;
			res[i].localRotation = item.transform.localRotation;
			res[i].metaData = item.GetComponent<HeightMetaData>().FloatValue;
		}
		return res;
	}

	public void ApplyBakedSplineData(SplineBakeData[] data)
	{
		var meshFilters = GetComponentsInChildren<CurvySplineSegment>(true);
		// A count mismatch leaves every segment unchanged. Otherwise the data is paired by index,
		// so the child order must match the order used when baking.
		if (meshFilters.Length != data.Length)
		{
			return;
		}
		for (var i = 0; i < data.Length; i++)
		{
			var item = data[i];
			meshFilters[i].transform.localPosition = item.localPosition;
			meshFilters[i].transform.localRotation = item.localRotation;
			var metaData = meshFilters[i].GetComponent<HeightMetaData>();
			metaData.FloatValue = item.metaData;
		}
	}

	public GameObject GameObject
	{
		get
		{
			return gameObject;
		}
	}
}
