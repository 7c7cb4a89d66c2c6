/*
 * Drives a pooled runner enemy that follows a spline lane through a navigation guider and a
 * hierarchical state machine. Init resets it for reuse, and it stays idle until the move sensor
 * fires. Then it plays a find animation and starts moving. The guider calls back into
 * OnNavagationAction to jump, slide or leave, and UpdateTransform applies the guider's motion
 * through the CharacterController. A counter attack enters HurtState, which freezes locomotion and
 * disables the GUI's enemy counter targets; Kill turns those targets back on when the enemy leaves
 * and is recycled.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavagationEnemy : MonoBehaviour, ISlicableTarget, ISupportCounter, ICounterHurtSupport, ICounterZoneSupport, INavagationOwner, IEnemy, IDamageable
{
    public float gravitySpeed = -10;

    /// <summary>
    /// Whatever is set here in the inspector is replaced in Start with two fixed kill task types.
    /// </summary>
    public Gravity.IxvoVia.KPIType[] connectTaskType;

    public NavagationGuider navagationGuider;

    public SensorController moveSensor;

    public DropController hurtDrop;

    public float counterTimeSpan = 2f;

    public int counterMaxCount = 1;

    public float hurtFxRandomRadius = 1.5f;

    public RandomAnimationConfig[] randomAnimationConfig;

    [Header("ParticleSystem")]
    public ParticleSystem runFx;
    public ParticleSystem jumpFx;
    public ParticleSystem landedFx;
    public ParticleSystem slideFx;
    public ParticleSystem counterHurtFx;

    public Vector3 wreckOffset = Vector3.zero;

    public Vector3 hurtScale = new Vector3(1.5f, 1.5f, 1.5f);

    private Vector3 hurtFxLoacalPosition;

    public bool enableDebug;

    /// <summary>
    /// Counts how many times each item type was collected, not the summed amounts; created lazily
    /// by the property below and cleared on every Init.
    /// </summary>
    private Dictionary<CollectableGPEType, int> collectedItemDictionary;

    public Dictionary<CollectableGPEType, int> CollectedItemDictionary
    {
        get
        {
            if (collectedItemDictionary == null)
            {
                collectedItemDictionary = new Dictionary<CollectableGPEType, int>();
            }

            return collectedItemDictionary;
        }
    }

    public float idleAnimationChangeTime = 3;

    public RandomAnimationConfig[] idleAnimationConfig;

    public float findAnimationTime = 1f;

    private static readonly int SlideTagHash = Animator.StringToHash("Slide");
    private static readonly int JumpTagHash = Animator.StringToHash("Jump");
    private static readonly int CounterHurtTagHash = Animator.StringToHash("CounterHurt");

    /// <summary>
    /// Not read or written anywhere in this class.
    /// </summary>
    internal float jumpMovement;

    private float hp;

    public float HP { get { return hp; } set { hp = value; } }

    private float score;

    public float Score { get { return score; } set { score = value; } }

    private float feverEnergy;

    public float FeverEnergy { get { return feverEnergy; } set { feverEnergy = value; } }

    private float exp;
    public float Exp { get { return exp; } set { exp = value; } }

    private Animator animator;

    private CharacterController characterController;

    private AnimatorStateController animatorStateController;

    private HierarchicalStateMachine hsm;

    private bool isDead;

    public bool IsDead { get { return isDead; } }

    private float coinCollected;

    private float scoreCollected;

    private bool rotationInit;

    /// <summary>
    /// This enemy never attacks, so it reports no attack box and never prepares an attack.
    /// </summary>
    public AttackBox CurrentAttackBox {
        get { return null; }
    }

    public bool IsPreparingAttack
    {
        get { return false; }
    }

    /// <summary>
    /// Damage requests from the counter system are routed back to this same object.
    /// </summary>
    public IDamageable DamageInstance {
        get { return this; }
    }

    public int CounterMaxCount {
        get { return counterMaxCount; }
    }

    public float CounterTimeSpan {
        get { return counterTimeSpan; }
    }

    public bool IsCountered {
        get;
        set;
    }

    public CounterInputType InputType {
        get { return CounterInputType.ClickAndCounterZone; }
    }

    public bool NeedRotateCamera {
        get { return false; }
    }

    /// <summary>
    /// Adds the controller's center offset to the transform position without rotating it; for
    /// example, position (0,0,5) with center (0,1,0) gives (0,1,5).
    /// </summary>
    public Vector3 CurrentPosition
    {
        get
        {
            return transform.position + characterController.center;
        }
    }

    public bool IsValidTarget
    {
        get { return true; }
    }

    public LaneLocomotion Locomotion
    {
        get { return navagationGuider.locomotion; }
    }

    private void Start()
    {
        // Overwrites any inspector value, so these two task types are always the ones linked to
        // this enemy.
        connectTaskType = new Gravity.IxvoVia.KPIType[] { Gravity.IxvoVia.KPIType.KillNavagationEnemy, Gravity.IxvoVia.KPIType.KillEnemy };
        // The guider reports navigation actions back through this owner reference, which arrive in
        // OnNavagationAction.
        navagationGuider.owner = this;
        animator = GetComponentInChildren<Animator>();
        animatorStateController = GetComponentInChildren<AnimatorStateController>();
        characterController = GetComponentInChildren<CharacterController>();

        // The strings later passed to ChangeState and In are exactly these class names, so
        // renaming a state class must update those strings too.
        List<IState> statesList = new List<IState>();
        hsm = new HierarchicalStateMachine(enableDebug, gameObject);

        statesList.Add(new IdleState(this, hsm));
        statesList.Add(new MoveState(this, hsm));
        statesList.Add(new StepLeftState(this, hsm));
        statesList.Add(new SlideState(this, hsm));
        statesList.Add(new JumpState(this, hsm));
        statesList.Add(new HurtState(this, hsm));
        statesList.Add(new FindState(this, hsm));

        hsm.Init(statesList, "IdleState");

        // Binds these animation tags to layer 1 so that SlideState and JumpState can ask IsExit
        // when their tagged animation has finished.
        animatorStateController.BindTagLayer(SlideTagHash, 1);
        animatorStateController.BindTagLayer(JumpTagHash, 1);
        animatorStateController.BindTagLayer(CounterHurtTagHash, 1);

        // Subscribed once in Start. Init re-enables the sensor for each reuse, and StartMove
        // disables it after the first trigger.
        moveSensor.TriggerEnter += StartMove;

        RandomAnimationConfig.SetupRandomConfig(randomAnimationConfig);
        RandomAnimationConfig.SetupRandomConfig(idleAnimationConfig);

        animator.Play("Idle", 1);
    }

    private void Update()
    {
        hsm.Update();
    }

    private void StartMove(Collider other)
    {
        // Passes through FindState first, which plays the find animation and only then switches to
        // MoveState.
        hsm.ChangeState("FindState", true);
        moveSensor.SetEnable(false);
        navagationGuider.ignoreLocomotion = false;
        GameData.Instance.EnableTreasureHint = true;
    }

    private void Kill()
    {
        // Set before recycling so that Damage rejects any hits that still arrive afterwards.
        isDead = true;
        EnemySpawner.Instance.RecycleEnemy(gameObject);

		if (GameGUIInstance.Instance)
		{
			// Undoes the disable made in HurtState.OnEnter.
			GameGUIInstance.Instance.SetEnableEnemyCounterTargets(true);
		}
    }

    /// <summary>
    /// Gives the enemy only a yaw heading along the spline at tf. For example, a world tangent of
    /// (0,1,1) gives a pitch of -45 degrees, which is zeroed, leaving the enemy facing +Z.
    /// </summary>
    private void InitRotation(FluffyUnderware.Curvy.CurvySpline spline, float tf)
    {
        Vector3 p = spline.Interpolate(tf);
        Vector3 t = spline.GetTangent(tf, p);
		// The tangent is in spline-local space and must be converted to world space before
		// building a world rotation.
		t = spline.transform.TransformDirection(t);
        Vector3 normal = Vector3.up;
        t.Normalize();
        Quaternion rotation = Quaternion.LookRotation(t, normal);
        Vector3 euler = rotation.eulerAngles;
        euler.x = euler.z = 0;
        rotation = Quaternion.Euler(euler);
        transform.rotation = rotation;
    }

    /// <summary>
    /// Prepares a spawned or recycled instance. hsm and animator are null before Start has run, so
    /// the state and animation resets are guarded.
    /// </summary>
    public void Init(InitConfig config)
    {
        IsCountered = false;
        rotationInit = false;
        CollectedItemDictionary.Clear();
        navagationGuider.locomotion.Init(config.curvySpline, config.position);
        // Locomotion stays frozen until the move sensor fires and FindState finishes.
        navagationGuider.ignoreLocomotion = true;
        navagationGuider.MoveSpeed = config.moveSpeed;
        navagationGuider.locomotion.ignoreDirection = true;

        Vector3 position = config.curvySpline.transform.TransformPoint(config.curvySpline.Interpolate(0));

        transform.position = position;
        transform.position = config.position;

		InitRotation(config.curvySpline, 0);

        isDead = false;
        moveSensor.SetEnable(true);

        runFx.gameObject.SetActive(true);
        runFx.Play();

        // On the first spawn, Start has not created the state machine yet and will enter IdleState
        // itself.
        if (hsm != null)
        {
            hsm.ChangeState("IdleState", true);
        }

        if (animator)
        {
            animator.Play("Idle", 1);
        }
    }

    private void UpdateTaskData()
    {
        TaskViewModel taskViewModel = TaskViewModel.Instance;

        if (!taskViewModel)
        {
            return;
        }
    }

    public void UpdateSliceDeadTask ()
    {
    }

    public void UpdateSlideTask()
    {
        TaskViewModel taskViewModel = TaskViewModel.Instance;

        if (taskViewModel && IsDead)
        {
        }
    }

    /// <summary>
    /// Special-skill and boost attacks are ignored, as are hits after death. Any other hit only
    /// spawns a drop and returns true; hp is not reduced here.
    /// </summary>
    public bool Damage(DamageArgs args)
    {
        if (isDead || args.attackType == GenericAttackType.PlayerSpecialSkill || args.attackType == GenericAttackType.PlayerBoost)
        {
            return false;
        }

        hurtDrop.DropWithoutDogFood();
        return true;
    }

    public void OnCounterStart()
    {
        // HurtState stops locomotion, enlarges the model and hides the counter targets until the
        // enemy is killed.
        hsm.ChangeState("HurtState", true);

        // This is a world rotation on the animator's transform. OnCounterEnd restores it as a
        // local identity rotation.
        animator.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));

        if (GameElementSplineMove.Instance)
        {
            // 修正为击退后强制吸收周围乱掉的 goldAliveBox
            GameElementSplineMove.Instance.ForceDestroyAliveGold();
        }
    }

    public void OnCounterEnd(bool success)
    {
        animator.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Called by the guider. The None, StepLeft and StepRight actions change nothing, and GoAway
    /// removes the enemy from play.
    /// </summary>
    public void OnNavagationAction(PathFindGuid.ActionType action)
    {
        switch (action)
        {
            case PathFindGuid.ActionType.None:
                break;
            case PathFindGuid.ActionType.StepLeft:
                break;
            case PathFindGuid.ActionType.StepRight:
                break;
            case PathFindGuid.ActionType.Jump:
                hsm.ChangeState("JumpState", true);
                break;
            case PathFindGuid.ActionType.Slide:
                hsm.ChangeState("SlideState", true);
                break;
            case PathFindGuid.ActionType.GoAway:
                Kill();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The rotation is always applied. Outside JumpState, the vertical motion is replaced by
    /// constant gravity: with the default -10 and a 0.02 s frame, the enemy moves down 0.2 units.
    /// </summary>
    public void UpdateTransform(Vector3 motion, Quaternion rotation)
    {
        transform.rotation = rotation;
        
        if (!hsm.In("JumpState"))
        {
            motion.y = gravitySpeed * Time.deltaTime;
        }

        // Skips the move when the controller's object is inactive in the hierarchy, for example
        // while the pooled object is disabled.
        if (!characterController.gameObject.activeInHierarchy) {
          return;
        }
        characterController.Move(motion);
    }

    public void PlayCounterHurtAnimation()
    {
        string hitTriggerName = RandomAnimationConfig.GetRandomAnimationConfig(randomAnimationConfig).animationTriggerName;
        animator.SetTrigger(hitTriggerName);
        // A hurt effect that is already playing is left alone, so rapid counter hits do not
        // restart it. Each new burst is placed at a random offset of up to hurtFxRandomRadius in
        // the local XY plane.
        if (!counterHurtFx.isPlaying)
        {
            Vector3 randowMovement = Random.insideUnitCircle * hurtFxRandomRadius;
            counterHurtFx.transform.localPosition = hurtFxLoacalPosition + randowMovement;
            ParticleSystemPlayHelper.PlayFx(counterHurtFx, true);
            // Advances by unscaled time so the effect progresses regardless of Time.timeScale.
            counterHurtFx.Simulate(Time.unscaledDeltaTime, true, true);
        }
    }

    /// <summary>
    /// Lets the caller step the animator manually with its own delta time.
    /// </summary>
    public void UpdateAnimator(float deltaTime)
    {
        animator.Update(deltaTime);
    }

    public void SetTarget2CounterZone(Vector3 position)
    {
        transform.position = position;
        // Stops the guider from moving the enemy away from the teleported position.
        navagationGuider.ignoreLocomotion = true;
    }

    public void DoCoinExplode()
    {
        GameElementSplineMove movemnet = GameElementSplineMove.Instance;
        if (movemnet)
        {
            movemnet.ApplyCoinExplode(wreckOffset, transform, true, true);
        }
    }

    public void CollectItem(bool isCoinItem, float number, CollectableGPEType type)
    {
        // The amount goes to the coin or score total, while the dictionary only counts one more
        // item of that type; for example, a coin item worth 5 adds 5 to coinCollected and 1 to its
        // type's count.
        if (isCoinItem)
        {
            coinCollected += number;
        }
        else
        {
            scoreCollected += number;
        }

        if (CollectedItemDictionary.ContainsKey(type))
        {
            CollectedItemDictionary[type]++;
        }
        else
        {
            CollectedItemDictionary.Add(type, 1);
        }
    }

    private class IdleState : State<NavagationEnemy>
    {
        public IdleState(NavagationEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        public override void OnEnter()
        {
            // Keeps the guider from moving the enemy while it waits for the move sensor.
            owner.navagationGuider.ignoreLocomotion = true;
        }

        public override void OnExit()
        {
            owner.navagationGuider.ignoreLocomotion = false;
        }
    }

    private class FindState : State<NavagationEnemy>
    {
        private Timer timer;

        public FindState(NavagationEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            // The duration is read once, when Start constructs the state, so later changes to
            // findAnimationTime do not affect this timer.
            timer = new Timer(owner.findAnimationTime, false);
        }

        public override void OnEnter()
        {
            timer.Reset();

            owner.navagationGuider.ignoreLocomotion = true;

            // Switches layer 1 to the "Null" state, clearing the idle animation that Start and
            // Init play there, before the Find trigger fires.
            owner.animator.Play("Null", 1);
            owner.animator.SetTrigger("Find");
        }

        public override void Update()
        {
            timer.Update();

            if (timer.IsEnd)
            {
                // After the find animation time has elapsed, the enemy starts running.
                hsm.ChangeState("MoveState", true);
            }
        }

        public override void OnExit()
        {
            owner.navagationGuider.ignoreLocomotion = false;
        }
    }

    private class MoveState : State<NavagationEnemy>
    {
        private Timer timer;

        public MoveState(NavagationEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.idleAnimationChangeTime, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
            // Locomotion resumes here, although FindState.OnExit already clears the flag as well.
            owner.navagationGuider.ignoreLocomotion = false;

        }

        public override void Update()
        {
            // When the timer has ended, it is restarted and a randomly chosen idle-variation
            // trigger is fired.
            if (timer.IsEnd)
            {
                timer.Reset();
                string hitTriggerName = RandomAnimationConfig.GetRandomAnimationConfig(owner.idleAnimationConfig).animationTriggerName;
                owner.animator.SetTrigger(hitTriggerName);
            }
        }
    }

    private class StepLeftState : State<NavagationEnemy>
    {
        public StepLeftState(NavagationEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        public override void OnEnter()
        {
            owner.animator.SetTrigger(string.Empty);
        }
    }

    private class SlideState : State<NavagationEnemy>
    {
        public SlideState(NavagationEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        public override void OnEnter()
        {
            owner.animator.SetTrigger("EnterSlide");
            // Swaps the running particles for the sliding particles; OnExit swaps them back.
            owner.runFx.gameObject.SetActive(false);
            owner.slideFx.gameObject.SetActive(true);
            owner.slideFx.Play();
        }

        public override void Update()
        {
            // Ends the slide once the animation tagged Slide on layer 1 has been left, which
            // depends on the binding made in Start.
            if (owner.animatorStateController.IsExit(SlideTagHash))
            {
                hsm.ChangeState("MoveState", true);
            }
        }

        public override void OnExit()
        {
            // Clears the trigger so that a slide requested but never consumed does not replay
            // after leaving this state.
            owner.animator.ResetTrigger("EnterSlide");
            owner.runFx.gameObject.SetActive(true);
            owner.runFx.Play();
            owner.slideFx.gameObject.SetActive(false);
        }
    }

    private class JumpState : State<NavagationEnemy>
    {
        public JumpState(NavagationEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        public override void OnEnter()
        {
            owner.animator.SetTrigger("Jump");
        }

        public override void Update()
        {
            // Returns to running after the animation tagged Jump has ended. Until then,
            // UpdateTransform keeps the guider's vertical motion instead of applying gravity.
            if (owner.animatorStateController.IsExit(JumpTagHash))
            {
                hsm.ChangeState("MoveState", true);
            }
        }
    }

    private class HurtState : State<NavagationEnemy>
    {
        public HurtState(NavagationEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        public override void OnEnter()
        {
            owner.runFx.gameObject.SetActive(false);
            owner.runFx.Stop();
            owner.animator.Play("Idle", 0);
            owner.navagationGuider.ignoreLocomotion = true;
            // Enlarges the model to hurtScale while it is countered; OnExit resets the scale to
            // exactly one, not to any earlier scale.
            owner.transform.localScale = owner.hurtScale;

			if (GameGUIInstance.Instance)
			{
				GameGUIInstance.Instance.SetEnableEnemyCounterTargets(false);
			}
        }

        public override void Update()
        {
            // Keeps the hurt effect advancing on unscaled time without restarting it.
            owner.counterHurtFx.Simulate(Time.unscaledDeltaTime, true, false);
        }

        public override void OnExit()
        {
            owner.navagationGuider.ignoreLocomotion = false;
            // Forces the base layer back to running.
            owner.animator.Play("Run", 0);
            owner.transform.localScale = Vector3.one;
        }
    }
}
