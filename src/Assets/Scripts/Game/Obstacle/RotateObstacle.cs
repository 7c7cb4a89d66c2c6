/*
 * Rotates a transform (rotateTarget, or this one) to rotateTargetEuler when its sensor fires, then
 * shakes it around the pose it reached. A single Timer is reused: DoRotateAnimation runs first,
 * and at its end swaps in a shake timer that DoShake then uses.
 */
using System;
using Gravity.IxvoVia;
using UnityEngine;

public class RotateObstacle : Obstacle, IRecyclableInstance
{
	public Vector3 rotateTargetEuler;
	public AnimationCurve curve;
	public float animationLength;
	public float shakeDuration;
	public Vector3 shakeDirection;
	public float shakeOffset;
	public AnimationCurve shakeCurve;
	public Transform rotateTarget;
	public SensorController sensor;
	private bool animationEnabled;
	private bool enableShake;
	private Timer timer;
	private Quaternion originalRotation;
	private Quaternion targetRotation;
	private Transform cacheTransform;
	private Quaternion shakeOriginalRotation;

	private void Start()
	{
		this.cacheTransform = ((!(this.rotateTarget == null)) ? this.rotateTarget.transform : base.transform);
		this.originalRotation = this.cacheTransform.localRotation;
		this.targetRotation = Quaternion.Euler(this.rotateTargetEuler);
		this.timer = new Timer(this.animationLength);
		// Any collider entering the sensor restarts the rotation from the original rotation,
		// because the callback does not check what entered.
		this.sensor.TriggerEnter += this.SensorTriggerEnter;
	}

	private void Update()
	{
		this.DoRotateAnimation();
		this.DoShake();
	}

	private void SensorTriggerEnter(Collider obj)
	{
		this.timer = new Timer(this.animationLength);
		this.animationEnabled = true;
		this.enableShake = false;
	}

	private void DoRotateAnimation()
	{
		if (!this.animationEnabled)
		{
			return;
		}
		this.timer.Update();
		float normalizedTime = this.timer.NormalizedTime;
		this.cacheTransform.localRotation = Quaternion.Slerp(this.originalRotation, this.targetRotation, this.curve.Evaluate(normalizedTime));
		if (this.timer.IsEnd)
		{
			this.animationEnabled = false;
			this.enableShake = true;
			this.timer = new Timer(this.shakeDuration);
			this.shakeOriginalRotation = this.cacheTransform.localRotation;
		}
	}

	private void DoShake()
	{
		if (!this.enableShake)
		{
			return;
		}
		this.timer.Update();
		float num = this.shakeCurve.Evaluate(this.timer.NormalizedTime);
		// Each frame picks a random angle within plus or minus the curve value and adds it along
		// shakeDirection to the euler angles of the reached pose. For example, a curve value of 3
		// with direction (0,0,1) gives a roll between -3 and 3 degrees.
		float num2 = UnityEngine.Random.Range(-num, num);
		Vector3 eulerAngles = this.shakeOriginalRotation.eulerAngles + num2 * this.shakeDirection;
		this.cacheTransform.localRotation = Quaternion.Euler(eulerAngles);
		if (this.timer.IsEnd)
		{
			this.enableShake = false;
			this.timer.Reset();
		}
	}
}
