/*
 * Lane-bound flying enemy driven by a hierarchical state machine whose eight states are built in
 * Awake and reference the owner's fields directly. Init resets it for each spawn and places it on
 * the spline. Player contact moves Idle to Forward, the attack sensor starts AttackState, which
 * fires one bullet, and the lane sensor starts a timed side move. Damage lowers hp; when hp
 * reaches zero, Statistic pays out rewards and DeadState waits deathConfig.duration before
 * spawning an effect and recycling through EnemySpawner.
 */
using DG.Tweening;
using Gravity.IxvoVia;
using System.Collections.Generic;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

//飞行怪物
public class FlyingEnemy : MonoBehaviour, ISlicableTarget, IEnemy,IAnimationOffset, IMoveable, IDamageable, IDynamicGroupElement
{
	/// <summary>
	/// Death is bound to animator layer 2 and Attack and Find to layer 1 in Start; FindState polls
	/// FindTagHash to know when the find animation has ended.
	/// </summary>
	private static readonly int DeathTagHash = Animator.StringToHash("Death");
	private static readonly int AttackTagHash = Animator.StringToHash("Attack");
	private static readonly int FindTagHash = Animator.StringToHash("Find");

	/// <summary>
	/// DeadState reads duration for its timer, plays deadFx on entry, and spawns fxPrefab at offset
	/// from the enemy when the timer ends.
	/// </summary>
	[System.Serializable]
	public class DeathConfig
	{
		public AnimationCurve speedCurve;
		public float duration;
		public float scaleY;
		public ParticleSystem deadFx;
		public float delayTime;
		public GameObject fxPrefab;
		public Vector3 offset;

		public DeathConfig()
		{
			duration = 1;
			scaleY = 1f;
			speedCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		}
	}
    /// <summary>
    /// 他人任务类型
    /// </summary>
	public KPIType[] connectTaskType;
    /// <summary>
    /// 自身任务类型
    /// </summary>
	public KPIType[] sliceTaskType;

	/// <summary>
	/// The setter ignores assignments equal to the current value.
	/// </summary>
	public float HpFillAmount
	{
		get { return hpFillAmount; }
		set
		{
			if (hpFillAmount == value)
				return;
			hpFillAmount = value;
		}
	}

	/// <summary>
	/// Example: assigning 5 when hpTotal is 10 sets the fill to 0.5, and a zero hpTotal gives 1.
	/// Damage subtracts from the field directly, so this recompute runs only through the property.
	/// </summary>
	public float HP
	{
		get { return hp; }
		set
		{
			if (hp == value)
				return;
			hp = value;
			HpFillAmount = hpTotal == 0 ? 1f : Mathf.Clamp01(hp / hpTotal);
		}
	}

	public float Score { get { return score; } set { score = value; } }
	public float FeverEnergy { get { return feverEnergy; } set{ if (feverEnergy == value)
				return;
			feverEnergy = value;} }
	public float Exp { get { return exp; } set {  if (exp == value)
				return;
			exp = value;} }
	public bool IsDead { get { return isDead; } }

	public bool IsPreparingAttack { get { return isPreparingAttack; } }

	public LaneLocomotion locomotion;
	public AttackBox attackBox;
	public SensorController attackSensor;
	public SensorController switchLaneSensor;
    
	public GameObject bulletPrefab;
	public Transform shootPoint;
	public GameObject hitFx;
    public DeathConfig deathConfig;
	public Animator findAnimator;

	public EnemyInfoItem enemyInfo;
	public bool enableDebug;


	/// <summary>
	/// x is the time after entering AttackState at which the single shot fires, and y is the time
	/// at which the state returns to Idle.
	/// </summary>
	public Vector2 attackValidRange = new Vector2(0f, 0.8f);
	/// <summary>
	/// Range in degrees of random yaw added to the player's forward direction when this enemy dies.
	/// </summary>
	public Vector2 damageDirectionRange = new Vector2(-15, 15);

	public float score = 10f;
	public float hp = 10f;
	public float feverEnergy = 10f;
	public float exp = 1;
	
	public float gravitySpeed = -10f;
	public float backSpeed = 2f;
	public float backDuration = 1f;
    public float moveDuration = 1f;
    public float moveSpeed = -1f;
	/// <summary>
	/// Turned on only while in AttackState; FaceRotation reads it.
	/// </summary>
	internal bool enableAutoRotation;
	internal Transform target;

	bool isDead;
	float hpTotal;
	/// <summary>
	/// Decides whether FindState continues into ForwardState or falls back to IdleState.
	/// </summary>
	bool canMove;
	bool rotationInit;
	EenemySwitchDirection switchLane;
	/// <summary>
	/// Records an attack request that arrived during a lane switch; IdleState consumes it.
	/// </summary>
	bool pendingAttackEvent;
	Vector3 damageDirection;
	Animator animator;
	CharacterController characterController;

	HierarchicalStateMachine hsm;
	AnimatorStateController animatorStateController;
	Material material;

	/// <summary>
	/// True from entering AttackState until the shot is attempted.
	/// </summary>
	bool isPreparingAttack;

	float animationOffset;

	//怪物初始化
	public void Init(InitConfig config)
	{
		// Overwrites any values set in the inspector, so killing this enemy always reports
		// KillFlyingEnemy and KillEnemy.
		connectTaskType = new KPIType[] { KPIType.KillFlyingEnemy, KPIType.KillEnemy };

		pendingAttackEvent = false;
		isDead = false;
		rotationInit = false;
		
		locomotion.Init(config.curvySpline, config.position);
		locomotion.UpdateLocomotion();
		var pos = locomotion.WorldPosition;
		// Horizontal placement comes from the spline, while the height keeps the configured y.
		pos.y = config.position.y;
		transform.position = pos;

		attackBox.SetEnable(false);
		switchLaneSensor.SetEnable(true);

		// The current hp becomes the full value for fill ratios, so HP must already be at full
		// when Init runs; for example, hp 10 gives hpTotal 10.
		hpTotal = HP;
		hpFillAmount = 1f;
		UpdateInfoDisplay(false);

		// Forces IdleState regardless of the state left over from a previous life.
		hsm.ChangeState("IdleState");
	}
	float hpFillAmount;

    public AttackBox CurrentAttackBox { get { return attackBox; } }


	/// <summary>
	/// Uses the character controller's center, not the pivot.
	/// </summary>
	public Vector3 CurrentPosition { get { return transform.position + characterController.center; } }
	public bool IsValidTarget { get { return !IsDead; } }
	public LaneLocomotion Locomotion { get {return locomotion;} }

	//击杀更新任务
	#region Task Channel
    public void UpdateSliceDeadTask()
    {
		TaskViewModel taskViewModel = TaskViewModel.Instance;
		if (!taskViewModel)
			return;
		foreach (KPIType type in sliceTaskType)
        {
			taskViewModel.AddData(1f, type);
		}
    }
	#endregion

	public bool IsMoving { get { return false; } }

	public bool CanMove
	{
		set
		{
			canMove = value;
		}
	}

	public EenemySwitchDirection SwitchLane
	{
		set
		{
			switchLane = value;
			// The lane sensor listens only when a switch direction is set.
			switchLaneSensor.SetEnable(switchLane != EenemySwitchDirection.None);
		}
	}

	//怪物被攻击
	public bool Damage(DamageArgs args)
	{
		// Hits are ignored while dead or retreating, and the method returns false.
		if (isDead || hsm.CurrentStateName == "BackState")
			return false;

		if (enableDebug)
			Debug.Log("Damage", gameObject);

		hp -= args.damagePoint;
		UpdateInfoDisplay(true);
		animator.Play("EnemyHurt", 3);

		// Statistic runs before isDead is set, so rewards are paid once on the killing hit; later
		// hits return early.
		if (hp <= 0f)
		{
			Statistic();
			isDead = true;
			damageDirection = PlayerController.Instance.transform.forward;
			// Example: with the default range of -15 to 15, a roll of 10 rotates the player's
			// forward direction by 10 degrees around y.
			var randomDir = Random.Range(damageDirectionRange.x, damageDirectionRange.y);
			var angleQuaternion = Quaternion.Euler(0, randomDir, 0);
			damageDirection = (angleQuaternion) * damageDirection;

			var audioManager = GameAudioManager.GetInstance();
			if (audioManager)
			{
			}

			// 创建死亡效果
			ParticlePool.Instance.CreateFx(hitFx, transform.position + characterController.center, transform.rotation);
			// 切换到死亡状态
			hsm.ChangeState("DeadState");
		}
		else
		{
			// 创建受伤效果
			ParticlePool.Instance.CreateFx(hitFx, transform.position + characterController.center, transform.rotation);
		}

		return true;
	}

	void Awake()
    {
		// Awake gathers the components and subscribes to the sensors before any Init call, which
		// relies on the state machine built here.
		animator = GetComponentInChildren<Animator>();
		animatorStateController = GetComponentInChildren<AnimatorStateController>();
		characterController = GetComponent<CharacterController>();
		// Uses the shared material of the first renderer found under the animator.
		material = animator.GetComponentInChildren<Renderer>().sharedMaterial;
		attackSensor.TriggerEnter += OnTargetInsight;
		switchLaneSensor.TriggerEnter += DoChangeLane;
		hsm = new HierarchicalStateMachine(enableDebug, gameObject);
		var states = new List<IState>();
        states.Add(new IdleState(this, hsm));
        states.Add(new BackState(this, hsm));
        states.Add(new DeadState(this, hsm));
        states.Add(new AttackState(this, hsm));
        states.Add(new FindState(this, hsm));
        states.Add(new ForwardState(this, hsm));
        states.Add(new SideLeftState(this, hsm));
        states.Add(new SideRightState(this, hsm));
        hsm.Init(states, "IdleState");
	}

	void Start()
	{
		animatorStateController.BindTagLayer(DeathTagHash, 2);
		animatorStateController.BindTagLayer(AttackTagHash, 1);
		animatorStateController.BindTagLayer(FindTagHash, 1);
	}

	void Update()
    {
        hsm.Update();

		// Keeps advancing locomotion until it finishes initializing, even in states that do not
		// move.
		if (locomotion.WaitInit)
		{
			locomotion.UpdateLocomotion();
		}
    }

	private void InitRotation()
	{
		//设置初始朝向
		if (!rotationInit && locomotion && !locomotion.WaitInit && locomotion.CurrentSpline && locomotion.CurrentSpline.IsInitialized)
		{
			transform.rotation = locomotion.GetCurrentRotationWithoutSmooth();
			rotationInit = true;
		}
	}

	private void UpdateInfoDisplay(bool enableFill)
	{
		if (enemyInfo == null)
			return;
		// Example: hp 7.6 of 10 shows HP 8 with a fill of 0.76; the panel is shown only when
		// enableFill is true and is always hidden at zero hp.
		if (hp > 0)
		{
			enemyInfo.HP = Mathf.RoundToInt(hp);
			enemyInfo.FillAmount = Mathf.Clamp01(hp / hpTotal);
			enemyInfo.gameObject.SetActive(enableFill);
		}
		else
			enemyInfo.gameObject.SetActive(false);
	}


	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			// Contact starts the forward move only from Idle, so it does not interrupt other
			// states.
			if (hsm.CurrentStateName == "IdleState")
				hsm.ChangeState("ForwardState");
		}
	}

	void OnFindTarget(Collider obj)
	{
		if (hsm.In("IdleState"))
			hsm.ChangeState("FindState");
	}

	//视线内
	void OnTargetInsight(Collider other)
	{
		// No attack starts while the player is boost-moving.
		if (PlayerController.Instance.IsBoostMoving)
			return;
		if (hsm.In("DeadState", "AttackState"))
			return;
		// During a lane switch the target is stored and the attack is deferred; IdleState starts
		// it once the side timer ends.
		if (hsm.In("SideLeftState", "SideRightState"))
		{
			target = other.transform;
			pendingAttackEvent = true;
			return;
		}

		target = other.transform;
		hsm.ChangeState("AttackState");
	}

	void FaceRotation()
	{
		if (enableAutoRotation && !hsm.In("BackState") && target)
		{
			var dir = target.position - transform.position;
			dir.y = 0;
			// Forward is set opposite to the flattened direction to the target; for a target along
			// +z the enemy's forward becomes -z.
			transform.forward = -dir.normalized;
		}
	}

	//更新任务
	#region Task Channel
	private void UpdateTaskData()
	{ 
		TaskViewModel taskViewModel = TaskViewModel.Instance;
		if (!taskViewModel)
			return;
		foreach (KPIType type in connectTaskType)
		{
			taskViewModel.AddData(1f, type);
		}
	}
	#endregion

	//切换车道
	void DoChangeLane(Collider other)
	{
		if (switchLane == EenemySwitchDirection.None)
			return;
	
		// The sensor is turned off even when no neighbouring spline exists, so each activation of
		// the sensor allows one attempt.
		switchLaneSensor.SetEnable(false);
		if (locomotion.CurrentLane.leftSpline && switchLane == EenemySwitchDirection.Left)
		{
			locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Left);
			hsm.ChangeState("SideLeftState");
		}
		else if (locomotion.CurrentLane.rightSpline && switchLane == EenemySwitchDirection.Right)
		{
			locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Right);
			hsm.ChangeState("SideRightState");
		}
	}

	void UpdateTransform()
	{
		if (locomotion.WaitInit)
		{
			locomotion.UpdateLocomotion();
		}

		Vector3 deltaPosition = Vector3.zero;
		Vector3 oldPosition = transform.position;
		Locomotion.deltaTime = Time.deltaTime;
		Locomotion.UpdateLocomotion();
		deltaPosition = Locomotion.WorldPosition - oldPosition;
		// Only horizontal movement is applied; the height is left to the character controller's
		// current position.
		deltaPosition.y = 0;
		characterController.Move(deltaPosition);
	}

	public void Kill()
	{
		// The scale is restored before the object goes back to the spawner's pool.
		transform.localScale = Vector3.one;
		EnemySpawner.Instance.RecycleEnemy(gameObject);
	}

	public void Statistic()
	{
		var drop = GetComponent<DropController>();
		if (drop)
		{
			drop.Drop();
		}
		var gameData = GameData.Instance;
		if (gameData)
		{
			var finalScore = Score;
			// Example: with Score 10 and a passing roll, 20 goes to CalculateFloatScore and the
			// popup shows +10.
			if (GameDataSourceModel.TestPropbilty(gameData.dataSource.GetFloatParameter(ModifyDataType.FlyEnemyDoubleScore)))
			{
				finalScore *= 2;
				ScoreAddController.Instance.AddScoreItem(Mathf.RoundToInt(Score),string.Format("+{0}", Mathf.RoundToInt(Score)));
			}
			GameData.Instance.Score+= GameData.CalculateFloatScore(finalScore);
			gameData.Exp += Exp;
			float finalCoin = gameData.dataSource.GetFloatParameter(ModifyDataType.KillEnemyExtraCoin);
			gameData.GoldNumber += finalCoin;

			if (ScoreAddController.Instance)
			{
				ScoreAddController.Instance.AddCoinItem((int)finalCoin);
			}

			
			var skill = PlayerController.Instance ? PlayerController.Instance.skillManager.mechaSkill : null;
			if (skill)
			{
				float coolDownTime = gameData.dataSource.GetFloatParameter(ModifyDataType.KillEnemySkillCoolDown);
				// Each kill shortens the mecha skill's cooldown by the configured amount when that
				// skill exists.
				skill.ApplyCoolDownTime(coolDownTime);
			}
			
		}
		PlayerController.Instance.skillManager.AddEnergy(feverEnergy);
		GameElementSplineMove.Instance.OnCollectEnergy(transform.position);
        UpdateTaskData();
	}

	#region 动画偏移量
	public void SetAnimationOffset(float offset)
	{
		// IdleState uses this as the normalized start time of the Idle clip.
		animationOffset = offset;
	}
	#endregion

	//滑铲任务记录：击杀敌人
    #region Task Channel (暂无)
    public void UpdateSlideTask()
    {
        TaskViewModel taskViewModel = TaskViewModel.Instance;
        if (!taskViewModel)
            return;

        if (taskViewModel && IsDead)
        {
        }
    }
    #endregion

    #region States
    class IdleState : State<FlyingEnemy>
	{
		public IdleState(FlyingEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
		{
		}

		public override void OnEnter()
		{
			owner.animator.Play("Idle", 0, owner.animationOffset);
		}

		public override void Update()
		{
			Vector3 deltaPosition = new Vector3(0, 0, 0) * Time.deltaTime;
			owner.characterController.Move(deltaPosition);
			// Picks up an attack deferred by OnTargetInsight during a lane switch.
			if (owner.pendingAttackEvent)
			{
				owner.pendingAttackEvent = false;
				hsm.ChangeState("AttackState");
			}
		}
	}

	class SideLeftState : State<FlyingEnemy>
	{
		Timer timer;

		public SideLeftState(FlyingEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
		{
			// The duration is read once, when the state is built in Awake; later changes to
			// switchDuration are not seen.
			timer = new Timer(owner.locomotion.switchDuration);
		}

		public override void OnEnter()
		{
			timer.Reset();
			owner.animator.Play("Move_L", 1);
		}

		public override void Update()
		{
			timer.Update();
			if (timer.IsEnd)
				hsm.ChangeState("IdleState");

			// The transform still moves on the frame the timer ends, after the state change is
			// requested.
			owner.UpdateTransform();
		}
	}

	class SideRightState : State<FlyingEnemy>
	{
		Timer timer;

		public SideRightState(FlyingEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
		{
			timer = new Timer(owner.locomotion.switchDuration);
		}

		public override void OnEnter()
		{
			timer.Reset();
			owner.animator.Play("Move_R", 1);
		}

		public override void Update()
		{
			timer.Update();
			if (timer.IsEnd)
				hsm.ChangeState("IdleState");

			owner.UpdateTransform();
		}
	}

    class BackState : State<FlyingEnemy>
    {
        Timer timer;

        public BackState(FlyingEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.backDuration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            // The animator's Speed parameter is -1 while retreating and is reset to 0 on exit.
            owner.animator.SetInteger("Speed", -1);
        }

		public override void OnExit()
		{
			owner.animator.SetInteger("Speed", 0);

		}

		public override void Update()
        {
            timer.Update();
            // CharacterController.Move takes a world-space offset, so the retreat is along world
            // +z, not the enemy's own facing.
            var deltaPosition = new Vector3(0, 0, owner.backSpeed)*Time.deltaTime;
            owner.characterController.Move(deltaPosition);
            if (timer.IsEnd)
                hsm.ChangeState("IdleState");
        }
    }

    class HurtState : State<FlyingEnemy>
    {
        public HurtState(FlyingEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }
    }

    class ForwardState : State<FlyingEnemy>
    {
        Timer timer;

        public ForwardState(FlyingEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.moveDuration);
        }


        public override void Update()
        {
            timer.Update();
			owner.UpdateTransform();
			if (timer.IsEnd)
				hsm.ChangeState("IdleState");
        }

		public override void OnEnter()
		{
			timer.Reset();
			// The lane speed is non-zero only for the duration of this state; OnExit sets it back
			// to 0.
			owner.Locomotion.Speed = owner.moveSpeed;
		}

		public override void OnExit()
		{
			owner.Locomotion.Speed = 0f;
		}
		
    }

    class FindState : State<FlyingEnemy>
    {
        public FindState(FlyingEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.animator.SetTrigger("Find");
			if (owner.findAnimator)
			{
				owner.findAnimator.gameObject.SetActive(true);
				owner.findAnimator.SetTrigger("Find");
			}
		}

        public override void Update()
        {
            // Waits until the Find-tagged animation on layer 1 has ended.
            if (owner.animatorStateController.IsExit(FindTagHash))
            {
				if (owner.canMove)
					hsm.ChangeState("ForwardState");
				else
					hsm.ChangeState("IdleState");
			}
        }
        public override void OnExit()
        {
			if (owner.findAnimator)
			{
				owner.findAnimator.ResetTrigger("Find");
				owner.findAnimator.gameObject.SetActive(false);
			}
		}
    }

    class AttackState : State<FlyingEnemy>
	{
		float timer;


		public AttackState(FlyingEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
		{
		}

		public override void OnEnter()
		{
			timer = 0;
			owner.animator.SetTrigger("Attack");
			owner.attackBox.SetEnable(false);
			// The sensor is off for the whole attack so it cannot retrigger; OnExit turns it back
			// on.
			owner.attackSensor.SetEnable(false);
			owner.enableAutoRotation = true;
			owner.isPreparingAttack = true;
		}

		public override void Update()
		{
			timer += Time.deltaTime;
			// Only one shot per entry; with the defaults 0 and 0.8, it fires on the first frame
			// and returns to Idle after 0.8 seconds.
			if (timer > owner.attackValidRange.x && owner.isPreparingAttack)
			{
				owner.isPreparingAttack = false;
				Shoot();
			}
			if (timer > owner.attackValidRange.y)
			{
				hsm.ChangeState("IdleState");
			}
		}

		public override void OnExit()
		{
			owner.attackSensor.SetEnable(true);
			owner.attackBox.SetEnable(false);
			owner.enableAutoRotation = false;
			owner.target = null;
		}
		void Shoot()
		{
			// A skipped shot is not retried, because isPreparingAttack has already been cleared.
			if (PlayerController.Instance.IsBoostMoving)
				return;
            GameObject goBullet = GameElementController.Instance.GetFreeObject(owner.bulletPrefab);
            TargetLockBullet bullet = goBullet.GetComponent<TargetLockBullet>();
            // The bullet receives the target, the muzzle transform and the player's current move
            // speed.
            bullet.InitBullet(owner.target, owner.shootPoint, PlayerController.Instance.MoveSpeed);
            if (GameAudioManager.GetInstance())
			{
				GameAudioManager.GetInstance().PlaySingleAudio(AudioName.ShootEnemy);
			}
			
		}
	}

	class DeadState : State<FlyingEnemy>
	{
		Timer timer;
		bool fxCreated;

		public DeadState(FlyingEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
		{
			// The death duration is read once, when the state is built.
			timer = new Timer(owner.deathConfig.duration);
		}

		public override void OnEnter()
		{
			timer.Reset();
			owner.attackBox.SetEnable(false);
			owner.animator.SetTrigger("Die");

			var deathConfig = owner.deathConfig;
			ParticleSystemPlayHelper.PlayFx(deathConfig.deadFx, true); 
			fxCreated = false;
		}

		public override void Update()
		{
			timer.Update();

			if (timer.IsEnd)
			{
				if (owner.deathConfig.fxPrefab)
				{
					GameObject go = ParticlePool.Instance.CreateFx(owner.deathConfig.fxPrefab, owner.transform.position + owner.deathConfig.offset, Quaternion.identity);
				}
				// Runs after the death effect is spawned, handing the enemy back to EnemySpawner.
				owner.Kill();
			}
		}
	}
	#endregion
}
