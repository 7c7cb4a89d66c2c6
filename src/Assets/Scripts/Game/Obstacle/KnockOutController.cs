/*
 * Throws an obstacle into the air when a bomb, boost or special-skill attack hits it, then
 * recycles it. Damage turns off colliders, removes linked instances, adds score and starts a timed
 * flight. Update's DoFloating then moves the object horizontally with growing speed, plus a height
 * taken from a curve. When the timer ends, ReleaseInstance kills the linked Obstacle or
 * MoveableCar and fires FloatingOver. ActiveInstance and DeActiveInstance reset the object for
 * pooled reuse, back to the local pose recorded in Start. Start must run before Damage, because it
 * creates the timer and the particle user list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class KnockOutController : MonoBehaviour, IMultipleElement, IRecyclableInstance, IDamageable
{
	public AnimationCurve curve;
	public float scale;
	public float forwardMaxSpeed = 10f;
	public float acceleration = 8f;
	public bool animateScale;
	public Vector3 targetScale;
	public float floatingTime;
	public Vector3 maxDirection;
	public Vector2 randomRange;
	public bool followPlayerSpeed;
	public bool forceForward;
	public float score = 1f;
	public float multiplier = 1f;
	public int elementCount = 1;
	[Header("Collide Fx")]
	public GameObject bombFx;
	public Vector3 offset;
	public Animator animator;
	public const int CoinNumber = 5;
	internal Action FloatingOver;
	internal bool ignoreDeactive;
	internal bool floating;
	internal bool ignoreAnimation;
	internal GroupKnockOutController owner;
	internal GameElementExtension laneSwitchComponent;
	private Vector3 startPostion;
	private float startY;
	private Timer floatingTimer;
	private float forwardSpeed;
	private Vector3 floatingForward;
	private Quaternion startRotation;
	private Obstacle obstacle;
	private MoveableCar moveableComponent;
	private JumpPointController jumpPointController;
	/// <summary>
	/// Set by PushEffectInstances. Each call replaces the earlier contents, and every entry is
	/// deactivated on a qualifying hit.
	/// </summary>
	private List<IRecyclableInstance> effectedInstances;
	private List<GameElementPoint> effectedDynamicInstances;
	private IParticleUser[] particleUsers;


	private void Start()
	{
		// Once normalized, maxDirection.x is the largest sideways component that CalculateForward
		// allows.
		maxDirection.Normalize();
		floatingTimer = new Timer(floatingTime);
		startPostion = base.transform.localPosition;
		startRotation = base.transform.localRotation;
		obstacle = GetComponentInChildren<Obstacle>();
		moveableComponent = GetComponent<MoveableCar>();
		jumpPointController = GetComponentInChildren<JumpPointController>();
		if (animator == null)
		{
			animator = GetComponent<Animator>();
		}
		if (laneSwitchComponent == null)
		{
			laneSwitchComponent = GetComponent<GameElementExtension>();
		}
		particleUsers = GetComponentsInChildren<IParticleUser>(true);
	}

	private void Update()
	{
		DoFloating();
	}

	public void PushEffectInstances(IEnumerable<IRecyclableInstance> instances)
	{
		if (effectedInstances == null)
		{
			effectedInstances = new List<IRecyclableInstance>();
		}
		else
		{
			effectedInstances.Clear();
		}
		effectedInstances.AddRange(instances);
	}

	public void PushEffectInstances(IEnumerable<GameElementPoint> instances)
	{
		if (effectedDynamicInstances == null)
		{
			effectedDynamicInstances = new List<GameElementPoint>();
		}
		else
		{
			effectedDynamicInstances.Clear();
		}
		effectedDynamicInstances.AddRange(instances);
	}

	public bool Damage(DamageArgs args)
	{
		// Any other attack type leaves the object as it is and returns false.
		if (args.attackType == GenericAttackType.GPEBombAttack || args.attackType == GenericAttackType.PlayerBoost || args.attackType == GenericAttackType.PlayerSpecialSkill)
		{
			if (laneSwitchComponent)
			{
				foreach (GameElementExtension.LaneSwitchItem laneSwitchItem in laneSwitchComponent.laneSwitchItems)
				{
					PlayerController.Instance.OverrideLaneSwitch(laneSwitchItem.overrideLaneSwitch, laneSwitchItem.overrideSegment, laneSwitchItem.overrideType);
				}
			}
			// Coins drop only when no group owner is set. Without an override count, the literal 5
			// (equal to CoinNumber) is used.
			if (owner == null && args.additionalEffect == AdditionalEffect.DropCoinAttack)
			{
				if (args.overrideDropNumber)
				{
					GameElementSplineMove.Instance.StartInstantiateModel(args.overridedNumber, false);
				}
				else
				{
					GameElementSplineMove.Instance.StartInstantiateModel(5, false);
				}
			}
			// These flags keep the Obstacle and the car alive through kills during the flight.
			// ReleaseInstance clears them before it kills both itself.
			if (obstacle)
			{
				obstacle.ignoreKillEvent = true;
			}
			if (moveableComponent)
			{
				moveableComponent.ignoreKillEvent = true;
				moveableComponent.StopMove();
			}
			if (effectedInstances != null)
			{
				foreach (IRecyclableInstance recyclableInstance in effectedInstances)
				{
					recyclableInstance.DeActiveInstance();
				}
			}
			if (effectedDynamicInstances != null)
			{
				foreach (GameElementPoint gameElementPoint in effectedDynamicInstances)
				{
					if (!(gameElementPoint.elementInstance == null))
					{
						gameElementPoint.elementInstance.Kill();
					}
				}
			}
			CalculateForward(args);
			// Setting y to zero keeps the direction horizontal, so all height comes from the
			// curve. The vector is not renormalized, so a steep direction from the attacker gives
			// slower horizontal travel.
			floatingForward.y = 0f;
			startY = base.transform.position.y;
			floating = true;
			forwardSpeed = forwardMaxSpeed;
			floatingTimer.Reset();
			// Colliders are turned off for the flight. ActiveInstance turns them back on.
			SetEnableColliders(false);
			if (animator && !ignoreAnimation)
			{
				animator.enabled = true;
				animator.SetTrigger("Rotate");
				// Evaluating at zero delta applies the Rotate trigger in this same frame.
				animator.Update(0f);
				StartCoroutine(PlayJumpOverAudio());
			}
			if (args.sender == PlayerController.Instance.gameObject)
			{
				UpdateDataToTask(args.attackType);
			}
			if (bombFx)
			{
				ParticlePool.Instance.CreateFx(bombFx, base.transform.position + offset, base.transform.rotation);
			}
			// Score is counted only when no group owner is set.
			if (owner == null)
			{
				Statistic();
			}
			if (jumpPointController)
			{
				jumpPointController.disableHint = true;
			}
			foreach (IParticleUser particleUser in particleUsers)
			{
				particleUser.RecycleParticle();
			}
			return true;
		}
		return false;
	}

	public void DoFloating()
	{
		if (!floating)
		{
			return;
		}
		floatingTimer.Update();
		Vector3 a = floatingForward * forwardSpeed * Time.deltaTime;
		float num = curve.Evaluate(floatingTimer.NormalizedTime) * scale;
		// The y step is absolute: it moves the object to startY plus the curve value. For example,
		// startY 0, a curve value of 0.5 and scale 4 give height 2, wherever the object was
		// before.
		a.y = startY + num - base.transform.position.y;
		if (followPlayerSpeed)
		{
			a += ((PlayerController.Instance) ? (PlayerController.Instance.MoveSpeed * PlayerController.Instance.transform.forward * Time.deltaTime) : Vector3.zero);
		}
		base.transform.position += a;
		// Speed grows linearly. With forwardMaxSpeed 10 and acceleration 8, it reaches 18 after
		// one second of flight.
		forwardSpeed += acceleration * Time.deltaTime;
		if (animateScale)
		{
			base.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, floatingTimer.NormalizedTime);
		}
		// The object is released before FloatingOver runs, so listeners find it already
		// deactivated unless ignoreDeactive is set.
		if (floatingTimer.IsEnd)
		{
			floatingTimer.Reset();
			floating = false;
			ReleaseInstance();
			if (FloatingOver != null)
			{
				FloatingOver();
			}
		}
	}

	private void CalculateForward(DamageArgs args)
	{
		if (forceForward)
		{
			floatingForward = PlayerController.Instance.transform.forward;
		}
		else
		{
			// By default the object flies away from the attacker, so args.sender must be non-null
			// here.
			floatingForward = (base.transform.position - args.sender.transform.position).normalized;
		}
		Quaternion quaternion = Quaternion.Euler(0f, UnityEngine.Random.Range(randomRange.x, randomRange.y), 0f);
		floatingForward = quaternion * floatingForward;
		if (!forceForward)
		{
			// A direction whose x goes past maxDirection.x on either side is replaced by
			// maxDirection, with x mirrored on the left side. For example, with maxDirection (0.6,
			// 0, 0.8), the direction (-0.9, 0, 0.43) becomes (-0.6, 0, 0.8).
			if (floatingForward.x > maxDirection.x)
			{
				floatingForward = maxDirection;
			}
			else if (floatingForward.x < 0f && floatingForward.x < -maxDirection.x)
			{
				floatingForward = maxDirection;
				floatingForward.x = -maxDirection.x;
			}
		}
	}

	private void ReleaseInstance()
	{
		// When ignoreDeactive is set, the object stays where it landed and its kill-guard flags
		// remain set.
		if (ignoreDeactive)
		{
			return;
		}
		if (obstacle)
		{
			obstacle.ignoreKillEvent = false;
		}
		if (moveableComponent)
		{
			moveableComponent.ignoreKillEvent = false;
		}
		DeActiveInstance();
		if (owner != null && owner.obstacle)
		{
			owner.obstacle.Kill();
		}
		else if (obstacle)
		{
			obstacle.Kill();
		}
		if (moveableComponent)
		{
			moveableComponent.Kill();
		}
	}

	private void SetEnableColliders(bool enable)
	{
		// Inactive children are included, so colliders under disabled objects are switched too.
		Collider[] componentsInChildren = base.GetComponentsInChildren<Collider>(true);
		foreach (Collider collider in componentsInChildren)
		{
			collider.enabled = enable;
		}
	}

	private void UpdateDataToTask(GenericAttackType attackType)
	{
		TaskViewModel instance = TaskViewModel.Instance;
		if (instance)
		{
			switch (attackType)
			{
			// A boost kill adds to both the boost KPI and the general broken-obstacle KPI. Every
			// other type adds to the general one only.
			case GenericAttackType.PlayerBoost:
				instance.AddData(1f, Gravity.IxvoVia.KPIType.BoostBrokenObstacle);
				break;
			}
			instance.AddData(1f, Gravity.IxvoVia.KPIType.BrokenObstacle);
		}
	}

	public void ActiveInstance()
	{
		SetEnableColliders(true);
		floating = false;
		base.gameObject.SetActive(true);
		if (jumpPointController)
		{
			jumpPointController.disableHint = false;
		}
		if (animator)
		{
			animator.enabled = true;
			animator.Play("GPENormal", 0, 0f);
			animator.Update(0f);
			animator.ResetTrigger("Rotate");
		}
		// The multiplier is reset so a value set during the previous use does not scale the next
		// Statistic call.
		multiplier = 1f;
	}

	public void DeActiveInstance()
	{
		base.gameObject.SetActive(false);
		if (animator && animator.isInitialized)
		{
			animator.Play("GPENormal", 0, 0f);
			animator.Update(0f);
			animator.enabled = true;
			animator.ResetTrigger("Rotate");
		}
		// Restores the local pose recorded in Start, undoing the position and scale changes from
		// the flight.
		base.transform.localPosition = startPostion;
		base.transform.localScale = Vector3.one;
		base.transform.localRotation = startRotation;
	}

	public void ResetTransform()
	{
		base.transform.localPosition = startPostion;
		base.transform.localScale = Vector3.one;
		base.transform.localRotation = startRotation;
	}

	private void Statistic()
	{
		GameData instance = GameData.Instance;
		if (instance)
		{
			GameDataSourceModel dataSource = instance.dataSource;
			float floatParameter = dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.DamageObstacleExtraScore);
			// Score gains the flat extra-score parameter plus the converted score times
			// multiplier. AddScoreItem, however, receives only the flat parameter, cut to an int.
			instance.Score += floatParameter + GameData.CalculateFloatScore(score * multiplier);
			float floatParameter2 = dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.DamageObstacleExtraCoin);
			instance.GoldNumber += floatParameter2;
			ScoreAddController.Instance.AddScoreItem((int)floatParameter);
			ScoreAddController.Instance.AddCoinItem((int)floatParameter2);
		}
	}

	public int ElementCount
	{
		get
		{
			return elementCount;
		}
	}

	public GameObject GameObject
	{
		get
		{
			return base.gameObject;
		}
	}

	private System.Collections.IEnumerator PlayJumpOverAudio()
	{
		yield return new WaitForSeconds(0.2f);
		if (GameAudioManager.GetInstance())
		{
			GameAudioManager.GetInstance().PlaySingleAudio(AudioName.PuffBomb);
		}
	}
}
