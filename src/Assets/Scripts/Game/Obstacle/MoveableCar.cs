/*
 * A car that idles with its light effect until triggered, then drives straight along world forward
 * every frame. Its speed comes from defaultSpeed, the player's speed, or the current spline's
 * HeightMetaData at the locomotion's position, in that order of priority. Start records the local
 * pose and the spline. DeActiveInstance restores the pose, stops movement and releases the light
 * effect, and ActiveInstance replays the idle animation for pooled reuse.
 */
using System;
using FluffyUnderware.Curvy;
using UnityEngine;

public class MoveableCar : MonoBehaviour, IRecyclableInstance, ITriggeredGameElement, IParticleUser, ISplineMoveItem
{
	public float defaultSpeed;
	public bool useDefaultSpeed;
	public bool ignoreRotation;
	public LaneLocomotion locomotion;
	public CurvySpline spline;
	public Animator[] animators;
	public float disableDistance = 10f;
	public bool followPlayerSpeed;
	public GameObject carLightFx;
	public Transform carLightPivot;
	public GameObject carFlickerFx;
	public Transform carFlickerPivot;
	internal CurvySpline originalSpline;
	internal bool ignoreKillEvent;
	private bool startMove;
	private float startPostion;
	private Vector3 originalPosition;
	private Quaternion originalRotation;
	private bool started;
	private bool rotationInit;
	private GameObject lightFx;

	public GameObject Trigger
	{
		get
		{
			return null;
		}
	}

	public GameObject GameObject
	{
		get
		{
			return base.gameObject;
		}
	}

	public CurvySpline Spline
	{
		get
		{
			return this.spline;
		}
		set
		{
			this.spline = value;
			if (this.locomotion && this.spline)
			{
				this.locomotion.Speed = 0f;
			}
		}
	}

	private void Start()
	{
		// ActiveInstance checks started and does nothing before Start has recorded the original
		// pose.
		this.started = true;
		this.originalSpline = this.spline;
		this.originalPosition = base.transform.localPosition;
		this.originalRotation = base.transform.localRotation;
		this.lightFx = GameElementController.Instance.PlayParticle(this.carLightFx, this.carLightPivot);
	}

	private void Update()
	{
		if (PlayerController.Instance.IsDead)
		{
			return;
		}
		// An exception while moving kills the car, which deactivates it unless ignoreKillEvent is
		// set.
		try
		{
			this.UpdateTransform();
		}
		catch (Exception)
		{
			this.Kill();
		}
		if (!this.startMove || this.locomotion == null)
		{
			return;
		}
		if (this.useDefaultSpeed)
		{
			this.locomotion.Speed = this.defaultSpeed;
		}
		else if (this.followPlayerSpeed)
		{
			this.locomotion.Speed = PlayerController.Instance.MoveSpeed;
		}
		else
		{
			// When neither flag is set, the speed is the spline's HeightMetaData interpolated at
			// CurrentTF, so metadata placed on the track sets how fast the car goes.
			this.locomotion.Speed = this.locomotion.CurrentSpline.InterpolateMetadata<HeightMetaData, float>(this.locomotion.CurrentTF);
		}
	}

	private void UpdateTransform()
	{
		if (!this.startMove)
		{
			return;
		}
		if (this.locomotion == null || this.spline == null)
		{
			return;
		}
		Vector3 vector = base.transform.position;
		// The car moves along world +Z at the locomotion speed, not along the spline. The spline
		// only decides whether the car moves at all.
		vector += Vector3.forward * Time.deltaTime * this.locomotion.Speed;
		base.transform.position = vector;
	}

	private void InitRotation()
	{
		if (this.ignoreRotation)
		{
			return;
		}
		if (!this.rotationInit)
		{
			if (this.locomotion && !this.locomotion.WaitInit)
			{
				if (this.locomotion.CurrentSpline && this.locomotion.CurrentSpline.IsInitialized)
				{
					base.transform.rotation = this.locomotion.GetCurrentRotationWithoutSmooth();
					base.transform.position = this.locomotion.WorldPosition;
					this.rotationInit = true;
				}
			}
		}
	}

	public void Kill()
	{
		if (GameAudioManager.GetInstance())
		{
			GameAudioManager.GetInstance().StopMultipleAudio(AudioName.MoveCar, this);
		}
		// Audio is stopped before this check, so a protected car also goes silent.
		if (this.ignoreKillEvent)
		{
			return;
		}
		this.rotationInit = false;
		this.DeActiveInstance();
	}

	private void TargetInSight(Collider other)
	{
		this.OnTriggered();
	}

	[ContextMenu("Snap")]
	private void SnapWithSpline()
	{
		if (!this.spline.IsInitialized)
		{
			return;
		}
		Vector3 pos;
		// Finds the nearest point in the spline's local space, moves the car there, and keeps only
		// the yaw of the spline's orientation.
		float nearestPointTF = this.spline.GetNearestPointTF(this.spline.transform.InverseTransformPoint(base.transform.position), out pos, 0, -1);
		base.transform.position = this.spline.transform.TransformPoint(pos);
		Vector3 eulerAngles = this.spline.GetOrientationFast(nearestPointTF).eulerAngles;
		eulerAngles.x = (eulerAngles.z = 0f);
		base.transform.localRotation = Quaternion.Euler(eulerAngles);
	}

	public void StopMove()
	{
		this.startMove = false;
	}

	public void OnTriggered()
	{
		// Further triggers are ignored until StopMove or DeActiveInstance clears startMove.
		if (this.startMove)
		{
			return;
		}
		this.startMove = true;
		base.gameObject.SetActive(true);
		if (this.locomotion)
		{
			this.locomotion.Speed = this.defaultSpeed;
		}
		for (int i = 0; i < this.animators.Length; i++)
		{
			Animator animator = this.animators[i];
			animator.SetTrigger("StartMove");
		}
		ParticlePool.Instance.CreateFx(this.carFlickerPivot, this.carFlickerFx);
		if (GameAudioManager.GetInstance())
		{
			GameAudioManager.GetInstance().PlayMultipleAudio(AudioName.MoveCar, this);
		}
	}

	public void ActiveInstance()
	{
		// Before Start runs, nothing is reset. Start itself creates the first light effect.
		if (!this.started)
		{
			return;
		}
		this.rotationInit = false;
		this.locomotion.gameObject.SetActive(true);
		base.gameObject.SetActive(true);
		this.lightFx = GameElementController.Instance.PlayParticle(this.carLightFx, this.carLightPivot);
		for (int i = 0; i < this.animators.Length; i++)
		{
			Animator animator = this.animators[i];
			animator.ResetTrigger("StartMove");
			animator.Play("Idle", 0);
		}
	}

	public void DeActiveInstance()
	{
		base.transform.localPosition = this.originalPosition;
		base.transform.localRotation = this.originalRotation;
		this.startMove = false;
		base.gameObject.SetActive(false);
		if (this.lightFx)
		{
			GameElementController.Instance.StopParticle(this.lightFx);
			this.lightFx = null;
		}
	}

	public void RecycleParticle()
	{
		if (this.lightFx)
		{
			GameElementController.Instance.StopParticle(this.lightFx);
			this.lightFx = null;
		}
	}
}
