/*
 * Moves a crate that hops sideways into a neighbouring lane when its sensor fires. DoChangeLane
 * starts a switch and restarts the timer. While laneLocomotion reports a switch in progress,
 * Update advances the timer, and UpdateTransform adds the locomotion's movement plus a jump-curve
 * height. The sensor stays off after one switch until ActiveInstance enables it again.
 */
using UnityEngine;

public class MoveEgg : Crate
{
	public SensorController switchLaneSensor;
	public AnimationCurve jumpCurve;
	public float heightScale;

	public EenemySwitchDirection switchLane;
	private Timer timer;

	private float previousHeight = 0f;

	private Animator animator;

	protected override void Start()
	{
		base.Start();
		switchLaneSensor.TriggerEnter += this.DoChangeLane;
		timer = new Timer(laneLocomotion.switchDuration, false);
        animator = GetComponentInChildren<Animator>();
    }

	protected override void Update() 
	{
		base.Update();
		if (laneLocomotion.WaitInit)
		{
			laneLocomotion.UpdateLocomotion();
		}

		if (!laneLocomotion.IsSwitching)
		{
			return;
		}

		timer.Update();
		UpdateTransform();
	}

	private void UpdateTransform()
	{
		Vector3 newPositionDelta = Vector3.zero;
		
		Vector3 oldPosition = transform.position;
		Locomotion.UpdateLocomotion();
		newPositionDelta = Locomotion.WorldPosition - oldPosition;

		// Height is applied as a change from the previous frame: a curve value of 0.5 with
		// heightScale 2 gives height 1, so from 0.6 the egg rises 0.4.
		float newHeight = jumpCurve.Evaluate(timer.NormalizedTime) * heightScale;
		newPositionDelta.y = newHeight - previousHeight;
		previousHeight = newHeight;
		
		transform.position += newPositionDelta;
	}

	private void DoChangeLane(Collider other)
	{
		if (laneLocomotion.IsSwitching)
		{
			return;
		}

		if (switchLane == EenemySwitchDirection.None)
		{
			return;
		}

		switchLaneSensor.SetEnable(false);
		if (Locomotion.CurrentLane.leftSpline 
		    && switchLane == EenemySwitchDirection.Left)
		{
			Locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Left);
            animator.Play("Move_L", 0);
		}
		else if (Locomotion.CurrentLane.rightSpline 
		    && switchLane == EenemySwitchDirection.Right)
		{
			Locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Right);
			animator.Play("Move_R", 0);
		}
		
		// The timer and height restart even when no neighbouring spline exists in the chosen
		// direction.
		timer.Reset();
		previousHeight = 0f;
	}

	public override void ActiveInstance()
	{
		base.ActiveInstance();
		switchLaneSensor.SetEnable(true);
	}
}
