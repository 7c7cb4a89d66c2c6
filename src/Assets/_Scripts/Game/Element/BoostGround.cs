/*
 * Speed-boost strip for the player. When the player enters its trigger, it raises the player to
 * maxSpeed through StartSpeedUp if maxSpeed is above the player's MoveSpeedBake. On exit it calls
 * EndSpeedUp under the same test, and effectFail links the two so that a rejected entry also skips
 * the exit. It can damage the player once per activation and fires a "Find" animator trigger from
 * its sensor or OnTriggered. It is pooled: ActiveInstance resets the per-activation flags, Kill
 * returns it to the pool, and a PlayerBoost or PlayerSpecialSkill hit kills it.
 */
using DG.Tweening;
using Gravity.IxvoVia;
using Spine;
using UnityEngine;

//加速带
public class BoostGround : MonoBehaviour, IRecyclableInstance, ITriggeredGameElement, IJumpOverElement, IDamageable, IDynamicGroupElement
{
	public float maxSpeed;
	public float upSpeed;
	public float playerGravitySpeed;
	public int iterateNumber = 100;

	public LayerMask mask;
	public SensorController sensor;
	public bool attakable;
	public DamageArgs args;
	public bool bossBattleAcceleration;
	public Animator[] animators;
	public bool canJumpOver;
	public bool enableDebug;

	/// <summary>
	/// Written on every player entry and read on exit, so EndSpeedUp is never sent for an entry
	/// that was rejected.
	/// </summary>
	bool effectFail;
	bool hasUpdatedToTask;
	/// <summary>
	/// Both flags are cleared only in ActiveInstance, so the task count and the attack happen at
	/// most once per activation.
	/// </summary>
	bool hadAttacked;
	// Use this for initialization
	void Start()
	{
		if (sensor)
		{
			sensor.TriggerEnter += sensor_TriggerEnter;
		}
	}

	//毁坏
	public void Kill()
	{
		// Without a GameElementController the object is only deactivated instead of being returned
		// to the pool.
		if (GameElementController.Instance)
			GameElementController.Instance.pool.SetFreeObject(gameObject);
		else
			DeActiveInstance();
	}

	public void OnTriggered()
	{
		if (animators == null)
			return;
		foreach (var animator in animators)
		{
			animator.SetTrigger("Find");
		}
	}

	void sensor_TriggerEnter(Collider obj)
	{
		if (animators == null)
			return;
		foreach (var animator in animators)
		{
			animator.SetTrigger("Find");
		}
	}
	
	//接触盒子
	void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player"))
			return;
		var player = PlayerController.Instance;
		if (player.MoveType == PlayerController.PlayerMoveType.SpeedUp ||
			player.MoveType == PlayerController.PlayerMoveType.Boost)
		{
			// Example: a player boosting at 30 with maxSpeed 25 sets effectFail and returns, so
			// neither the speed-up nor the attack below runs.
			if (maxSpeed < player.MoveSpeed)
			{
				effectFail = true;
				return;
			}
		}
		effectFail = false;
		bool playerIsSpeedIncreasing = maxSpeed > player.MoveSpeedBake; //是否加速
		if (playerIsSpeedIncreasing)
		{
			PlayerController.Instance.StartSpeedUp(maxSpeed, bossBattleAcceleration, playerIsSpeedIncreasing, GenericAttackType.AccelerationAttack);
			UpdateDataToTask();
		}

		if (attakable && !hadAttacked)
		{
			var damageable = other.GetComponent<IDamageable>();
			if (damageable != null)
			{
				damageable.Damage(args);
			}
			// Set even when no IDamageable was found, so only the first player contact in each
			// activation tries to attack.
			hadAttacked = true;
		}
	}

	//离开盒子
	private void OnTriggerExit(Collider other)
	{
		if(!other.CompareTag("Player"))
			return;
		if (effectFail)
			return;
		var player = PlayerController.Instance;
		// Recomputed from current values, so EndSpeedUp is skipped if MoveSpeedBake has reached
		// maxSpeed during contact.
		bool playerIsSpeedIncreasing = maxSpeed > player.MoveSpeedBake; //如果和目前速度一致 ，则不加速
		if (!playerIsSpeedIncreasing)
		{
			return;
		}
		PlayerController.Instance.EndSpeedUp();
	}

	void UpdateDataToTask()
	{
		TaskViewModel taskViewModel = TaskViewModel.Instance;
		if(!taskViewModel || hasUpdatedToTask)
			return;
		taskViewModel.AddData(1f, KPIType.AcclerationZoneTimes);
		hasUpdatedToTask = true;
	}

	public void ActiveInstance()
	{
		hadAttacked = false;
		hasUpdatedToTask = false;
		gameObject.SetActive(true);
		if (animators == null)
			return;
		foreach (var animator in animators)
		{
			animator.Play("Idle", 0, 0);
		}
	}

	public void DeActiveInstance()
	{
		gameObject.SetActive(false);
	}

	public bool Damage(DamageArgs args)
	{
		if (args.attackType == GenericAttackType.PlayerBoost || args.attackType == GenericAttackType.PlayerSpecialSkill)
		{
			Kill();
			return true;
		}
		return false;
	}

    public GameObject Trigger => sensor.gameObject;

    public GameObject GameObject => gameObject;

    public bool CanJumpOver => canJumpOver;
}
