/*
 * Runs a lane-based boss whose behaviour is a hierarchical state machine built in Awake from the
 * nested state classes: taunt, chase, retreat, forward, back and big shots, hurt, dizzy, escape,
 * relax and a staged death. Update ticks the machine, then UpdateTransform moves the
 * CharacterController toward the locomotion's spline position unless a scripted state owns the
 * transform. Damage and PlayCounterHurtAnimation lower HP, whose setter derives the fill ratio,
 * redraws the HP text and raises NotifyPropertyChanged; crossing an hpEventSequence threshold
 * sends the boss dizzy. The states read the boss's private fields directly and call player,
 * battle, tutorial and camera singletons. Init resets per-spawn values, and SetupBossEnemy
 * replaces tuning that the states read when entered.
 */
using UnityEngine;
using System;
using IxvoViaDev.Common;
using IxvoViaDev.GameFramework;
using FluffyUnderware.Curvy;
using FSM;
using Gravity.IxvoVia;
using System.Collections.Generic;
using UnityEngine.UI;

public class BossEnemy : MonoBehaviour, IBossBattleElement, ISupportCounter, ICounterHurtSupport, IBossEnemy
{
    #region Data Config

    /// <summary>
    /// Settings for the death sequence. DeadBackState uses the back duration, speed and curve;
    /// DeadBombState uses the time scale controller and the player distance.
    /// </summary>
    [Serializable]
    public class DeadConfig
    {
        public float deadDelayDuration;
        public float deadBackDuration;
        public float deadBackSpeed;
        /// <summary>
        /// Sampled with the death timer's normalized time and multiplied by deadBackSpeed. A curve
        /// value of 0.5 with deadBackSpeed 20 gives a locomotion speed of 10.
        /// </summary>
        public AnimationCurve deadBackSpeedCurve;
        public TimeScaleController timeScaleController;
        /// <summary>
        /// DeadBombState holds the slowed time scale until the spline distance to the player drops
        /// below this value.
        /// </summary>
        public float distanceBetweenPlayer;
    }

    /// <summary>
    /// Settings for the forward shot. AttackState and BigShootState fire from shootPoint, and
    /// PreBackShootState also plays fx.
    /// </summary>
    [Serializable]
    public class ShootConfig
    {
        public ParticleSystem fx;

        public GameObject projectile;

        /// <summary>
        /// Per-bullet chance that a forward bullet is marked revertable outside tutorial mode.
        /// AttackState compares it against a fresh random value in [0, 1].
        /// </summary>
        [Range(0, 1)]
        public float revertPropability;

        public Transform shootPoint;

        /// <summary>
        /// Relative odds for how many lanes one wave hits: entry 0 means one spline, entry 1 two,
        /// entry 2 all three. Start turns these weights into cumulative values in propbility.
        /// </summary>
        public float[] weight;

        /// <summary>
        /// Filled by Start as a running cumulative share of weight. For example, weights {1, 1, 2}
        /// give {0.25, 0.5, 1.0}, and GetShootPoint looks up a random value against it.
        /// </summary>
        public float[] propbility;
    }

    /// <summary>
    /// Settings for the back-shot pattern, which runs PreBackShootState, BackShootState and
    /// BackShootWaitState in that order. SetupBossEnemy can replace the count range and the reshoot
    /// span.
    /// </summary>
    [Serializable]
    public class BackShootConfig
    {
        public ParticleSystem fx;
        public GameObject projectile;
        /// <summary>
        /// Distance along the chosen spline, measured from the boss, at which each back-shot bullet
        /// is spawned.
        /// </summary>
        public float distance2Player;
        /// <summary>
        /// The count is drawn with Unity's integer Random.Range, which excludes the maximum. With
        /// min 3 and max 6 a volley has 3, 4 or 5 bullets.
        /// </summary>
        public int bulletCountMin;
        public int bulletCountMax;
        public float bulletReshootSpan;
        /// <summary>
        /// Number of attack animations PreBackShootState plays before bullets spawn. A value of 0
        /// or below still plays one.
        /// </summary>
        public int attackAnimationCount;
        public float waitDuration;

        /// <summary>
        /// Created on first use by BackShootState.Shoot. Holds every spawned back-shot bullet so
        /// ClearBackShootBullet can destroy them together.
        /// </summary>
        internal List<GameObject> bulletContainer;
    }

    /// <summary>
    /// Entry animation settings. MoveInState slides modelPoint along moveInSpline from its end to
    /// its start over moveDuration.
    /// </summary>
    [Serializable]
    public class MoveInConfig
    {
        public CurvySpline moveInSpline;
        public float moveDuration;
        public Transform modelPoint;

        /// <summary>
        /// MoveInState turns modelPoint's local rotation from startRotation to endRotation,
        /// linearly in normalized time.
        /// </summary>
        [Rotation]
        public Quaternion startRotation;
        [Rotation]
        public Quaternion endRotation;
    }

    #endregion

    #region Debug

    public bool enableDebug = false;

    #endregion

    #region Variables

    /// <summary>
    /// Set to the player's transform in Init.
    /// </summary>
    internal Transform target;

    public LaneLocomotion locomotion;

    public Transform[] cameraPoints;

    public Transform cameraFollowPoint;

    public TimeScaleController attackTimeScale;

    public TimeScaleController bigShootTimeScale;

    public float cameraHoldTime;

    /// <summary>
    /// HP thresholds given as fractions of hpTotal. Damage uses SearchValidCounterIndex to send the
    /// boss dizzy each time HP moves past the next unused entry.
    /// </summary>
    public float[] hpEventSequence;

    /// <summary>
    /// Replaced in Awake, so values set in the inspector are not kept. DeadState reports these
    /// types to EnemyHelper.EnemyStatistic.
    /// </summary>
    public KPIType[] connectTaskType;
	
    public float attackPoint;

    /// <summary>
    /// Offset from the boss's transform that DoCoinExplode passes to the coin burst.
    /// </summary>
    public Vector3 wreckOffset = new Vector3(0f , 4f , 0f);

    /// <summary>
    /// Pool capacity used the first time PlayCounterHurtAnimation registers hurtFx with
    /// ParticlePool.
    /// </summary>
    private const int MaxHurtFxNumber = 5;

    public Vector2 dropRange;

    /// <summary>
    /// Locomotion speed BackState uses while pulling away from the player.
    /// </summary>
    public float backForwardSpeed;

    public Text infoDisplay;

    public Image infoFill;

    public Transform[] hurtFxPoints;

    public GameObject hurtFx;

    public ParticleSystem moveFx;

    public ParticleSystem dizzyFx;

    public ParticleSystem deadFx;

    public ParticleSystem bombDeadFx;

    /// <summary>
    /// Hidden by Init and shown again on the first ordinary hurt taken in Damage.
    /// </summary>
    public GameObject[] hpFillObject;

    public SensorController targetSensor;

    public AttackBox attackBox;

    public DeadConfig deadConfig;

    public ShootConfig shootConfig;

    public MoveInConfig moveInConfig;

    public BackShootConfig backShootConfig;

    public GameObject bigShootPrefab;

    /// <summary>
    /// Range of waves for a forward attack after the first one. It uses the integer Random.Range,
    /// which excludes the maximum, so the defaults 2 and 5 give 2 to 4 waves. SetupBossEnemy
    /// overwrites both values.
    /// </summary>
    public int bulletWaveNumberMin = 2;

    public int bulletWaveNumberMax = 5;

    /// <summary>
    /// Copied into the big-shot projectile's clickCount, the number of clicks its Click revert
    /// pattern uses.
    /// </summary>
    public int bigBulletCount = 10;

    /// <summary>
    /// Divisor for counter damage: each PlayCounterHurtAnimation call removes 2 × player attack
    /// point / this value from HP.
    /// </summary>
    public float maxClickCountPrefer = 20f;

    #region Settings

    public float score = 10f;

    /// <summary>
    /// Current HP. Init copies it into hpTotal, so the value at Init time counts as full health.
    /// </summary>
    public float hp = 10f;

    public float feverEnergy = 10f;

    public float exp = 1f;

    /// <summary>
    /// Vertical displacement per second fed to CharacterController.Move every frame in place of the
    /// locomotion's height difference.
    /// </summary>
    public float gravitySpeed = -10f;

    /// <summary>
    /// Replaced in Init by the player's MoveSpeedBake, as is slowMoveSpeed, so inspector values
    /// only last until the first Init.
    /// </summary>
    public float moveSpeed = 2f;

    public float slowMoveSpeed = 5f;
   
    public GameObject bossRoot;

    /// <summary>
    /// Spline distance to the player that separates closing in (ForwardState) from pulling back or
    /// attacking (BackState, MoveState).
    /// </summary>
    public float battleDitance;

    #region HurtMovement

    public float invincibleTime = 0.5f;

    /// <summary>
    /// Exposed to the counter system only through CounterMaxCount and CounterTimeSpan.
    /// </summary>
    public int counterMaxCount = 10;

    public float counterTimeSpan = 0.25f;

    [Header("Duration Config")]
    public float tauntDuration;

    public float dizzyDuration;

    public float dizzyHpScale;
    #endregion

    #region BossMovement

    /// <summary>
    /// Seconds range (x to y) from which RelaxState draws how long the boss stays hidden.
    /// SetupBossEnemy can replace it.
    /// </summary>
    public Vector2 relaxTime = new Vector2(10, 20);

    public float escapeTime = 2;

    public float escapeSpeed = 60;

    /// <summary>
    /// Every escapeCount-th hurt (hurtCount divisible by it) makes the boss escape instead of
    /// retreating or chasing. It must be nonzero, because integer modulo by zero throws.
    /// </summary>
    public int escapeCount = 3;

    #endregion
    #endregion

    private Vector3 damageDirection;

    private Animator animator;

    private CharacterController characterController;

    private HierarchicalStateMachine hsm;

    private AnimatorStateController animatorStateController;

    public enum HurtDirection
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// Set before any death state is entered. Damage then ignores further hits, and ResetBossAI no
    /// longer interrupts.
    /// </summary>
    private bool isDead = false;

    private Timer attackCoolDownTimer;

    private Timer invincibleTimer;

    private Quaternion rotation;

    private float hpFillAmount;

    /// <summary>
    /// HP at the last Init. It is the denominator for the fill ratio and for hpEventSequence
    /// thresholds, and stays 0 until Init runs.
    /// </summary>
    internal float hpTotal;

    private bool canMove = false;

    internal EnemyAttackState enemyAttackState;

    private float characterHeight;

    /// <summary>
    /// Chosen by SetHurtDirection from the hitting projectile's spline and read by HurtState to
    /// pick the hurt animation side.
    /// </summary>
    private HurtDirection hurtDirection;

    private readonly string DeadFxMsg = "Dead";

    /// <summary>
    /// Forward attacks entered since Init. A value of 0 marks the first attack, which gets a single
    /// wave on all lanes with slowed time, and MoveState waits until it is nonzero before it
    /// attacks on its own.
    /// </summary>
    private int attackCount = 0;

    /// <summary>
    /// Index of the next hpEventSequence entry not yet triggered. SearchValidCounterIndex advances
    /// it.
    /// </summary>
    private int currentHpSequenceIndex = 0;

    /// <summary>
    /// Read when Awake builds MoveState, so later changes do not alter the move phase length
    /// between attacks.
    /// </summary>
    public float attackCoolDownTime = 4;

	/// <summary>
	/// Patterns SwitchAttackPattern may choose from. SetupBossEnemy rebuilds it from config.
	/// </summary>
	public List<BossAttackPattern> attackConfig;

    private BossAttackPattern currentAttackPattern;

    /// <summary>
    /// Attacks made with the current pattern. SwitchAttackPattern resets it to 1 on a switch, and
    /// AttackState reads it to pick the tutorial revertable bullet.
    /// </summary>
    private int patternCount;

    /// <summary>
    /// Attacks started through Attack or SwitchAttackPattern. CheckInTutorialMode compares it with
    /// TotalTutorialAttackCount.
    /// </summary>
    private int totalAttackCount;

    private readonly int TutorialAttackPatternMaxCount = 2;

    private readonly int TotalTutorialAttackCount = 2;

    /// <summary>
    /// Hurts counted by Damage, both ordinary ones and hits taken while dizzy. BackState and
    /// HurtState take it modulo escapeCount to decide on escaping.
    /// </summary>
    private int hurtCount = 0;

    public bool IsPreparingAttack
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Setting an unchanged value does nothing. Otherwise it redraws the HP text and fill, then
    /// raises NotifyPropertyChanged with the property name.
    /// </summary>
    public float HpFillAmount
    {
        get
        {
            return hpFillAmount;
        }
        set
        {
            if (hpFillAmount == value)
                return;
            hpFillAmount = value;
            UpdateInfoDisplay();
            if (NotifyPropertyChanged != null)
            {
                NotifyPropertyChanged("HpFillAmount");
            }
        }
    }

    public bool InAir
    {
        get
        {
            return hsm.In("JumpAttackState");
        }
    }

    #region IBossBattleElement members

    /// <summary>
    /// Explicit interface member that exposes the internal event as a settable delegate, so the
    /// battle controller can attach or clear listeners. Kill clears it.
    /// </summary>
    Action<string> IBossBattleElement.NotifyPropertyChanged
    {
        get
        {
            return this.NotifyPropertyChanged;
        }

        set
        {
           this.NotifyPropertyChanged = value;
        }
    }

    public bool CanMove
    {
        set
        {
            canMove = value;
        }
    }

    public Vector3 CurrentPosition
    {
        get
        {
            return this.transform.position;
        }
    }

    /// <summary>
    /// Setting a new value derives HpFillAmount as hp / hpTotal clamped to [0, 1], or 1 while
    /// hpTotal is 0. For example, hp 30 of hpTotal 120 gives 0.25, and negative HP gives 0.
    /// </summary>
    public float HP
    {
        get
        {
            return hp;
        }
        set
        {
            if (hp == value)
                return;
            hp = value;
            HpFillAmount = (hpTotal == 0) ? 1.0f : Mathf.Clamp01(hp / hpTotal);
        }
    }

    public float Score
    {
        get
        {
            return score;
        }

        set
        {
            score = value;
        }
    }

    public float FeverEnergy
    {
        get
        {
            return feverEnergy;
        }
        set
        {
            if (feverEnergy == value)
                return;
            feverEnergy = value;
        }
    }

    public float Exp
    {
        get
        {
            return exp;
        }

        set
        {
            if (exp == value)
                return;
            exp = value;
        }
    }

    public bool IsDead
    {
        get
        {
            return isDead;
        }
    }

    #endregion

    #endregion

    #region Unity Lifetime

    /// <summary>
    /// Caches components, subscribes to the sight sensor, and builds the state machine. Every state
    /// constructor runs here and may capture config values at this point.
    /// </summary>
    void Awake()
    {
        // Overwrites any serialized task types with the two kill KPIs.
        connectTaskType = new KPIType[] { KPIType.KillBossEnemy, KPIType.KillEnemy };

        animator = this.GetComponentInChildren<Animator>();

        animatorStateController = this.GetComponentInChildren<AnimatorStateController>();

        characterController = this.GetComponent<CharacterController>();

        attackCoolDownTimer = new Timer(attackCoolDownTime);

        // The sensor's first contact triggers TargetInSight, which starts the battle and turns the
        // sensor off.
        targetSensor.TriggerEnter += new Action<Collider>(TargetInSight);

        hsm = new HierarchicalStateMachine(enableDebug , gameObject);

        // The string names passed to hsm.ChangeState and hsm.In in this class match these class
        // names.
        List<IState> stateList = new List<IState>();
        stateList.Add(new IdleState(this, hsm));
        stateList.Add(new DeadState(this, hsm));
        stateList.Add(new HurtState(this, hsm));
        stateList.Add(new DizzyState(this, hsm));
        stateList.Add(new TauntState(this, hsm));
        stateList.Add(new ForwardState(this, hsm));
        stateList.Add(new BackState(this, hsm));
        stateList.Add(new AttackState(this, hsm));
        stateList.Add(new MoveState(this, hsm));
        stateList.Add(new MoveInState(this , hsm));
        stateList.Add(new PreMoveInState(this, hsm));
        stateList.Add(new DeadBackState(this, hsm));
        stateList.Add(new DeadBombState(this, hsm));
        stateList.Add(new PreBackShootState(this, hsm));
        stateList.Add(new BackShootState(this, hsm));
        stateList.Add(new BackShootWaitState(this, hsm));
        stateList.Add(new BigShootState(this, hsm));
        stateList.Add(new EscapeState(this, hsm));
        stateList.Add(new RelaxState(this, hsm));
        // Starts in IdleState, where UpdateTransform leaves the transform alone.
        hsm.Init(stateList, "IdleState");
        // Stored so Init can restore the controller height on every spawn.
        characterHeight = characterController.height;
    }

    /// <summary>
    /// Binds animator tags to layers and turns the shot weights into the cumulative table
    /// GetShootPoint reads.
    /// </summary>
    void Start()
    {
        // Death is tracked on layer 2, and attack and hurt tags on layer 1. Layer 1 is also the
        // layer PlayCounterHurtAnimation inspects for CounterHurt.
        animatorStateController.BindTagLayer(DeathTagHash, 2);
        animatorStateController.BindTagLayer(AttackTagHash, 1);
        animatorStateController.BindTagLayer(HurtTagHash, 1);
        animatorStateController.BindTagLayer(CounterHurtTagHash, 1);
        // The spawn rotation is kept so Init can put it back. It is saved before the early returns
        // below.
        rotation = this.transform.rotation;

        // With no weights, propbility keeps whatever it already held.
        if (shootConfig.weight.Length == 0)
        {
            return;
        }
        float sumOfWeight = 0;
        foreach (float weight in shootConfig.weight)
        {
            sumOfWeight += weight;
        }

        // All-zero weights would divide by zero, so the table is left unchanged and an error is
        // logged.
        if (sumOfWeight == 0)
        {
            Debug.LogError("Invalid weight");
            return;
        }

        float sumOfRate = 0;
        shootConfig.propbility = new float[shootConfig.weight.Length];
        for (int i = 0; i < shootConfig.weight.Length; i++)
        {
            // Each entry is the running total of normalized weights, so the last entry is about 1.
            shootConfig.propbility[i] = shootConfig.weight[i] / sumOfWeight + sumOfRate;
            sumOfRate += shootConfig.weight[i] / sumOfWeight;
        }
    }

    /// <summary>
    /// The state machine runs before the transform update, so a state changed this frame already
    /// decides whether UpdateTransform moves the boss.
    /// </summary>
    void Update()
    {
        hsm.Update();
        UpdateTransform();
    }

    /// <summary>
    /// Moves the boss toward the locomotion's spline position through the CharacterController and
    /// copies the locomotion rotation.
    /// </summary>
    void UpdateTransform()
    {
        // These states either hold the boss still or move a separate model point, so spline
        // following is skipped.
        if (hsm.In("DeadState", "IdleState", "MoveInState" , "TauntState"))
            return;
        if (characterController.enabled)
        {
            Vector3 position = transform.position;
            locomotion.UpdateLocomotion();
            Vector3 target = locomotion.WorldPosition;
            Vector3 offset = target - position;
            // Only horizontal movement follows the spline. The vertical part is replaced by
            // gravity so the controller settles onto ground; gravitySpeed -10 at 0.02 s per frame
            // moves it down 0.2.
            offset.y = gravitySpeed * Time.deltaTime;
            characterController.Move(offset);
        }
        // Still applied while the controller is disabled, for example when RelaxState hides the
        // boss.
        transform.localRotation = locomotion.LocalRotation;
    }

    #endregion

    /// <summary>
    /// Prepares the boss for a new encounter: registers it with the battle controller, resets
    /// health, UI, counters and speeds, and places it on the given spline.
    /// </summary>
    public void Init(InitConfig pConfig)
    {
        targetSensor.SetEnable(true);
        BossBattleController.Instance.SetupBoss(this);
        isDead = false;
        transform.rotation = rotation;
        invincibleTimer = new Timer(invincibleTime, false);
        if (infoDisplay)
        {
            infoDisplay.transform.parent.gameObject.SetActive(true);
        }

        foreach (var fill in hpFillObject)
        {
            fill.SetActive(false);
        }
        // The current HP becomes full health. The fill is set through the field, which bypasses
        // the setter and its notification.
        hpTotal = HP;
        hpFillAmount = 1.0f;
        UpdateInfoDisplay();
        target = PlayerController.Instance.transform;
        characterController.height = characterHeight;
        // Forces IdleState so a reused boss does not carry over a death or attack state.
        hsm.ChangeState("IdleState", true);
        moveFx.gameObject.SetActive(true);
        moveFx.Play();
        // Locomotion is initialised on the spline first, and the transform is then snapped to the
        // same position.
        locomotion.Init(pConfig.curvySpline , pConfig.position);
        this.transform.position = pConfig.position;
        locomotion.ignoreDirection = true;
        attackCount = 0;

        // Matches both speeds to the player's baked move speed so the boss keeps pace on the
        // lanes.
        moveSpeed = PlayerController.Instance.MoveSpeedBake;
        slowMoveSpeed = PlayerController.Instance.MoveSpeedBake;
    }

    /// <summary>
    /// Called by DeadState after the death animation ends. It asks the battle controller to leave
    /// the boss zone, returns the object to the spawner, and unregisters the boss.
    /// </summary>
    void Kill()
    {
        // While hidden or escaping the boss is not removed.
        if (hsm.In("RelaxState", "EscapeState"))
        {
            return;
        }
        BossBattleController.Instance.DelayExitBossZone();
        EnemySpawner.Instance.RecycleEnemy(this.gameObject);
        BossBattleController.Instance.SetupBoss(null);
        // Drops all listeners so a recycled instance does not notify old subscribers.
        NotifyPropertyChanged = null;
        
    }

    internal event Action<string> NotifyPropertyChanged;

    public AttackBox CurrentAttackBox
    {
        get
        {
            return attackBox;
        }
    }

    /// <summary>
    /// Applies a hit and picks the next state. It returns false when the hit is ignored: dead,
    /// already hurt, escaping or relaxing, dizzy with anything but a PlayerQTE hit, or the battle
    /// controller reports invincibility.
    /// </summary>
    public bool Damage(DamageArgs args)
    {
        if (isDead || hsm.In("HurtState"))
        {
            return false;
        }
        if (hsm.In("RelaxState", "EscapeState"))
        {
            return false;
        }
        if (hsm.In("DizzyState") && args.attackType != GenericAttackType.PlayerQTE)
        {
            return false;
        }
        if (BossBattleController.Instance && BossBattleController.Instance.CheckBossIsInvincible())
        {
            return false;
        }
        if (enableDebug)
        {
            Debug.Log("Damage", this.gameObject);
        }
        // A QTE hit on a dizzy boss takes no HP. It counts as a hurt and knocks the boss back, or
        // starts the death run if HP is already 0 or below.
        if (hsm.In("DizzyState"))
        {
            hurtCount++;
            if (HP > 0)
            {
                GameAudioManager audioMgr = GameAudioManager.GetInstance();
                if (audioMgr)
                {
                }
                hsm.ChangeState("BackState", true);
            }
            else
            {
                isDead = true;
                hsm.ChangeState("DeadBackState", true);
            }
            
            UpdateInfoDisplay();
            return true;
        }
        // Goes through the HP setter, so the fill ratio and listeners update before the checks
        // below.
        HP -= args.damagePoint;
        UpdateInfoDisplay();
        // Only projectile senders change the hurt side. Other senders keep the previous side.
        SetHurtDirection(args.sender);
        // Death comes first. Otherwise, crossing a new hpEventSequence threshold makes the boss
        // dizzy. Any other hit plays a hurt, or a knockback for a PerfectAttack.
        if (HP <= 0)
        {
            isDead = true;
            hsm.ChangeState("DeadBackState", true);
        }
        else if (!this.IsDead && SearchValidCounterIndex(ref currentHpSequenceIndex))
        {
            GameAudioManager audioMgr = GameAudioManager.GetInstance();
            if (audioMgr)
            {
            }
            hsm.ChangeState("DizzyState", true);
            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().StartEffect("ShakeCameraEffect", null);
            }
        }
        else
        {
            hurtCount++;
            GameAudioManager audioMgr = GameAudioManager.GetInstance();
            if (audioMgr)
            {
            }
            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().StartEffect("ShakeCameraEffect", null);
            }
            foreach (var fill in hpFillObject)
            {
                fill.SetActive(true);
            }
            damageDirection = new Vector3(0, 0, 1);
            if (args.additionalEffect == AdditionalEffect.PerfectAttack)
            {
                hsm.ChangeState("BackState", true);
            }
            else
            {
                hsm.ChangeState("HurtState", true);
            }
        }
        return true;
    }

    /// <summary>
    /// Moves index past every hpEventSequence entry whose threshold (fraction × hpTotal) HP has
    /// reached, and reports whether it moved. With hpTotal 100 and entries {0.7, 0.4}, HP 65 moves
    /// index 0 to 1. HP 30 moves it straight to 2, so two thresholds passed in one hit give one
    /// dizzy.
    /// </summary>
    bool SearchValidCounterIndex(ref int index)
    {
        int newIndex = index;
        if (newIndex >= hpEventSequence.Length)
        {
            return false;
        }
        // The loop stops at the first threshold HP is still above. The bounds check inside it
        // keeps newIndex from reading past the array.
        while (this.HP <= hpEventSequence[newIndex] * hpTotal)
        {
            newIndex += 1;
            if (newIndex >= hpEventSequence.Length)
            {
                break;
            }
        }
        if (newIndex == index)
        {
            return false;
        }
        index = newIndex;
        return true;
    }

    /// <summary>
    /// Plays the death effect when the given message equals the "Dead" string.
    /// </summary>
    private void PlayFx(string message)
    {
        if (message == DeadFxMsg)
        {
            deadFx.PlayFx(true);
        }
    }

    /// <summary>
    /// Tag hashes compared with animator state tags by AnimatorStateController and
    /// PlayCounterHurtAnimation.
    /// </summary>
    private static readonly int DeathTagHash = Animator.StringToHash("Death");

    private static readonly int AttackTagHash = Animator.StringToHash("Attack");

    private static readonly int HurtTagHash = Animator.StringToHash("Hurt");

    private static readonly int CounterHurtTagHash = Animator.StringToHash("CounterHurt");

    /// <summary>
    /// Shows the current HP as text and sets the fill image. When HP reaches 0 or below it hides
    /// the whole panel instead.
    /// </summary>
    void UpdateInfoDisplay()
    {

        if (infoDisplay == null)
            return;
        if (this.HP > 0)
        {
            infoDisplay.text = string.Format("{0}", hp);
        }
        else
        {
            infoDisplay.transform.parent.gameObject.SetActive(false);
            return;
        }
        if (infoFill != null)
        {
            infoFill.fillAmount = HpFillAmount;
        }
    }

    /// <summary>
    /// Picks the left, center or right spline of the current lane with equal odds. The integer
    /// Random.Range gives 0, 1 or 2.
    /// </summary>
    CurvySpline GetSingleShootPoint()
    {
        CurvySpline[] splines = new CurvySpline[] { locomotion.CurrentLane.leftSpline, locomotion.CurrentSpline, locomotion.CurrentLane.rightSpline };
        int pointAXIndex = UnityEngine.Random.Range(0, splines.Length);

        return splines[pointAXIndex];
    }

    /// <summary>
    /// Decides which lanes one forward wave hits. The first attack after Init and tutorial attacks
    /// hit all three; otherwise the weighted table sets how many distinct lanes are picked.
    /// </summary>
    CurvySpline[] GetShootPoint()
    {
        CurvySpline[] splines = new CurvySpline[] { locomotion.CurrentLane.leftSpline, locomotion.CurrentSpline, locomotion.CurrentLane.rightSpline };

        float propility = UnityEngine.Random.Range(0.0f, 1.0f);
        int i = 0;
        // Finds the first cumulative entry above the random value and sets i to that entry plus
        // one. With {0.25, 0.5, 1.0} and 0.4, i becomes 2. If no entry is above it, i ends at the
        // table length.
        for (i = 0; i < shootConfig.propbility.Length; i++)
        {
            if (shootConfig.propbility[i] > propility)
            {
                i++;
                break;
            }
        }
        if (i == 3 || attackCount == 0 || CheckInTutorialMode())
        {
            return splines;
        }
        // Draws i splines without repetition by removing each pick from the remaining list.
        List<CurvySpline> unShoooted = new List<CurvySpline>(splines);
        List<CurvySpline> willShoot = new List<CurvySpline>();
        for (int j = 0; j < i; j++)
        {
            int index = UnityEngine.Random.Range(0, unShoooted.Count);
            willShoot.Add(unShoooted[index]);
            unShoooted.RemoveAt(index);
        }
        return willShoot.ToArray();
    }

    /// <summary>
    /// Sets which side the hit came from by matching the projectile's current spline against the
    /// boss's lane splines. Any other spline counts as center.
    /// </summary>
    void SetHurtDirection(GameObject sender)
    {
        Projectile projectile = sender.GetComponent<Projectile>();
        if (projectile == null)
        {
            return;
        }
        if (projectile.Locomotion.CurrentSpline == this.locomotion.CurrentSpline)
        {
            hurtDirection = HurtDirection.Center;
        }
        else if (projectile.Locomotion.CurrentSpline == this.locomotion.CurrentLane.leftSpline)
        {
            hurtDirection = HurtDirection.Left;
        }
        else if (projectile.Locomotion.CurrentSpline == this.locomotion.CurrentLane.rightSpline)
        {
            hurtDirection = HurtDirection.Right;
        }
        else
        {
            hurtDirection = HurtDirection.Center;
        }
    }

    /// <summary>
    /// Starts the taunt, then starts the boss battle and disables the sensor. Without a battle
    /// controller only the taunt happens, and the sensor stays enabled.
    /// </summary>
    public void TargetInSight(Collider other = null)
    {
        hsm.ChangeState("TauntState", true);
        BossBattleController bossCtr = BossBattleController.Instance;
        if (bossCtr == null)
        {
            return;
        }
        bossCtr.StartBossBattle();
        targetSensor.SetEnable(false);
    }

    /// <summary>
    /// true parks the boss in IdleState. false resumes by distance: within battleDitance it backs
    /// off, farther away it closes in.
    /// </summary>
    public void StopMove(bool flag)
    {
        if (flag)
        {
            hsm.ChangeState("IdleState", true);
        }
        else
        {
            float distance = CurvySplineHelper.DistanceBetweenTarget(locomotion, PlayerController.Instance.locomotion);
            if (distance < battleDitance)
            {
                hsm.ChangeState("BackState", true);
            }
            else
            {
                hsm.ChangeState("ForwardState", true);
            }
        }
    }

    /// <summary>
    /// Switches between taunting and idling.
    /// </summary>
    public void StartTaunt(bool flag)
    {
        if (flag)
        {
            hsm.ChangeState("TauntState", true);
        }
        else
        {
            hsm.ChangeState("IdleState", true);
        }
    }

    /// <summary>
    /// Starts a forward-shot attack directly, counting it toward the current pattern and the
    /// tutorial total.
    /// </summary>
    public void Attack()
    {
        currentAttackPattern = BossAttackPattern.ForwardShoot;
        patternCount += 1;
        totalAttackCount += 1;
        hsm.ChangeState("AttackState", true);
    }


    public void ChangeToMoveState()
    {
        hsm.ChangeState("MoveState", true);
    }

    /// <summary>
    /// Returns the boss to MoveState unless it is dead or in a state that must finish on its own
    /// (idle, entry, taunt, escape, relax).
    /// </summary>
    public void ResetBossAI()
    {
        if (isDead || hsm.In("IdleState", "MoveInState", "TauntState", "RelaxState", "EscapeState")) return;
        ChangeToMoveState();
    }

    #region HsmStates
    /// <summary>
    /// Stationary state. The animator Speed of -1 is also what MoveState sets.
    /// </summary>
    private class IdleState : State<BossEnemy>
    {
        public IdleState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            
        }

        public override void OnEnter()
        {
            owner.animator.SetInteger("Speed", -1);
            owner.locomotion.Speed = 0;
        }
    }

    /// <summary>
    /// Death run: the boss keeps moving with a speed shaped by the curve for deadBackDuration, then
    /// moves on to the bomb phase.
    /// </summary>
    private class DeadBackState : State<BossEnemy>
    {
        private Timer timer;
        public DeadBackState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            // The duration is captured in Awake. Later changes to deadBackDuration need a new
            // instance.
            timer = new Timer(owner.deadConfig.deadBackDuration, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
        }

        public override void Update()
        {
            timer.Update();
            var deadConfig = owner.deadConfig;
            float speed = deadConfig.deadBackSpeedCurve.Evaluate(timer.NormalizedTime) * deadConfig.deadBackSpeed;
            owner.locomotion.Speed = speed;
            if (timer.IsEnd)
            {
                hsm.ChangeState("DeadBombState", true);
            }
        }
    }

    /// <summary>
    /// Slowed-time explosion phase, which lasts until the player comes within
    /// deadConfig.distanceBetweenPlayer.
    /// </summary>
    private class DeadBombState : State<BossEnemy>
    {
        public DeadBombState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            
        }

        public override void OnEnter()
        {
            owner.bombDeadFx.PlayFx(true);
            // Enables the configured time scale and stops battle ticks. Update then restores the
            // time scale before leaving.
            owner.deadConfig.timeScaleController.EnableTimeScale(true);
            owner.animator.SetTrigger("HurtLoop");
            BossBattleController.Instance.DisableTicks();
        }

        public override void OnExit()
        {
            owner.bombDeadFx.PlayFx(false);
            owner.animator.ResetTrigger("HurtLoop");
            owner.animator.SetTrigger("ExitHurtLoop");
        }

        public override void Update()
        {
            // Advances the effect and the animator with unscaled time so they keep their pace
            // while the game time scale is changed.
            owner.bombDeadFx.Simulate(Time.unscaledDeltaTime, true, false);
            owner.animator.Update(Time.unscaledDeltaTime);
            float distance = CurvySplineHelper.DistanceBetweenTarget(owner.locomotion, PlayerController.Instance.locomotion);
            if (distance < owner.deadConfig.distanceBetweenPlayer)
            {
                owner.deadConfig.timeScaleController.EnableTimeScale(false);
                hsm.ChangeState("DeadState", true);
            }
        }
    }

    /// <summary>
    /// Final death: stops movement and effects, records kill statistics, hides the boss HP, and
    /// removes the boss once the death animation finishes.
    /// </summary>
    private class DeadState : State<BossEnemy>
    {
        public DeadState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
           
        }

        public override void OnEnter()
        {
            owner.moveFx.gameObject.SetActive(false);
            owner.moveFx.Stop();
            owner.animator.SetTrigger("Die");
            owner.locomotion.Speed = 0;
            EnemyHelper.EnemyStatistic(owner ,owner.connectTaskType);
            BossBattleController.Instance.EnableBossHP = false;
            BossBattleController.Instance.DisableTicks();
        }

        public override void Update()
        {
            // Kill is not called on entry but each frame here, once the Death-tagged animation has
            // exited.
            if (owner.animatorStateController.IsExit(DeathTagHash))
            {
                owner.Kill();
            }
        }
    }

    /// <summary>
    /// Stunned state with no Update of its own. Damage leaves it on a PlayerQTE hit, and external
    /// calls can also move it on.
    /// </summary>
    private class DizzyState : State<BossEnemy>
    {
        public DizzyState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
           
        }

        public override void OnEnter()
        {
            // Clearing the opposite trigger first keeps a pending one from firing right after the
            // switch.
            owner.animator.ResetTrigger("EndDizzy");
            owner.animator.SetTrigger("StartDizzy");
            owner.locomotion.Speed = 0;
            PlayerController.Instance.NotifyBossDizzy();
            if (owner.dizzyFx)
            {
                owner.dizzyFx.gameObject.SetActive(true);
                owner.dizzyFx.Play();
            }
        }

        public override void OnExit()
        {
            owner.animator.ResetTrigger("StartDizzy");
            owner.animator.SetTrigger("EndDizzy");
            if (owner.dizzyFx)
            {
                owner.dizzyFx.gameObject.SetActive(false);
                owner.dizzyFx.Stop();
            }
        }
    }

    /// <summary>
    /// Stationary taunt. TargetInSight and MoveInState enter it; StartTaunt and StopMove leave it.
    /// </summary>
    private class TauntState : State<BossEnemy>
    {
        public TauntState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            
        }
        public override void OnEnter()
        {
            owner.animator.SetTrigger("StartTaunt");
            owner.locomotion.Speed = 0;
        }
    }

    /// <summary>
    /// Retreat at backForwardSpeed until the distance to the player passes battleDitance, then
    /// escape or resume moving.
    /// </summary>
    private class BackState : State<BossEnemy>
    {
        public BackState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            
        }
        public override void OnEnter()
        {
            owner.animator.SetInteger("Speed", 1);
            owner.locomotion.Speed = owner.backForwardSpeed;
        }

        public override void Update()
        {
            float distance = CurvySplineHelper.DistanceBetweenTarget(owner.locomotion, PlayerController.Instance.locomotion);
            if (distance > owner.battleDitance)
            {
				// With escapeCount 3, hurtCount 3 or 6 escapes and 4 or 5 moves. A hurtCount of 0
				// also satisfies this.
				if(owner.hurtCount % owner.escapeCount == 0)
				{
					hsm.ChangeState("EscapeState", true);
				}
				else
				{
					hsm.ChangeState("MoveState", true);
				}
            }
        }
    }

    /// <summary>
    /// Waits until the player is within battleDitance, then switches to MoveState.
    /// </summary>
    private class ForwardState : State<BossEnemy>
    {
        public ForwardState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            
        }
        public override void OnEnter()
        {
            // The run animation plays while locomotion speed is zero, so the gap changes only
            // through the player's movement.
            owner.animator.SetInteger("Speed", 1);
            owner.locomotion.Speed = 0;
        }
        public override void OnExit()
        {
            owner.animator.SetInteger("Speed", 0);
        }

        public override void Update()
        {
            float distance = CurvySplineHelper.DistanceBetweenTarget(owner.locomotion, PlayerController.Instance.locomotion);
            if (distance < owner.battleDitance)
            {
                hsm.ChangeState("MoveState", true);
            }
        }
    }

    /// <summary>
    /// Moves at moveSpeed between attacks. Once the cooldown timer ends, it either closes in or
    /// starts the next attack pattern.
    /// </summary>
    private class MoveState : State<BossEnemy>
    {
        private Timer timer;
        public MoveState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            // Built in Awake from attackCoolDownTime, so later changes to that field are not
            // picked up.
            timer = new Timer(owner.attackCoolDownTime);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.animator.SetInteger("Speed", -1);
            owner.locomotion.Speed = owner.moveSpeed;
        }
        public override void OnExit()
        {
            owner.animator.SetInteger("Speed", 0);
        }

        public override void Update()
        {
            timer.Update();
            // Nothing is started from here until a first forward attack has made attackCount
            // nonzero.
            if (timer.IsEnd && owner.attackCount != 0)
            {
                float distance = CurvySplineHelper.DistanceBetweenTarget(owner.locomotion, PlayerController.Instance.locomotion);
                if (distance > owner.battleDitance)
                {
                    hsm.ChangeState("ForwardState", true);
                }
                else
                {
                    owner.SwitchAttackPattern();
                }
            }
        }
    }

    /// <summary>
    /// Forward-shot attack. Each time an attack animation ends it fires one bullet at the next
    /// chosen lane, and it runs one or more waves before returning to MoveState.
    /// </summary>
    private class AttackState : State<BossEnemy>
    {
        public AttackState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {

        }

        private int bulletShooted = 0;

        private int bulletWaveCount = 0;

        private CurvySpline[] points;

        /// <summary>
        /// Index of the bullet that is forced revertable in tutorial mode; -1 when no bullet is
        /// forced.
        /// </summary>
        private int revertBulletIndex = -1;

        public override void OnEnter()
        {
            DoAttack();
            owner.locomotion.Speed = owner.moveSpeed;

            // The first attack after Init, and any tutorial attack, fires a single wave. The first
            // one also slows time through attackTimeScale.
            if (owner.attackCount == 0 || owner.CheckInTutorialMode())
            {
                owner.attackTimeScale.EnableTimeScale(true);
                bulletWaveCount = 1;
            }
            else
            {
                bulletWaveCount = UnityEngine.Random.Range(owner.bulletWaveNumberMin, owner.bulletWaveNumberMax);
            }
            points = owner.GetShootPoint();
            owner.attackCount++;
            bulletShooted = 0;

            if (owner.CheckInTutorialMode())
            {
                TutorialManager.Instance.SetCurrentPendingTrigger(TutorialManager.TutorialTrigger.LockInput);
                // In the tutorial the second bullet of the first pattern use is revertable;
                // otherwise the first bullet is.
                if (owner.patternCount == 1)
                {
                    revertBulletIndex = 1;
                }
                else
                {
                    revertBulletIndex = 0;
                }
            }
            else
            {
                revertBulletIndex = -1;
            }
        }

        public override void OnExit()
        {
            owner.animator.ResetTrigger("Attack");
        }

        public override void Update()
        {
            // attackCount is 1 only during the first attack after Init, the one that slowed time.
            // The animator and muzzle effect are advanced with unscaled time so they are not
            // slowed.
            if (owner.attackCount == 1)
            {
                owner.animator.Update(Time.unscaledDeltaTime);
                owner.shootConfig.fx.Simulate(Time.unscaledDeltaTime, true, false);
            }
            if (PlayerController.Instance.IsDead)
            {
                hsm.ChangeState("MoveState", true);
            }
            if (owner.animatorStateController.IsExit(AttackTagHash))
            {
                CurvySpline pointAX = points[bulletShooted];
                // Random revert chance, replaced in the tutorial. With three lanes and
                // revertBulletIndex 1, bullets 0 and 2 cannot revert and bullet 1 can.
                bool canRevert = UnityEngine.Random.Range(0.0f, 1.0f) < owner.shootConfig.revertPropability;

                if (revertBulletIndex == bulletShooted)
                {
                    canRevert = true;
                }
                else if (owner.CheckInTutorialMode())
                {
                    canRevert = false;
                }
                Shoot(owner.shootConfig.shootPoint, canRevert, pointAX);
                bulletShooted++;
                // After the last lane of a wave, a new lane set is drawn for the next wave, or the
                // state ends when no waves remain.
                if (bulletShooted == points.Length)
                {
                    if (bulletWaveCount > 1)
                    {
                        bulletWaveCount--;
                        points = owner.GetShootPoint();
                        bulletShooted = 0;
                        DoAttack();
                    }
                    else
                    {
                        hsm.ChangeState("MoveState", true);
                    }
                }
                else
                {
                    DoAttack();
                }
            }
        }

        /// <summary>
        /// Triggers the attack animation, sound and muzzle effect. The next bullet fires when this
        /// animation ends.
        /// </summary>
        void DoAttack()
        {
            owner.animator.SetTrigger("Attack");
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.BossAttack);
            owner.shootConfig.fx.PlayFx(true);
        }

        /// <summary>
        /// Spawns one forward projectile on the given spline at the shoot point. The spline
        /// distance to the player and the boss's attack point are passed to it.
        /// </summary>
        void Shoot(Transform shootPoint, bool canRevert, CurvySpline curvy)
        {
            // A lane without a side spline yields null here, and that bullet is skipped while
            // still counting as shot.
            if (curvy == null)
            {
                return;
            }
            GameObject projectileGo = GameObject.Instantiate(owner.shootConfig.projectile) as GameObject;
            projectileGo.transform.position = shootPoint.position;
            Projectile projectile = projectileGo.GetComponent<Projectile>();
            if (projectile)
            {
                projectile.canRevert = canRevert;
                float distance = CurvySplineHelper.DistanceBetweenTarget(owner.locomotion, PlayerController.Instance.locomotion);
                projectile.InitSpline(curvy, shootPoint.position , shootPoint.localPosition.y , distance);
                projectile.InitAttackBox(owner.attackPoint);
                projectile.ownerTransform = owner.transform;
            }
        }
    }

    /// <summary>
    /// Plays a hurt animation toward the hit side at slowMoveSpeed, then escapes, retreats or
    /// chases when it ends.
    /// </summary>
    private class HurtState : State<BossEnemy>
    {
        public HurtState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            
        }
        public override void OnEnter()
        {
            switch (owner.hurtDirection)
            {
                case HurtDirection.Left:
                    owner.animator.SetTrigger("LeftHurt");
                    break;
                case HurtDirection.Right:
                    owner.animator.SetTrigger("RightHurt");
                    break;
                case HurtDirection.Center:
                    owner.animator.SetTrigger("CenterHurt");
                    break;
                default:
                    break;
            }

            owner.locomotion.Speed = owner.slowMoveSpeed;
        }

        public override void Update()
        {
            if (owner.animatorStateController.IsExit(HurtTagHash))
            {
				// Same escape rule as BackState. Otherwise the distance to the player picks
				// retreat or chase.
				if(owner.hurtCount % owner.escapeCount == 0)
				{
					hsm.ChangeState("EscapeState", true);
				}
				else
				{
					float distance = CurvySplineHelper.DistanceBetweenTarget(owner.locomotion, PlayerController.Instance.locomotion);
					if (distance < owner.battleDitance)
					{
						hsm.ChangeState("BackState", true);
					}
					else
					{
						hsm.ChangeState("ForwardState", true);
					}
				}
            }
        }
    }

    /// <summary>
    /// Holds the model at the end of the entry spline (TF 1) every frame until MoveIn starts the
    /// entry slide.
    /// </summary>
    public class PreMoveInState : State<BossEnemy>
    {
        private Transform model;

        public PreMoveInState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            
        }

        public override void Update()
        {
            model = owner.moveInConfig.modelPoint;
            var moveInSpline = owner.moveInConfig.moveInSpline;
            // Interpolate gives a spline-local point, which TransformPoint converts to world
            // space.
            Vector3 position = moveInSpline.Interpolate(1);
            position = moveInSpline.transform.TransformPoint(position);
            model.position = position;
        }
    }

    /// <summary>
    /// Entry slide: moves the model from the spline's end (TF 1) to its start (TF 0) over
    /// moveDuration while it turns, then taunts.
    /// </summary>
    public class MoveInState : State<BossEnemy>
    {
        private Timer timer;

        private float currentTF;

        private Transform model;

        private Quaternion startRotation;

        private Quaternion endRotation;

        public MoveInState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            // Duration and rotations are captured in Awake.
            timer = new Timer(owner.moveInConfig.moveDuration, false);
            startRotation = owner.moveInConfig.startRotation;
            endRotation = owner.moveInConfig.endRotation;
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.locomotion.Speed = 0;
            currentTF = 0;
            model = owner.moveInConfig.modelPoint;
            var moveInSpline = owner.moveInConfig.moveInSpline;
            Vector3 position = moveInSpline.Interpolate(currentTF);
            position = moveInSpline.transform.TransformPoint(position);
            model.position = position;

        }

        public override void Update()
        {
            timer.Update();
            float tf = timer.NormalizedTime;
            // Squaring the time eases the slide in. A normalized time of 0.5 gives 0.25, so TF is
            // 0.75 and a quarter of the path is covered at half time.
            currentTF = Mathf.Lerp(1.0f , 0.0f, tf * tf);
            var moveInSpline = owner.moveInConfig.moveInSpline;
            Vector3 position = moveInSpline.Interpolate(currentTF);
            position = moveInSpline.transform.TransformPoint(position);
            model.position = position;
            model.localRotation = Quaternion.Slerp(startRotation, endRotation, tf);
            if (timer.IsEnd)
            {
                hsm.ChangeState("TauntState", true);
            }
        }
    }

    /// <summary>
    /// Wind-up for the back shot: switches to the enemy camera, hides the boss HP, and plays
    /// attackAnimationCount attack animations before bullets spawn.
    /// </summary>
    private class PreBackShootState : State<BossEnemy>
    {
        public PreBackShootState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            
        }

        private int attackCount = 0;

        public override void OnEnter()
        {
            BossBattleController.Instance.EnableBossHP = false;
            BossBattleController.Instance.ChangeToEnemyCamera();

            attackCount = owner.backShootConfig.attackAnimationCount;

            DoAttack();
        }

        public override void Update()
        {
            if (owner.animatorStateController.IsExit(AttackTagHash))
            {
                // Each DoAttack lowers the count, so with a count of 3 exactly three animations
                // play before BackShootState.
                if (attackCount <= 0)
                {
                    hsm.ChangeState("BackShootState", true);
                }
                else
                {
                    DoAttack();
                }
            }
        }

        void DoAttack()
        {
            owner.animator.SetTrigger("Attack");
            ParticleSystem fx = owner.shootConfig.fx;
            fx.PlayFx(true);
            attackCount -= 1;
        }
    }

    /// <summary>
    /// Spawns back-shot bullets ahead of the boss, one immediately and then one per
    /// bulletReshootSpan, while the player's input is reversed.
    /// </summary>
    private class BackShootState : State<BossEnemy>
    {
        private Timer timer;
        public BackShootState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.backShootConfig.bulletReshootSpan);
        }

        int bulletCount = 0;

        public override void OnEnter()
        {
            BossBattleController.Instance.ChangeToForwardPlayerCamera();
            var bsConfig = owner.backShootConfig;

            // The integer Random.Range excludes bulletCountMax.
            bulletCount = UnityEngine.Random.Range(bsConfig.bulletCountMin, bsConfig.bulletCountMax);

            Shoot();
            // Rebuilt on each entry so a reshoot span set by SetupBossEnemy takes effect.
            timer = new Timer(owner.backShootConfig.bulletReshootSpan);
            timer.Reset();

            PlayerController.Instance.revertInput = true;
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                timer.Reset();
                // After the last bullet the state still waits one more span before switching to
                // the wait state.
                if (bulletCount <= 0)
                {
                    hsm.ChangeState("BackShootWaitState", true);
                }
                else
                {
                    Shoot();
                }
            }
        }

        public override void OnExit()
        {
            PlayerController.Instance.revertInput = false;
        }

        /// <summary>
        /// Spawns one bullet on a random lane spline at distance2Player from the boss, level with
        /// the forward shoot point, and records it for later cleanup.
        /// </summary>
        void Shoot()
        {
            var bsConfig = owner.backShootConfig;
            CurvySpline curvy = owner.GetSingleShootPoint();

            CurvySpline usedSpline = null;

            // The helper reports through usedSpline which spline the position ended on, and the
            // bullet is bound to that spline.
            Vector3 targetPosition = CurvySplineHelper.GetTargetPositionByDistance(curvy , owner.transform.position , bsConfig.distance2Player , out usedSpline);
            targetPosition.y = owner.shootConfig.shootPoint.position.y;

            GameObject projectileGo = GameObject.Instantiate(owner.backShootConfig.projectile) as GameObject;
            projectileGo.transform.position = targetPosition;
            BackAttackBullet projectile = projectileGo.GetComponent<BackAttackBullet>();
            if (projectile)
            {
                projectile.InitSpline(usedSpline, targetPosition);
            }

            if (owner.backShootConfig.bulletContainer == null)
            {
                owner.backShootConfig.bulletContainer = new List<GameObject>();
            }

            owner.backShootConfig.bulletContainer.Add(projectileGo);
            bulletCount -= 1;
        }
    }

    /// <summary>
    /// Keeps the player's input reversed for waitDuration seconds of scaled time. On exit it
    /// restores HP display, input and camera, and destroys the remaining bullets.
    /// </summary>
    private class BackShootWaitState : State<BossEnemy>
    {
        private float timer;

        public BackShootWaitState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            
        }

        public override void OnEnter()
        {
            timer = owner.backShootConfig.waitDuration;
            PlayerController.Instance.revertInput = true;
        }

        public override void OnExit()
        {
            BossBattleController.Instance.EnableBossHP = true;
            PlayerController.Instance.revertInput = false;
            BossBattleController.Instance.ResumePlayerCamera();
            owner.ClearBackShootBullet();
        }

        public override void Update()
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                hsm.ChangeState("MoveState", true);
            }
        }
    }

    /// <summary>
    /// Single large shot on the center spline that the player reverts by clicking, with slowed time
    /// through bigShootTimeScale. It returns to MoveState when the attack animation ends.
    /// </summary>
    private class BigShootState : State<BossEnemy>
    {
        public BigShootState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {

        }

        public override void OnEnter()
        {
            owner.animator.SetTrigger("Attack");
            owner.shootConfig.fx.PlayFx(true);
            owner.bigShootTimeScale.EnableTimeScale(true);
            Shoot(owner.shootConfig.shootPoint, true, owner.locomotion.CurrentSpline);
        }

        public override void Update()
        {
            if (owner.animatorStateController.IsExit(AttackTagHash))
            {
                hsm.ChangeState("MoveState", true);
            }
        }

        /// <summary>
        /// Sets up the projectile for click reverting: it registers pointer clicks, takes
        /// bigBulletCount clicks, and shows its hint when one is found among its children.
        /// </summary>
        void Shoot(Transform shootPoint, bool canRevert, CurvySpline curvy)
        {
            GameObject projectileGo = GameObject.Instantiate(owner.bigShootPrefab) as GameObject;
            projectileGo.transform.position = shootPoint.position;
            Projectile projectile = projectileGo.GetComponent<Projectile>();
            if (projectile)
            {
                projectile.RegisterPointerClickEvent();
                projectile.canRevert = canRevert;
                projectile.clickCount = owner.bigBulletCount;
                projectile.revertPattern = Projectile.RevertPattern.Click;
                float distance = CurvySplineHelper.DistanceBetweenTarget(owner.locomotion, PlayerController.Instance.locomotion);
                projectile.InitSpline(curvy, shootPoint.position, shootPoint.localPosition.y, distance);
                projectile.InitAttackBox(owner.attackPoint);
                projectile.ownerTransform = owner.transform;
                ProjectileHint hint = projectile.GetComponentInChildren<ProjectileHint>(true);
                if (hint)
                {
                    hint.SetEnableHint(true);
                    projectile.hint = hint;
                }
            }
        }
    }

    /// <summary>
    /// Runs at escapeSpeed for escapeTime, then hides in RelaxState. Damage ignores hits during
    /// both states.
    /// </summary>
    private class EscapeState : State<BossEnemy>
    {
        private Timer timer;
        public EscapeState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.escapeTime);
        }

        public override void OnEnter()
        {
            // Rebuilt on entry so an escapeTime set by SetupBossEnemy applies.
            timer = new Timer(owner.escapeTime);
            timer.Reset();
            owner.locomotion.Speed = owner.escapeSpeed;
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState("RelaxState", true);
            }
        }
    }
	
    /// <summary>
    /// Hides the boss and its HP for a random time, then places it ahead of the player and resumes
    /// moving.
    /// </summary>
    private class RelaxState : State<BossEnemy>
    {
        private Timer timer;
        public RelaxState(BossEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {

        }

        public override void OnEnter()
        {
            // The float Random.Range includes both ends of relaxTime.
            float duration = UnityEngine.Random.Range(owner.relaxTime.x , owner.relaxTime.y);
            timer = new Timer(duration, false);
            BossBattleController.Instance.BossVisible = false;
            BossBattleController.Instance.EnableBossHP = false;
            timer.Reset();
            owner.locomotion.Speed = 0;
            // Disabling the CharacterController also stops UpdateTransform from moving the boss
            // while it is hidden.
            owner.SetBossVisible(false);
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                CurvySpline centerSpline = PlayerController.Instance.GetCenterSpline();
                Vector3 position = PlayerController.Instance.transform.position;
                CurvySpline resultSpline = null;
                // The boss reappears visibleDistance along the player's center spline from the
                // player, and locomotion is re-initialised on the spline the helper reports.
                position = CurvySplineHelper.GetTargetPositionByDistance(centerSpline , position , GameElementController.Instance.visibleDistance , out resultSpline);
                owner.transform.position = position;
                owner.locomotion.Init(resultSpline, position);
                hsm.ChangeState("MoveState", true);
            }
        }

        public override void OnExit()
        {
            owner.SetBossVisible(true);
            BossBattleController.Instance.EnableBossHP = true;
            BossBattleController.Instance.BossVisible = true;
        }
    }
    #endregion

    #region CounterMethod
    /// <summary>
    /// Counter-attack settings reported to the counter system: click input, camera rotation, and
    /// the timing and camera points set on this component.
    /// </summary>
    public CounterInputType InputType
    {
        get
        {
            return CounterInputType.Click;
        }
    }

    public IDamageable DamageInstance
    {
        get
        {
            return this;
        }
    }

    public int CounterMaxCount
    {
        get
        {
            return counterMaxCount;
        }
    }

    public float CounterTimeSpan
    {
        get
        {
            return counterTimeSpan;
        }
    }

    public bool IsCountered
    {
        get
        {
            return false;
        }
        set
        {
           
        }
    }

    public bool NeedRotateCamera
    {
        get
        {
            return true;
        }
    }

    public float CameraHoldTime
    {
        get
        {
            return cameraHoldTime;
        }
    }

    public float TauntDuration
    {
        get
        {
            return tauntDuration;
        }
    }

    public IEnemy EnemyInstance
    {
        get
        {
            return this;
        }
    }

    public Transform CameraFollowPoint
    {
        get
        {
            return cameraFollowPoint;
        }
    }

    public Transform[] CameraPoints
    {
        get
        {
            return cameraPoints;
        }
    }

    public Transform EnemyTransform
    {
        get
        {
            return this.transform;
        }
    }

    public void OnCounterStart()
    {
    }

    public void OnCounterEnd(bool success)
    {

    }

    public void UpdateSlideTask()
    {

    }

    public void MoveIn()
    {
        hsm.ChangeState("MoveInState", true);
    }

    public void DoCoinExplode()
    {
        GameElementSplineMove coinMove = GameElementSplineMove.Instance;
        if (coinMove)
            coinMove.ApplyCoinExplode(wreckOffset, this.transform, true);
    }

    /// <summary>
    /// Deals one counter click's damage and plays hurt feedback. With player attack point 10 and
    /// maxClickCountPrefer 20, each call removes 1 HP.
    /// </summary>
    public void PlayCounterHurtAnimation()
    {
        float attackPoint = PlayerController.Instance.attributeConfig.AttackPoint;
        // Goes through the HP setter, so the fill and listeners update on every click.
        this.HP -= 2 * attackPoint / maxClickCountPrefer;
        // Lethal damage starts the death run at once and cancels the player's counter.
        if (this.HP <= 0)
        {
            isDead = true;
            hsm.ChangeState("DeadBackState", true);
            UpdateInfoDisplay();
            PlayerController.Instance.counterController.ForceCancelCounter();
            return;
        }

        // If layer 1 is already in a CounterHurt-tagged state, the animation is not retriggered.
        // The HP loss above still applies.
        AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(1);
        if (currentState.tagHash == CounterHurtTagHash)
            return;

        animator.SetTrigger("CounterHurt");

        int fxIndex = UnityEngine.Random.Range(0, hurtFxPoints.Length);
        Transform parentTransform = hurtFxPoints[fxIndex];

        var pFx = ParticlePool.Instance;
        // The hurt effect prefab is registered with the pool on first use, capped at
        // MaxHurtFxNumber instances, and spawned at a random hurt point.
        if (!pFx.fxPool.CheckPrefabInPool(this.hurtFx))
        {
            pFx.RegisterPrefab(this.hurtFx, MaxHurtFxNumber);
        }
        var go = pFx.CreateFx(this.hurtFx
                , parentTransform.position
                , parentTransform.rotation);
    }
    #endregion

    public void UpdateAnimator(float deltaTime)
    {
        animator.Update(deltaTime);
    }

    /// <summary>
    /// Destroys every recorded back-shot bullet still alive and empties the list.
    /// BackShootWaitState calls it on exit.
    /// </summary>
    public void ClearBackShootBullet()
    {
        if (backShootConfig.bulletContainer == null)
        {
            return;
        }
        foreach (var go in backShootConfig.bulletContainer)
        {
            if (go)
                GameObject.Destroy(go);
        }
        backShootConfig.bulletContainer.Clear();
    }

    /// <summary>
    /// Counts the attack, may switch to a different pattern from attackConfig, and enters the
    /// matching attack state.
    /// </summary>
    public void SwitchAttackPattern()
    {
        patternCount += 1;
        totalAttackCount += 1;
        List<BossAttackPattern> availbaleAttackPattern = new List<BossAttackPattern>();
        availbaleAttackPattern.AddRange(attackConfig);
        // Removes only one entry equal to the current pattern, so a duplicate in attackConfig can
        // still be drawn.
        availbaleAttackPattern.Remove(currentAttackPattern);

        // With a tutorial manager present, a pattern is kept until patternCount passes 2. Starting
        // from Attack (count 1), the next call makes 2 and repeats, and the one after makes 3 and
        // switches. Without a tutorial manager, every call switches when another pattern exists.
        bool canSwitch = !TutorialManager.Instance || patternCount > 2;
        if (availbaleAttackPattern.Count > 0 && canSwitch)
        {
            int index = UnityEngine.Random.Range(0, availbaleAttackPattern.Count);
            BossAttackPattern pattern = availbaleAttackPattern[index];
            currentAttackPattern = pattern;
            patternCount = 1;
        }

        switch (currentAttackPattern)
        {
            case BossAttackPattern.ForwardShoot:
                hsm.ChangeState("AttackState", true);
                break;
            case BossAttackPattern.BackShoot:
                hsm.ChangeState("PreBackShootState", true);
                break;
            case BossAttackPattern.BigShoot:
                hsm.ChangeState("BigShootState", true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Tutorial mode holds only while a TutorialManager exists and no more than
    /// TotalTutorialAttackCount attacks have been counted, so the first two attacks are tutorial
    /// ones.
    /// </summary>
    public bool CheckInTutorialMode()
    {
        var tutorialMgr = TutorialManager.Instance;
        if (tutorialMgr == null)
        {
            return false;
        }
        return totalAttackCount <= TotalTutorialAttackCount;
    }

    /// <summary>
    /// Toggles the model root and the CharacterController together, so a hidden boss neither shows
    /// nor moves.
    /// </summary>
    public void SetBossVisible(bool visible)
    {
        characterController.enabled = visible;
        bossRoot.SetActive(visible);
    }

	/// <summary>
	/// Copies escape, relax and attack-pattern tuning from config. Values the states read on entry
	/// take effect the next time those states are entered.
	/// </summary>
	public void SetupBossEnemy(BossEnemyConfig config)
	{
		if (!config) 
		{
			return ;
		}
		escapeCount = config.escapeCount;
		escapeTime = config.escapeDuration;
		relaxTime = config.relaxTimeRange;
		// attackConfig is rebuilt in config order. Repeated patterns are added again, and their
		// later entries overwrite earlier counts.
		attackConfig.Clear ();
		foreach(var attackWave in config.attackPatterns)
		{
			attackConfig.Add (attackWave.attackPattern);
			switch (attackWave.attackPattern)
			{
			case BossAttackPattern.ForwardShoot:
				bulletWaveNumberMin = attackWave.attackWaveMin;
				bulletWaveNumberMax = attackWave.attackWaveMax;
				break;
			case BossAttackPattern.BackShoot:
				backShootConfig.bulletCountMin = attackWave.attackWaveMin;
				backShootConfig.bulletCountMax = attackWave.attackWaveMax;
				backShootConfig.bulletReshootSpan = attackWave.bossWaveWaitTime;
				break;
			case BossAttackPattern.BigShoot:
				break;
			default:
				break;
			}
		}
	}
}

