/*
 * Drives an enemy that only dies to the player's QTE, skill or special-skill attacks, and that
 * takes part in a counter exchange. Awake builds a hierarchical state machine with Idle, Find,
 * Attack, Hurt and Dead states. It also hooks the sensor, so a target seen while in Idle plays the
 * Find sequence. Find and Attack go back to Idle once their tagged animation exits. The counter
 * system calls OnCounterEnd, which moves to Attack on success or to Hurt on failure, and Hurt
 * moves on to Dead when its timer runs out. Damage stores the player's forward vector in
 * damageDirection, and Dead pushes the body along it before handing the object to the spawner.
 * Init must run on each reuse to reset flags, locomotion and state.
 */
using System.Collections.Generic;
using DevTools;
using Gravity.IxvoVia;
using UnityEngine;

public class CounterEnemy : MonoBehaviour, ISupportCounter, IEnemy, IDamageable
{
    /// <summary>
    /// Tuning for the death push. The curve is sampled over duration seconds and scaled by scaleY
    /// to give the speed along the damage direction, and gravitySpeed adds a constant vertical
    /// speed.
    /// </summary>
    [System.Serializable]
    public class DeathConfig
    {
        /// <summary>
        /// The defaults give a one-second push whose strength eases from 0 to full.
        /// </summary>
        public DeathConfig()
        {
            duration = 1f;
            scaleY = 1f;
            speedCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        }

        public AnimationCurve speedCurve; // 移动曲线/力度
        public float duration; // 持续时间
        public float scaleY;
        public float gravitySpeed; // 下落速度
        public ParticleSystem deadFx; // 死亡特效
        public GameObject fxPrefab; // 死亡特效
        public Vector3 offset;
    }

    /// <summary>
    /// Animator tag hashes that Start binds to layer 1, so the Attack and Find states can poll
    /// IsExit with them.
    /// </summary>
    private static readonly int AttackTagHash = Animator.StringToHash("Attack");
    private static readonly int FindTagHash = Animator.StringToHash("Find");
    private static readonly int HurtTagHash = Animator.StringToHash("Hurt");
    /// <summary>
    /// Offset passed to the big coin explode when a QTE kills this enemy.
    /// </summary>
    public Vector3 wreckOffset = new Vector3(0, 0, 2);

    /// <summary>
    /// UpdateTaskData adds one unit to each KPI type listed here.
    /// </summary>
    public KPIType[] connectTaskType;
    public LaneLocomotion locomotion;
    public SensorController sensor;
    public AttackBox attackBox;
    public Animator findAnimator;
    public float hitFxSpanTime;
    public DeathConfig deathConfig;
    [Header("Base Value Config")]
    public float hp;
    public float feverEnergy;
    public float score;
    public float exp;
    public int counterMaxCount;
    public float counterTimeSpan;
    public ParticleSystem counterLeftHitFx;
    public ParticleSystem counterRightHitFx;
    public bool enableDebug;

    /// <summary>
    /// Written from outside through IsCountered; this class clears it only in Init.
    /// </summary>
    bool isCountered;
    /// <summary>
    /// Stays false until the locomotion spline is ready. Until then InitRotation keeps stepping
    /// locomotion each frame, and once it is set the rotation has been snapped a single time.
    /// </summary>
    private bool rotationInit;
    /// <summary>
    /// Set by the first accepted Damage so later hits are refused, and cleared in Init.
    /// </summary>
    private bool isDead;

    public IDamageable DamageInstance
    {
        get { return this; }
    }

    public int CounterMaxCount
    {
        get { return counterMaxCount; }
    }

    public float CounterTimeSpan
    {
        get { return counterTimeSpan; }
    }

    public float HP
    {
        get { return hp; }
        set
        {
            if (hp == value)
            {
                return;
            }
            hp = value;
        }
    }

    public float Score
    {
        get { return score; }
        set { score = value; }
    }

    public float FeverEnergy
    {
        get { return feverEnergy; }
        set { feverEnergy = value; }
    }

    public float Exp
    {
        get { return exp; }
        set { exp = value; }
    }

    public bool IsDead
    {
        get { return isDead; }
    }

    private Vector3 damageDirection;
    /// <summary>
    /// Length in seconds of the Hurt state. Hurt divides by it to get its progress, so it must stay
    /// above zero.
    /// </summary>
    public float counterAttackTime = 2f;

    private Animator animator;
    private AnimatorStateController animatorStateController;
    private CharacterController characterController;
    private HierarchicalStateMachine hsm;

    public AttackBox CurrentAttackBox
    {
        get { return attackBox; }
    }

    public bool IsPreparingAttack
    {
        get
        {
            return false;
        }
    }

    public bool IsCountered
    {
        get { return isCountered; }
        set { isCountered = value; }
    }

    /// <summary>
    /// Tells the counter system that this enemy is countered with a slide input.
    /// </summary>
    public CounterInputType InputType
    {
        get { return CounterInputType.Slide; }
    }

    public void OnCounterStart()
    {
    }

    /// <summary>
    /// Called when a counter exchange ends: success plays this enemy's attack, and failure plays
    /// the hurt sequence, which ends in death.
    /// </summary>
    public void OnCounterEnd(bool success)
    {
        if (success)
        {
            // 反击成功
            hsm.ChangeState("AttackState", true);
        }
        else
        {
            // 反击失败
            hsm.ChangeState("HurtState", true);
        }
    }

    /// <summary>
    /// Returns true only for a killing hit. The enemy must be alive, the sender tagged Player, and
    /// the attack type QTE, skill or special skill. Any other hit returns false and changes
    /// nothing. HP is not checked, so one accepted hit is lethal.
    /// </summary>
    public bool Damage(DamageArgs args)
    {
        // 排除已经死亡的敌人
        if (isDead)
        {
            return false;
        }

        if (!args.sender.CompareTag("Player"))
        {
            return false;
        }

        //只接受QTE,技能清怪,特殊技能清怪
        if (args.attackType != GenericAttackType.PlayerQTE &&
            args.attackType != GenericAttackType.PlayerSkill &&
            args.attackType != GenericAttackType.PlayerSpecialSkill)
        {
            return false;
        }

		//如果是玩家QTE攻击，需要存储金币
		if(args.attackType == GenericAttackType.PlayerQTE)
		{
			GameElementSplineMove.Instance.ApplyBigCoinExplode(wreckOffset, PlayerController.Instance.transform,true);
		}

        // DeadState pushes the body along the direction the player is facing.
        damageDirection = PlayerController.Instance.transform.forward;
        // Set before the state change so that any hit landing during the death sequence is
        // refused.
        isDead = true;
        hsm.ChangeState("DeadState", true);

        var gameAudio = GameAudioManager.GetInstance();
        if (gameAudio)
        {
        }

        return true;
    }

    public void UpdateSlideTask()
    {
        TaskViewModel viewModel = TaskViewModel.Instance;

        if (!viewModel)
        {
            return;
        }
        if (IsDead)
        {
        }
    }

    /// <summary>
    /// Prepares a pooled instance for reuse. It restarts locomotion on the given spline at the
    /// given position with speed 1, disarms the attack box and re-arms the sensor so Find can
    /// trigger again. It then returns to Idle, and clearing rotationInit makes the next Update snap
    /// the rotation onto the new spline.
    /// </summary>
    public void Init(InitConfig config)
    {
        rotationInit = false;
        locomotion.Speed = 1f;
        locomotion.Init(config.curvySpline, config.position);
        locomotion.ignoreDirection = true;
        transform.position = config.position;
        isDead = false;
        attackBox.SetEnable(false);
        sensor.SetEnable(true);
        isCountered = false;

        hsm.ChangeState("IdleState", true);
    }

    /// <summary>
    /// Builds the state machine before Start, Init or any sensor event can call ChangeState, and
    /// starts it in IdleState.
    /// </summary>
    private void Awake()
    {
        sensor.TriggerEnter += OnFindTarget;
        animator = GetComponentInChildren<Animator>();
        animatorStateController = GetComponentInChildren<AnimatorStateController>();
        characterController = GetComponent<CharacterController>();
        hsm = new HierarchicalStateMachine(enableDebug, gameObject);
        List<IState> states = new List<IState>();
        states.Add(new IdleState(this, hsm));
        states.Add(new AttackState(this, hsm));
        states.Add(new FindState(this, hsm));
        states.Add(new DeadState(this, hsm));
        states.Add(new HurtState(this, hsm));
        hsm.Init(states, "IdleState");
    }

    private void Start()
    {
        // Attack and Find poll IsExit with these hashes to know when their layer-1 animation has
        // finished.
        animatorStateController.BindTagLayer(AttackTagHash, 1);
        animatorStateController.BindTagLayer(FindTagHash, 1);
        animatorStateController.BindTagLayer(HurtTagHash, 1);
    }

    private void Update()
    {
        // Rotation is settled before the state machine runs each frame.
        InitRotation();
        hsm.Update();
    }

    /// <summary>
    /// Only reacts in Idle. The sensor is turned off, so the find sequence plays once until Init
    /// turns it on again.
    /// </summary>
    private void OnFindTarget(Collider obj)
    {
        if (hsm.In("IdleState"))
        {
            sensor.SetEnable(false);
            hsm.ChangeState("FindState", true);
        }
    }

    /// <summary>
    /// Adds this kill's exp and the data source's extra kill coin to GameData, shows the coin, adds
    /// fever energy and updates task KPIs.
    /// </summary>
    private void Statistic()
    {
        GameData gameData = GameData.Instance;

        if (gameData)
        {
            float score = Score;
            gameData.Exp += Exp;
            float coin = gameData.dataSource.GetFloatParameter(ModifyDataType.KillEnemyExtraCoin);
            gameData.GoldNumber += coin;

            if (ScoreAddController.Instance)
            {
                // The coin is truncated for display; for example, 2.7 shows as 2.
                ScoreAddController.Instance.AddCoinItem((int) coin);
            }
        }

        if (FeverTimeViewModel.Instance)
        {
            FeverTimeViewModel.Instance.CurrentValue += feverEnergy;
        }

        UpdateTaskData();
    }

    void UpdateTaskData()
    {
        TaskViewModel viewModel = TaskViewModel.Instance;

        if (!viewModel)
        {
            return;
        }

        // Adds one unit per KPI type; an empty array adds nothing.
        foreach (var kpiType in connectTaskType)
        {
            viewModel.AddData(1, kpiType);
        }
    }

    /// <summary>
    /// Called by DeadState once its timer ends, handing the object to the spawner's RecycleEnemy.
    /// </summary>
    private void Kill()
    {
        EnemySpawner.Instance.RecycleEnemy(gameObject);
    }

    /// <summary>
    /// Only "Left" or "Right" play an effect, and any other string does nothing. Each effect object
    /// is activated before Play.
    /// </summary>
    private void PlayFx(string signal)
    {
        if (signal == "Left")
        {
            counterLeftHitFx.gameObject.SetActive(true);
            counterLeftHitFx.Play();
        }
        else if (signal == "Right")
        {
            counterRightHitFx.gameObject.SetActive(true);
            counterRightHitFx.Play();
        }
    }

    /// <summary>
    /// Steps locomotion while rotation is not yet set. Once locomotion has finished waiting and its
    /// spline is initialized, the rotation is snapped once without smoothing, and later calls do
    /// nothing.
    /// </summary>
    private void InitRotation()
    {
        if (!rotationInit)
        {
            locomotion.UpdateLocomotion();
        }

        if (!rotationInit && locomotion && !locomotion.WaitInit &&
            locomotion.CurrentSpline && locomotion.CurrentSpline.IsInitialized)
        {
            rotationInit = true;
            transform.rotation = locomotion.GetCurrentRotationWithoutSmooth();
        }
    }

    private class IdleState : State<CounterEnemy>
    {
        public IdleState(CounterEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        /// <summary>
        /// Idle has no Update, so the enemy stays where it is with its animator Speed at 0.
        /// </summary>
        public override void OnEnter()
        {
            owner.animator.SetInteger("Speed", 0);
        }
    }

    private class AttackState : State<CounterEnemy>
    {
        public AttackState(CounterEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        /// <summary>
        /// Fires the Attack trigger; Update returns to Idle once the Attack-tagged animation has
        /// exited.
        /// </summary>
        public override void OnEnter()
        {
            owner.animator.SetTrigger("Attack");
        }

        public override void Update()
        {
            if (owner.animatorStateController.IsExit(AttackTagHash))
            {
                hsm.ChangeState("IdleState", true);
            }
        }
    }

    private class FindState : State<CounterEnemy>
    {
        public FindState(CounterEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        /// <summary>
        /// Triggers Find on the body animator and, when assigned, on the separate find animator,
        /// whose object is shown only while this state lasts.
        /// </summary>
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
            if (owner.animatorStateController.IsExit(FindTagHash))
            {
                hsm.ChangeState("IdleState", true);
            }
        }

        /// <summary>
        /// Hides the find object and clears its trigger so a leftover Find trigger does not replay
        /// it on the next entry.
        /// </summary>
        public override void OnExit()
        {
            if (owner.findAnimator)
            {
                owner.findAnimator.gameObject.SetActive(false);
                owner.findAnimator.ResetTrigger("Find");
            }
        }
    }

    /// <summary>
    /// Counts down counterAttackTime seconds while stepping the animator by hand, then moves to
    /// Dead.
    /// </summary>
    private class HurtState : State<CounterEnemy>
    {
        private float timer;

        public HurtState(CounterEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            // The countdown restarts on every entry.
            timer = owner.counterAttackTime;
            owner.animator.SetTrigger("CounterHurt");

            var gameAudio = GameAudioManager.GetInstance();
            if (gameAudio)
            {
            }
        }

        public override void OnExit()
        {
            var gameAudio = GameAudioManager.GetInstance();
            if (gameAudio)
            {
            }
            // Plays "Null" on layer 1, cutting off whatever hurt animation is running there.
            owner.animator.Play("Null", 1);
        }

        public override void Update()
        {
            // 使用未缩放时间更新动画
            var pause = LevelStateMachine.GetInstance() ? LevelStateMachine.GetInstance().IsPaused : false;
            // While the level is paused the step is zero, which freezes the animation; with no
            // LevelStateMachine the level is treated as not paused.
            var deltaTime = pause ? 0f : Time.unscaledDeltaTime;
            // Advances the animator by real elapsed time, independent of the time scale.
            owner.animator.Update(deltaTime);

            // The countdown uses scaled time, so a slowed time scale makes the hurt phase last
            // longer.
            timer -= Time.deltaTime;
            // Progress runs from 0 at entry to 1 at timeout. For example, with counterAttackTime 2
            // and 0.5 s left: 1 - 0.5/2 = 0.75.
            var normalized = Mathf.Clamp01(1 - timer / owner.counterAttackTime);
            var range = PlayerController.Instance.counterController.animationSpeedRange;
            // HurtSpeed ramps linearly across the player's counter animationSpeedRange. With range
            // (0.5, 2) and progress 0.75, the speed is 1.625.
            var speed = Mathf.Lerp(range.x, range.y, normalized);
            owner.animator.SetFloat("HurtSpeed", speed);
            if (timer < 0f)
            {
                hsm.ChangeState("DeadState", true);
            }
        }
    }

    private class DeadState : State<CounterEnemy>
    {
        private Timer timer;

        public DeadState(CounterEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            // The Timer receives the duration value when Awake builds this state.
            timer = new Timer(owner.deathConfig.duration, false);
        }

        public override void OnEnter()
        {
            // Reset on every entry so a reused enemy dies over the full duration again.
            timer.Reset();
            owner.deathConfig.deadFx.gameObject.SetActive(true);
            owner.deathConfig.deadFx.Play();
            owner.animator.SetTrigger("Die");
        }

        public override void Update()
        {
            timer.Update();
            var deathConfig = owner.deathConfig;
            var normalized = timer.NormalizedTime;
            // Per-frame velocity is damageDirection × curve(t) × scaleY, plus gravitySpeed on y.
            // With the default curve at t = 0.5 (value 0.5), scaleY 1 and direction (0,0,1), it is
            // (0, gravitySpeed, 0.5).
            var speed = deathConfig.speedCurve.Evaluate(normalized) * deathConfig.scaleY;
            var d1 = owner.damageDirection * speed;
            var current = new Vector3(0f, deathConfig.gravitySpeed, 0f) + d1;
            var delta = current * Time.deltaTime;
            owner.characterController.Move(delta);

            if (timer.IsEnd)
            {
                // The optional extra effect is spawned from the particle pool at position plus
                // offset, with the current rotation, just before Kill.
                if (owner.deathConfig.fxPrefab)
                {
                    ParticlePool.Instance.CreateFx(owner.deathConfig.fxPrefab,
                        owner.transform.position + owner.deathConfig.offset,
                        owner.transform.rotation);
                }

                owner.Kill();
            }
        }
    }
}
