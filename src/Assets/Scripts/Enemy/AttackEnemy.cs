/*
 * Drives one pooled enemy that runs along spline lanes, attacks the player and is destroyed by the
 * player's attacks. Awake builds a hierarchical state machine from the nested state classes, and
 * Init resets the enemy each time the spawner reuses it. Each frame Update ticks the state machine
 * first and then UpdateTransform, which moves the CharacterController. The states steer that
 * movement through shared fields: MoveSpeed, disableLocomotion, useRealTimeLocomotion and
 * jumpMovement. Sensor callbacks start attacks, lane switches and movement, and Damage routes hits
 * into the dizzy, crash or dead states. On a counted kill, Statistic hands out rewards, and Kill
 * returns the object to EnemySpawner.
 */
using UnityEngine;
using System.Collections.Generic;
using Gravity.IxvoVia;
using FluffyUnderware.Curvy;

public class AttackEnemy : MonoBehaviour, ISlicableTarget, IEnemy, IMoveable, IDamageable, ISummonable, IEnemyGroup, IDynamicGroupElement
{
    /// <summary>
    /// Selects the behaviour branch. DoAttack acts only for Normal, Jump, Boost and Shoot. Boost
    /// and Escape start in PreBoostState. Tank enemies ignore most damage, as set out in
    /// CheckIfIgnoreDamage.
    /// </summary>
    public enum AttackType
    {
        None,
        Normal,
        Tank,
        Jump,
        Boost,
        Escape,
        Shoot
    }

    public enum MoveType
    {
        None,
        BackTrack,
        ForeheadTrack,
    }
    /// <summary>
    /// Timing for the attack-box window, counted in seconds from entering the attack state.
    /// NormalAttackState reads it, and so does JumpAttackState.
    /// </summary>
    [System.Serializable]
    public class AttackConfig
    {
        /// <summary>
        /// Seconds after entry at which the attack box turns on and isPreparingAttack goes false.
        /// </summary>
        public float attackDelayTime;
        /// <summary>
        /// Seconds after entry at which the attack box turns off again. It should be larger than
        /// attackDelayTime for the window to stay open.
        /// </summary>
        public float attackEndTime;

        public AttackConfig()
        {
            attackDelayTime = 0;
            attackEndTime = 0;
        }
    }

    /// <summary>
    /// Settings for the vertical arc of JumpAttackState.
    /// </summary>
    [System.Serializable]
    public class JumpAttackConfig
    {
        /// <summary>
        /// Sampled over the jump's normalized time, 0 to 1, and multiplied by yScale to give the
        /// height.
        /// </summary>
        public AnimationCurve jumpHeightCurve;
        public float yScale;
        /// <summary>
        /// Length of the jump timer. JumpAttackState also copies it into locomotion.switchDuration.
        /// </summary>
        public float jumpDurationTime;
        public float offset = 3;

        public JumpAttackConfig()
        {
            jumpHeightCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            yScale = 1;
            jumpDurationTime = 1;
        }
    }

    /// <summary>
    /// Settings shared by the Boost and Escape enemies while they charge along the lane.
    /// </summary>
    [System.Serializable]
    public class BoostAttackConfig
    {
        /// <summary>
        /// Shown while the enemy is active. Hurt and perfect-attack knockback hide them, and they
        /// are shown again on exit and in Init.
        /// </summary>
        public GameObject[] bombs;
        public GameObject explosionFx;
        public AnimationCurve boostSpeedCurve;
        /// <summary>
        /// Becomes MoveSpeed during BoostingState. For Escape enemies, Init overwrites it with the
        /// spawn config's moveSpeed.
        /// </summary>
        public float scale;
        /// <summary>
        /// Seconds of boosting before the enemy goes to DeadState by itself.
        /// </summary>
        public float duration;
        public float preBoostDuration;
        public float fxVisibleDistance;
        /// <summary>
        /// Seconds into BoostingAttackState before the attack box turns on.
        /// </summary>
        public float delayAttackDuration = 0.2f;
        public BoostAttackConfig()
        {
            scale = 1;
            duration = 1;
            boostSpeedCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        }
    }

    /// <summary>
    /// Flight parameters for an enemy released from a group. forwardAcceleration comes from the
    /// inspector; GroupDeployed and FloatingState.OnEnter fill in the internal fields at run time.
    /// </summary>
    [System.Serializable]
    public class FloatingConfig
    {
        public float forwardAcceleration;
        internal float downAcceleration;
        internal float duration;
        internal Vector3 targetPosition;
        internal Vector3 speed;
    }

    /// <summary>
    /// Describes a knockback motion. deathConfig uses duration, speedScale and the fx fields;
    /// perfectBackConfig uses the speed and height curves.
    /// </summary>
    [System.Serializable]
    public class KnockBackConfig
    {
        public AnimationCurve speedCurve;
        public float duration;
        public float speedScale;
        public AnimationCurve yScaleCurve;
        public float scaleY;
        public Transform fxParent;
        public GameObject fxPrefab;
        /// <summary>
        /// Particle instance started by DeadState, kept here so that Kill can stop it.
        /// </summary>
        internal GameObject fx;
        public KnockBackConfig()
        {
            duration = 1;
            speedScale = 1;
            speedCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        }
    }

    /// <summary>
    /// Data for the arcing jump-in of a summoned enemy. DoSummon sets the internal fields and
    /// JumpInState plays the arc.
    /// </summary>
    [System.Serializable]
    public class SummomConfig
    {
        public AnimationCurve jumpCurve;
        public float jumpScale;
        /// <summary>
        /// Offset of the start point from the landing point. DoSummon randomly mirrors its x so the
        /// enemy jumps in from either side.
        /// </summary>
        public Vector3 jumpOffset;
        public float duration;

        /// <summary>
        /// True between DoSummon and Kill. While it is set, Init leaves the current state alone
        /// instead of forcing IdleState.
        /// </summary>
        internal bool isSummoned;
        internal Vector3 targetPosition;
        internal Vector3 startPosition;
    }

    [System.Serializable]
    public class CrashConfig
    {
        public float duration;
        public float distanceAmount;

        public float upDuration;
        public float downPoint;
        public Vector3 offset;
    }

    /// <summary>
    /// Bullet settings for ShootState. The bullet is fired delayShoot seconds after the state is
    /// entered.
    /// </summary>
    [System.Serializable]
    public class ShootConfig
    {
        public GameObject bulletPrefab;
        public Transform shootPoint;
        public float delayShoot = 0.5f;
        public ParticleSystem shootFx;
    }

    /// <summary>
    /// Task counters credited on a counted kill. InitTaskType replaces this array in Awake for
    /// every attack type except None and Tank, so inspector values only last for those two.
    /// </summary>
    public KPIType[] connectTaskType;
    /// <summary>
    /// Task counters credited once each by UpdateSliceDeadTask.
    /// </summary>
    public KPIType[] sliceTaskType;

    public Vector2 dropRange;
    public float score = 10;
    public float moveDuration;
    /// <summary>
    /// Starting hit points. Init records the value in hpTotal, and the fill ratio is measured
    /// against it.
    /// </summary>
    public float hp = 10;
    public float feverEnergy = 10;
    public float exp = 1f;
    public Vector2 emotionTimeRange = new Vector2(1, 3);
    public Vector3 maxDeadDirection;

    /// <summary>
    /// Vertical speed in units per second, added while no jump offset is active. With -10 and a
    /// 0.02 s frame, the enemy drops 0.2 units that frame.
    /// </summary>
    public float gravitySpeed = -10;
    public float moveSpeed = 2;
    public float backSpeed = 2;
    public float backDuration = 1;
    /// <summary>
    /// Minimum seconds between two hits that Damage accepts.
    /// </summary>
    public float invincibleTime = 0.5f;
    public float laneWidth = 2;
    public float idleAnimationChangeTime = 3;
    public float faceRotationDamping = 10f;
    public float detectDistance = 1;
    /// <summary>
    /// Seconds after an attack before OnTargetInsight can start another one.
    /// </summary>
    public float attackCoolDownTime = 4;
    public float tauntPropability = 0.1f;
    /// <summary>
    /// Yaw range in degrees around the player's facing, used to pick the death direction after
    /// slice and slide kills.
    /// </summary>
    public Vector2 damageDirectionRange = new Vector2(-15, 15);

    [Header("UI")]
    public EnemyInfoItem enemyInfo;
    public Animator findAnimator;
    public AttackType attackType;
    public MoveType moveType;
    public LaneLocomotion locomotion;
    public GameObject normalShadow;
    public GameObject deadShadow;
    public AttackBox attackBox;
    public AttackBox deathAttackBox;
    public AttackBox closeAttackBox;
    public KnockOutController knockOutController;
    public SensorController attackSensor;
    public SensorController obstacleSensor;
    public SensorController moveSensor;
    public SensorController switchLaneSensor;

    public KnockBackConfig deathConfig;
    public KnockBackConfig perfectBackConfig;

    public AnimationCurve hurtAnimationBlend;
    public FloatingConfig floatingConfig;
    public float idleSmooth = 50;
    /// <summary>
    /// Fixed step given to the lane locomotion when it samples ahead, and also the length of
    /// locomotionTimer.
    /// </summary>
    public float locomotionUpdateTime = 0.25f;

    public SummomConfig summonConfig;
    public AttackConfig normalAttackConfig;
    public JumpAttackConfig jumpAttackConfig;
    public BoostAttackConfig boostAttackConfig;
    public CrashConfig crashConfig;
    public ShootConfig shootConfig;

    public GameObject hitFx;
    public GameObject runFxPrefab;
    public Transform runFxParent;

    public ParticleSystem attackFx;

    public GameObject dizzyFxPrefab;
    public Transform dizzyFxParent;

    public GameObject deadWreck;
    public Transform modelPoint;

    public bool forceMove;
    public EnemySpawner.EnemyType enemyType;

    public bool enableDebug;

    /// <summary>
    /// Collider that last entered the attack sensor. NormalAttackState clears it on exit.
    /// </summary>
    internal Transform target;
    /// <summary>
    /// Cooldown gate. DoAttack sets AttackCooling, and Update returns it to CanAttack once
    /// attackCoolDownTimer runs out.
    /// </summary>
    internal EnemyAttackState enemyAttackState;
    /// <summary>
    /// Set by SetupGroupItem while the enemy is part of a group, and cleared when FloatingState
    /// ends. While it is set, Damage rejects every hit.
    /// </summary>
    private bool ignoreDamage;

    private Vector3 damageDirection;

    /// <summary>
    /// Signed speed along world Z, stored on the locomotion. UpdateTransform reads it when the
    /// enemy is not side-stepping. MoveState makes it negative; the back, hurt and boost states
    /// make it positive.
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            return locomotion.Speed;
        }
        set
        {
            locomotion.Speed = value;
        }
    }

    private float hpFillAmount;
    /// <summary>
    /// Health ratio from 0 to 1, kept up to date by the HP setter.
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
        }
    }

    private Animator animator;
    private bool isPreparingAttack = false;
    private bool isDead = false;
    private CharacterController characterController;

    private HierarchicalStateMachine hsm;
    private AnimatorStateController animatorStateController;
    private bool canMove;

    private Shield shield;

    public bool CanMove
    {
        set { canMove = value; }
    }

    private bool rotationInit;

    internal bool disableLocomotion;

    /// <summary>
    /// Escape enemies are never valid targets, even while alive.
    /// </summary>
    public bool IsValidTarget
    {
        get
        {
            return !IsDead && !(attackType == AttackType.Escape);
        }
    }

    private EenemySwitchDirection switchLane = EenemySwitchDirection.None;
    /// <summary>
    /// Picks the lane-change direction. The lane sensor is switched on only when the direction is
    /// not None, so DoChangeLane cannot fire for an enemy that does not change lanes.
    /// </summary>
    public EenemySwitchDirection SwitchLane
    {
        set
        {
            switchLane = value;
            if (switchLaneSensor)
            {
                switchLaneSensor.SetEnable(switchLane != EenemySwitchDirection.None);
            }
        }
    }

    /// <summary>
    /// True in the states where the enemy is being pushed back or is boosting under its own speed.
    /// </summary>
    public bool IsMoving
    {
        get
        {
            return hsm.In("HurtState", "PerfectAttackHurtState", "BoostingState", "PreBoostState");
        }
    }

    private GameObject runFx;

    /// <summary>
    /// Set when the attack sensor fires during a side-step. Because both side states end in
    /// IdleState, IdleState then runs the postponed DoAttack.
    /// </summary>
    private bool pendingAttackEvent;

    /// <summary>
    /// Chooses the death effect in DeadState. True means a knock-out particle on the fx parent;
    /// false means the plain hit effect.
    /// </summary>
    private bool perfectAttackDead;

    /// <summary>
    /// Set by the side, hurt, perfect-back and boost states, all of which follow the locomotion
    /// rotation directly.
    /// </summary>
    private bool useRealTimeLocomotion;

    private Vector3 targetPosition;
    private Quaternion targetRotation;
    private Timer locomotionTimer;
    private Timer attackCoolDownTimer;
    private Timer invincibleTimer;

    /// <summary>
    /// Setting HP also recomputes the fill ratio. For example, with hpTotal 10 and HP set to 4,
    /// HpFillAmount becomes 0.4. If hpTotal is 0, the ratio is set to 1 to avoid dividing by zero.
    /// </summary>
    public float HP
    {
        get { return hp; }
        set
        {
            if (hp == value)
                return;
            hp = value;
            HpFillAmount = hpTotal == 0 ? 1 : Mathf.Clamp01(hp / hpTotal);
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
        set
        {
            if (feverEnergy == value)
                return;
            feverEnergy = value;
        }
    }

    public float Exp
    {
        get { return exp; }
        set
        {
            if (exp == value)
                return;
            exp = value;
        }
    }

    public bool IsDead
    {
        get { return isDead; }
    }

    /// <summary>
    /// Rotation captured in Start and given back to the transform on each Init.
    /// </summary>
    private Quaternion rotation;

    /// <summary>
    /// Per-frame vertical displacement written by the jump-style states. UpdateTransform uses it in
    /// place of gravity.
    /// </summary>
    private float jumpMovement;

    private float hpTotal;

    /// <summary>
    /// Controller height from Awake, put back in Init because DeadState shrinks Normal enemies.
    /// </summary>
    private float characterHeight;

    /// <summary>
    /// Prepares a pooled enemy for a new run. It resets UI, locomotion, transform, shadows, attack
    /// boxes, timers, health, state, animator and shield. It creates invincibleTimer, which Update
    /// and Damage both rely on.
    /// </summary>
    public void Init(InitConfig pConfig)
    {
        if (enemyInfo)
        {
            enemyInfo.Reset();
        }

        pendingAttackEvent = false;

        characterController.enabled = true;

        rotationInit = false;

        // An enemy that changes lanes needs the locomotion placed on the spline at the spawn
        // position, with direction ignored. Any other enemy only needs to know its spline.
        if (switchLane != EenemySwitchDirection.None)
        {
            locomotion.Init(pConfig.curvySpline, pConfig.position);
            disableLocomotion = false;
            locomotion.ignoreDirection = true;
        }
        else
        {
            locomotion.CurrentSpline = pConfig.curvySpline;
        }

        transform.position = pConfig.position;
        transform.localScale = Vector3.one;

        if (normalShadow && deadShadow)
        {
            normalShadow.SetActive(true);
            deadShadow.SetActive(false);
        }

        isDead = false;

        transform.rotation = rotation;

        // A fresh timer means the first hit after spawn is measured against invincibleTime,
        // following Timer's own start rules.
        invincibleTimer = new Timer(invincibleTime);

        attackBox.SetEnable(false);
        deathAttackBox.SetEnable(false);

        if (attackType == AttackType.Boost)
        {
            foreach (var bomb in boostAttackConfig.bombs)
            {
                bomb.SetActive(true);
            }
        }

        if (enemyInfo)
        {
            enemyInfo.gameObject.SetActive(attackType != AttackType.Escape);
        }

        // The current HP becomes the 100% mark, so the fill ratio is measured against the health
        // at spawn.
        hpTotal = HP;
        hpFillAmount = 1;

        // Passing false keeps the health bar hidden until the first accepted hit.
        UpdateInfoDisplay(false);

        // Boost and Escape enemies wait in PreBoostState before charging. A summoned enemy keeps
        // the state DoSummon gave it, so its jump-in is not cut short.
        if (attackType == AttackType.Boost || attackType == AttackType.Escape)
        {
            hsm.ChangeState("PreBoostState", true);
        }
        else if (!summonConfig.isSummoned)
        {
            hsm.ChangeState("IdleState", true);
        }

        characterController.height = characterHeight;

        if (attackType == AttackType.Escape)
        {
            boostAttackConfig.scale = pConfig.moveSpeed;
        }

        // Clears attack and death animations left on the upper layers from the previous use.
        ResetAnimator();

        // DoAttack makes the sensor's FollowPlayer ignore the owner's rotation. Here that is
        // reverted for the new run.
        if (attackSensor)
        {
            var fp = attackSensor.GetComponent<FollowPlayer>();
            if (fp)
                fp.ignoreOwnerRotation = false;
        }
        if (switchLaneSensor)
        {
            switchLaneSensor.SetEnable(true);
        }

        // The shield is optional. Its hit points are the spawn config's shield value multiplied by
        // its scale.
        shield = GetComponent<Shield>();
        if(shield)
            shield.Init(pConfig.shiledHp * pConfig.shieldHpScale);

        GameElementController.Instance.RegisterEnemyAnimator(animator);
        animator.gameObject.SetActive(true);
    }

    public AttackBox CurrentAttackBox
    {
        get { return attackBox; }
    }

    /// <summary>
    /// Applies one hit and returns true when the hit had an effect: dizzy, crash, shield absorb, HP
    /// loss or death. The checks run in order: self-hit, states that cannot be hurt, dizzy effect,
    /// Escape crash, per-type immunity, invincibility window, shield, and finally HP.
    /// </summary>
    public bool Damage(DamageArgs args)
    {
        if (args.sender == gameObject)
            return false;

        if (isDead || ignoreDamage || hsm.In("BackState", "HurtState", "DeadState", "CrashState"))
            return false;

        // A dizzy attack costs no HP. It only stuns the enemy, and it does so only if the enemy is
        // not dizzy already.
        if (!hsm.In("DizzyState") && args.additionalEffect == AdditionalEffect.DizzyAttack)
        {
            hsm.ChangeState("DizzyState", true);
            return true;
        }

        // A boosting Escape enemy crashes from any hit, whatever its HP. The args are kept so
        // CrashState can pass them to the knock-out controller, and rewards are given right away.
        if (hsm.In("BoostingState") && attackType == AttackType.Escape)
        {
            knockOutDamageArgs = args;
            hsm.ChangeState("CrashState", true);
            Statistic();
            return true;
        }

        if (enableDebug)
            Debug.Log("Damage", gameObject);

        if (CheckIfIgnoreDamage(args))
        {
            if (enableDebug)
                Debug.Log("Damage ignored");
            return false;
        }

        // Hits that arrive inside the invincibility window are dropped. An accepted hit restarts
        // the window.
        if (!invincibleTimer.IsEnd)
            return false;

        invincibleTimer.Reset();

        // A shield that takes the hit stops it before HP is touched.
        if (shield && shield.Damage(args))
            return true;

        HP -= args.damagePoint;

        UpdateInfoDisplay(true);

        var audioManager = GameAudioManager.GetInstance();
        if (audioManager)
        {
        }

        animator.Play("EnemyHurt", 3);

        // Lethal hit: rewards are given once here, and the enemy is marked dead before DeadState
        // is entered.
        if (hp <= 0)
        {
            Statistic();

            isDead = true;
            attackBox.SetEnable(false);
            // The knock direction points from the attacker to this enemy, flattened to the ground.
            // It is normalized before y is cleared, so a hit from above gives a vector shorter
            // than 1.
            var d = (transform.position - args.sender.transform.position).normalized;
            d.y = 0;
            damageDirection = d;
            if (args.attackType == GenericAttackType.PlayerSlide ||
                args.attackType == GenericAttackType.LeftSliceAttack ||
                args.attackType == GenericAttackType.RightSliceAttack)
            {
                damageDirection = GetSliceAttackDamageDirection(args.attackType);
            }

            // A Normal enemy killed by another enemy colliding with it counts as a perfect attack
            // for the player.
            if (args.attackType == GenericAttackType.EnemyCollideAttack && attackType == AttackType.Normal)
            {
                PlayerController.Instance.perfectAttackController.ApplyPerfectAttack(true,true);
            }

            perfectAttackDead = false;
            hsm.ChangeState("DeadState", false);
        }
        else
        {
            // A hit that does not kill gives a straight +Z push and a hit effect at the body
            // centre.
            damageDirection = new Vector3(0, 0, 1);
            ParticlePool.Instance.CreateFx(hitFx, transform.position + characterController.center, transform.rotation);
        }

        return true;
    }

    public bool IsPreparingAttack
    {
        get
        {
            return isPreparingAttack;
        }
    }

    public LaneLocomotion Locomotion
    {
        get
        {
            return locomotion;
        }
    }

    public Vector3 CurrentPosition
    {
        get
        {
            return transform.position + characterController.center;
        }
    }

    /// <summary>
    /// Adds one to each slice task counter. It does nothing when there is no TaskViewModel.
    /// </summary>
    public void UpdateSliceDeadTask()
    {
        TaskViewModel model = TaskViewModel.Instance;
        if (!model)
            return;

        foreach (KPIType item in sliceTaskType)
        {
            model.AddData(1, item);
        }
    }

    private bool initFinished;
    /// <summary>
    /// Called when the group releases this enemy. The speed and target are stored for
    /// FloatingState, which works out the flight from them on entry.
    /// </summary>
    public void GroupDeployed(Vector3 targetPosition, Vector3 speed)
    {
        floatingConfig.targetPosition = targetPosition;
        floatingConfig.speed = speed;
        hsm.ChangeState("FloatingState", true);
    }

    /// <summary>
    /// Makes a grouped enemy immune to damage and stops it attacking. FloatingState's exit undoes
    /// both.
    /// </summary>
    public void SetupGroupItem()
    {
        ignoreDamage = true;
        attackSensor.SetEnable(false);
    }

    public void ResetGravitySpeed(float speed)
    {
        gravitySpeed = speed;
    }

    /// <summary>
    /// Picks a random yaw offset and applies it to the player's rotation. A left slice draws from
    /// the negative half of damageDirectionRange, a right slice from the positive half, and a slide
    /// from the whole range. With the default (-15, 15), a left slice gives a direction 0 to 15
    /// degrees to the left of the player's forward.
    /// </summary>
    private Vector3 GetSliceAttackDamageDirection(GenericAttackType type)
    {
        float theta = 0;
        if (type == GenericAttackType.LeftSliceAttack)
        {
            theta = UnityEngine.Random.Range(damageDirectionRange.x, 0);
        }
        else if (type == GenericAttackType.RightSliceAttack)
        {
            theta = UnityEngine.Random.Range(0, damageDirectionRange.y);
        }
        else
        {
            theta = UnityEngine.Random.Range(damageDirectionRange.x, damageDirectionRange.y);
        }
        var r = PlayerController.Instance.transform.rotation * Quaternion.Euler(new Vector3(0, theta, 0));
        var d = r * Vector3.forward;
        return d;
    }

    /// <summary>
    /// Runs once per instance, before any Init. It caches components, subscribes sensor events,
    /// builds the state machine and fixes the locomotion step.
    /// </summary>
    private void Awake()
    {
        locomotionTimer = new Timer(locomotionUpdateTime);
        maxDeadDirection.Normalize();
        animator = GetComponentInChildren<Animator>(true);
        // The animator starts off here; Kill turns it on again.
        animator.enabled = false;
        animatorStateController = GetComponentInChildren<AnimatorStateController>(true);
        characterController = GetComponent<CharacterController>();

        // The shared material is kept so the wreck spawned in DeadState can use the same look.
        material = animator.GetComponentInChildren<Renderer>().sharedMaterial;

        attackCoolDownTimer = new Timer(attackCoolDownTime);
        // Escape enemies never subscribe to the attack sensor, so they never attack.
        if (attackSensor && attackType != AttackType.Escape)
        {
            attackSensor.TriggerEnter += OnTargetInsight;
        }

        if (deathAttackBox)
        {
            deathAttackBox.DamageEvent += DeathAttackBox_DamagedTarget;
            // Marks the death box as sent by this enemy, so Damage ignores hits from its own box.
            deathAttackBox.damage.sender = gameObject;
            deathAttackBox.SetEnable(false);
        }
        if (obstacleSensor)
        {
            obstacleSensor.TriggerEnter += TriggerEnter;
        }

        if (moveSensor)
        {
            moveSensor.TriggerEnter += StartMove;
        }

        if (switchLaneSensor)
        {
            switchLaneSensor.TriggerEnter += DoChangeLane;
        }

        // Each state is registered under its class name, and ChangeState uses these strings. A
        // renamed state class must be renamed in every ChangeState and In call too.
        hsm = new HierarchicalStateMachine(enableDebug, gameObject);
        var states = new List<IState>();
        states.Add(new IdleState(this, hsm));
        states.Add(new MoveState(this, hsm));
        states.Add(new BackState(this, hsm));
        states.Add(new DeadState(this, hsm));
        states.Add(new NormalAttackState(this, hsm));
        states.Add(new JumpAttackState(this, hsm));
        states.Add(new PreBoostState(this, hsm));
        states.Add(new BoostingState(this, hsm));
        states.Add(new FloatingState(this, hsm));
        states.Add(new HurtState(this, hsm));
        states.Add(new JumpInState(this, hsm));
        states.Add(new PerfectAttackBackState(this,hsm));
        states.Add(new CrashState(this, hsm));
        states.Add(new DizzyState(this, hsm));
        states.Add(new SideLeftState(this, hsm));
        states.Add(new SideRightState(this, hsm));
        states.Add(new ShootState(this, hsm));

        hsm.Init(states, "IdleState");

        // Recorded before any death can shrink the controller.
        characterHeight = characterController.height;

        InitTaskType();

        // The locomotion advances by a fixed step rather than by frame time. The side states
        // switch it to Time.deltaTime while they run.
        Locomotion.overrideDeltaTime = true;
        Locomotion.deltaTime = locomotionUpdateTime;
    }

    /// <summary>
    /// Refreshes the health bar. While alive, the bar shows rounded HP and the ratio to hpTotal,
    /// and is visible only when enableFill is true. At zero HP or below it is always hidden.
    /// </summary>
    public void UpdateInfoDisplay(bool enableFill)
    {
        if (enemyInfo == null)
        {
            return;
        }

        if (HP > 0)
        {
            enemyInfo.HP = Mathf.RoundToInt(hp);
            enemyInfo.FillAmount = Mathf.Clamp01(hp / hpTotal);
            enemyInfo.gameObject.SetActive(enableFill);
            if(enableFill)
                enemyInfo.SetScale();
        }
        else
        {
            enemyInfo.gameObject.SetActive(false);
        }
    }

    private static readonly int DeathTagHash = Animator.StringToHash("Death");
    private static readonly int AttackTagHash = Animator.StringToHash("Attack");
    /// <summary>
    /// Tells the animator state controller which layer carries each tag. The attack states use this
    /// to check IsExit on layer 1.
    /// </summary>
    void Start()
    {
        animatorStateController.BindTagLayer(DeathTagHash, 2);
        animatorStateController.BindTagLayer(AttackTagHash, 1);
        // The scene rotation is recorded once and reused by every later Init.
        rotation = transform.rotation;
    }


    /// <summary>
    /// The state machine runs first, so speeds and flags changed by a state take effect in the same
    /// frame's movement.
    /// </summary>
    void Update()
    {
        hsm.Update();
        UpdateTransform();

        // The cooldown timer only runs while cooling. It is reset when it ends, so the next
        // cooldown starts from zero.
        if (enemyAttackState == EnemyAttackState.AttackCooling)
        {
            attackCoolDownTimer.Update();
            if (attackCoolDownTimer.IsEnd)
            {
                attackCoolDownTimer.Reset();
                enemyAttackState = EnemyAttackState.CanAttack;
            }
        }

        invincibleTimer.Update();
    }

    /// <summary>
    /// Runs when the knocked-back body hits something. A living enemy returns to idle, which ends
    /// the knockback. A dead one goes to DeadState with the knock-out effect, unless it is already
    /// there.
    /// </summary>
    private void DeathAttackBox_DamagedTarget(GameObject target)
    {
        if (target == gameObject)
        {
            return;
        }

        if (!IsDead)
        {
            hsm.ChangeState("IdleState", true);
        }
        else
        {
            if (hsm.In("DeadState"))
                return;
            perfectAttackDead = true;
            hsm.ChangeState("DeadState", true);
        }
    }

    /// <summary>
    /// Replaces connectTaskType according to the attack type. Boost enemies of the dash type also
    /// count toward the rush-enemy task.
    /// </summary>
    private void InitTaskType()
    {
        switch (attackType)
        {
            case AttackType.None:
                break;
            case AttackType.Normal:
                connectTaskType = new KPIType[] { KPIType.KillNormalEnemy, KPIType.KillEnemy };
                break;
            case AttackType.Tank:
                break;
            case AttackType.Jump:
                connectTaskType = new KPIType[] { KPIType.KillDefender, KPIType.KillEnemy };
                break;
            case AttackType.Boost:
                if (enemyType == EnemySpawner.EnemyType.DashEnemy)
                {
                    connectTaskType = new KPIType[] { KPIType.KillEnemy, KPIType.KillRushEnemy_S };
                }
                else
                {
                    connectTaskType = new KPIType[] { KPIType.KillEnemy, };
                }
                break;
            case AttackType.Escape:
                connectTaskType = new KPIType[] { KPIType.KillEnemy };
                break;
            case AttackType.Shoot:
                connectTaskType = new KPIType[] { KPIType.KillEnemy, KPIType.KillNormalEnemy };
                break;
            default:
                break;
        }
    }

    private void InitRotation()
    {
        if (!rotationInit && locomotion && !locomotion.WaitInit && locomotion.CurrentSpline && locomotion.CurrentSpline.IsInitialized)
        {
            if (attackType == AttackType.Boost || attackType == AttackType.Escape)
            {
                animator.gameObject.SetActive(true);
            }
            targetRotation = locomotion.GetCurrentRotationWithoutSmooth();

            transform.rotation = targetRotation;

            rotationInit = true;
        }
    }

    /// <summary>
    /// Moves the CharacterController once per frame. Horizontal movement comes from the spline
    /// during side-steps and from MoveSpeed along world Z otherwise. Vertical movement comes from
    /// jumpMovement in jump states and from gravity otherwise.
    /// </summary>
    private void UpdateTransform()
    {
        // A lane-changing enemy keeps stepping its locomotion until it has finished initializing,
        // even when movement is off.
        if (switchLane != EenemySwitchDirection.None)
        {
            if (locomotion.WaitInit)
            {
                locomotion.UpdateLocomotion();
            }
        }

        // While the knock-out controller has the body floating, it owns the motion.
        if (knockOutController && knockOutController.floating)
        {
            return;
        }

        // Idle, attack, pre-boost, jump-in, dead and crash set disableLocomotion. Those states
        // either stand still or move the body themselves.
        if (disableLocomotion || !gameObject.activeInHierarchy)
            return;

        Vector3 delta = Vector3.zero;

        // During a side-step, the step is the difference between the spline position after one
        // real-time update and the current position.
        if (switchLane != EenemySwitchDirection.None && hsm.In(SideLeftStateName, SideRightStateName))
        {
            var p1 = transform.position;
            Locomotion.deltaTime = Time.deltaTime;
            Locomotion.UpdateLocomotion();
            delta = Locomotion.WorldPosition - p1;
        }
        else
        {
            delta = Locomotion.Speed * Vector3.forward * Time.deltaTime;
        }

        if (hsm.In(PerfectAttackBack, JumpAttack))
        {
            delta.y = jumpMovement;
        }
        else
        {
            var ys = gravitySpeed;
            delta.y = ys * Time.deltaTime;
        }

        characterController.Move(delta);
    }

    /// <summary>
    /// Obstacle sensor callback. Touching a Block-tagged collider kills the enemy at once with the
    /// knock-out effect. This path never calls Statistic, so it gives no rewards.
    /// </summary>
    private void TriggerEnter(Collider other)
    {
        if (hsm.In("DeadState"))
        {
            return;
        }

        if (other.CompareTag("Block"))
        {
            perfectAttackDead = true;
            isDead = true;
            hsm.ChangeState("DeadState", true);
            return;
        }
    }

    /// <summary>
    /// Attack sensor callback. It is ignored while cooling down or dead. The target is recorded,
    /// and the attack waits until the end of a side-step so it does not break the lane change.
    /// </summary>
    private void OnTargetInsight(Collider targetObj)
    {
        if(enemyAttackState == EnemyAttackState.AttackCooling || IsDead)
        {
            return;
        }
        
        target = targetObj.transform;
        if (hsm.In(SideLeftStateName, SideRightStateName))
        {
            pendingAttackEvent = true;
            return;
        }
        DoAttack();
    }

    /// <summary>
    /// Adds one to each kill task counter. Statistic calls it.
    /// </summary>
    void UpdateTaskData()
    {
        TaskViewModel model = TaskViewModel.Instance;
        if (!model)
            return;

        foreach (KPIType item in connectTaskType)
        {
            model.AddData(1, item);
        }
    }

    private void FaceRotation()
    {
        if (attackType == AttackType.Jump)
        {
            transform.rotation = locomotion.LocalRotation;
        }
        else
        {
            if (useRealTimeLocomotion && !disableLocomotion)
            {
                transform.rotation = locomotion.LocalRotation;
            }
            else
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, locomotionTimer.NormalizedTime);
            }
        }
    }

    private static readonly string PerfectAttackBack = "PerfectAttackBackState";
    private static readonly string JumpAttack = "JumpAttackState";

    /// <summary>
    /// Returns true when this enemy's type makes it immune to the hit. Player boost, special skill,
    /// skill and enemy collisions always land. Boost enemies are never immune. A Tank ignores every
    /// other attack type, for example a normal slice. All other types take every hit.
    /// </summary>
    private bool CheckIfIgnoreDamage(DamageArgs args)
    {
        if (args.attackType == GenericAttackType.PlayerBoost ||
            args.attackType == GenericAttackType.PlayerSpecialSkill ||
            args.attackType == GenericAttackType.PlayerSkill ||
            args.attackType == GenericAttackType.EnemyCollideAttack)
            return false;

        if (attackType == AttackType.Boost)
        {
            return false;
        }

        if (attackType == AttackType.Tank && args.attackType != GenericAttackType.PlayerSpecialSkill)
        {
            return true;
        }

        return false;
    }

    private float CalculateMoveSpeed(float duration)
    {
        var player = PlayerController.Instance;
        var p1 = player.locomotion.WorldPosition;
        var p2 = locomotion.WorldPosition;
        return -((p1 - p2).magnitude - player.MoveSpeed * duration - jumpAttackConfig.offset) / duration;
    }

    private static readonly string SideLeftStateName = "SideLeftState";
    private static readonly string SideRightStateName = "SideRightState";

    /// <summary>
    /// Side-step to the left lane. It lasts locomotion.switchDuration, read once when the state is
    /// built in Awake, and then returns to IdleState.
    /// </summary>
    class SideLeftState : State<AttackEnemy>
    {
        private Timer timer;
        public SideLeftState(AttackEnemy owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.locomotion.switchDuration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.animator.Play("Move_L", 1);
            // Turns locomotion on so UpdateTransform follows the spline during the step. OnExit
            // turns it off again.
            owner.disableLocomotion = false;
            owner.useRealTimeLocomotion = true;
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState("IdleState", true);
            }
        }

        public override void OnExit()
        {
            owner.disableLocomotion = true;
            owner.useRealTimeLocomotion = false;
        }
    }

    /// <summary>
    /// Mirror of SideLeftState for the right lane, with its own animation.
    /// </summary>
    class SideRightState : State<AttackEnemy>
    {
        private Timer timer;
        public SideRightState(AttackEnemy owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.locomotion.switchDuration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.animator.Play("Move_R", 1);
            owner.disableLocomotion = false;
            owner.useRealTimeLocomotion = true;
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState("IdleState", true);
            }
        }

        public override void OnExit()
        {
            owner.disableLocomotion = true;
            owner.useRealTimeLocomotion = false;
        }
    }

    /// <summary>
    /// Plays the summon arc from summonConfig.startPosition to targetPosition over
    /// summonConfig.duration, then hands over to IdleState.
    /// </summary>
    class JumpInState : State<AttackEnemy>
    {
        private Timer timer;
        public JumpInState(AttackEnemy owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.summonConfig.duration);
        }

        public override void OnEnter()
        {
            owner.animator.SetTrigger("IdleA");
            timer.Reset();
            // The transform is set directly each frame, so locomotion is turned off to stop
            // UpdateTransform adding movement.
            owner.disableLocomotion = true;
        }

        public override void OnExit()
        {
            owner.disableLocomotion = false;
        }

        public override void Update()
        {
            timer.Update();

            // Horizontal position is interpolated from start to target, and height is the target
            // height plus the curve value. For example, with jumpScale 2 and a curve value of 0.5
            // at the midpoint, the enemy sits 1 unit above the landing height halfway along.
            float normalized = timer.NormalizedTime;
            var y = owner.summonConfig.jumpCurve.Evaluate(normalized) * owner.summonConfig.jumpScale;
            var pos = Vector3.Lerp(owner.summonConfig.startPosition, owner.summonConfig.targetPosition, normalized);
            pos.y = owner.summonConfig.targetPosition.y + y;
            owner.transform.position = pos;

            if (timer.IsEnd)
            {
                hsm.ChangeState("IdleState", true);
            }
        }
    }

    /// <summary>
    /// Runs toward the player for moveDuration seconds, then returns to IdleState.
    /// </summary>
    class MoveState : State<AttackEnemy>
    {
        private Timer timer;
        private bool findOver;
        public MoveState(AttackEnemy owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.moveDuration);
        }

        public override void OnEnter()
        {
            findOver = false;
            timer.Reset();
            // The int version of Random.Range excludes its upper bound, so the animator speed is 1
            // or 2.
            var speed = UnityEngine.Random.Range(1, 3);
            owner.animator.SetInteger("Speed", speed);
            // The speed is negated, so the enemy moves toward world -Z.
            owner.MoveSpeed = -owner.moveSpeed;

            // The run effect is created only if none is already playing. Both this state's exit
            // and BoostingState's exit stop it.
            if (owner.runFx == null && GameElementController.Instance && owner.runFxPrefab && owner.runFxParent)
            {
                owner.runFx = GameElementController.Instance.PlayParticle(owner.runFxPrefab, owner.runFxParent);
            }

            owner.UpdateTargetPosition();
        }

        public override void OnExit()
        {
            owner.animator.SetInteger("Speed", 0);
            owner.MoveSpeed = 0;
            if(owner.runFx != null && GameElementController.Instance)
            {
                GameElementController.Instance.StopParticle(owner.runFx);
                owner.runFx = null;
            }
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState("IdleState", true);
            }
        }
    }

    /// <summary>
    /// Backs away at backSpeed along +Z for backDuration seconds, then idles.
    /// </summary>
    class BackState : State<AttackEnemy>
    {
        private Timer timer;
        public BackState(AttackEnemy owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.backDuration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.animator.SetInteger("Speed", -1);
            owner.MoveSpeed = owner.backSpeed;
        }

        public override void OnExit()
        {
            owner.animator.SetInteger("Speed", 0);
            owner.MoveSpeed = 0;
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState("IdleState", true);
            }
        }
    }

    /// <summary>
    /// Default resting state. Attacks postponed during a side-step are started here first.
    /// </summary>
    class IdleState : State<AttackEnemy>
    {
        private Timer timer;
        public IdleState(AttackEnemy owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.idleAnimationChangeTime);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.MoveSpeed = 0;
            // Movement is off, so UpdateTransform returns early. Only the gravity step below keeps
            // the enemy grounded.
            owner.disableLocomotion = true;
        }

        public override void OnExit()
        {
            owner.disableLocomotion = false;
        }

        public override void Update()
        {
            if (owner.pendingAttackEvent)
            {
                owner.pendingAttackEvent = false;
                owner.DoAttack();
                return;
            }
            // Only Normal, Jump and Shoot enemies get the gravity step here. Other types stay
            // where they are while idle.
            if (owner.attackType != AttackType.Normal && owner.attackType != AttackType.Jump && owner.attackType != AttackType.Shoot)
            {
                return;
            }
            timer.Update();
            Vector3 delta = Vector3.zero;
            var ys = owner.gravitySpeed;
            delta.y = ys * Time.deltaTime;
            owner.characterController.Move(delta);
        }
    }

     /// <summary>
     /// Pushed back at backSpeed for backDuration seconds with attacking and bombs off. Everything
     /// is restored on exit.
     /// </summary>
     class HurtState : State<AttackEnemy>
    {
        private Timer timer;

        public HurtState(AttackEnemy owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            this.timer = new Timer(owner.backDuration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.attackSensor.SetEnable(false);

            foreach (var item in owner.boostAttackConfig.bombs)
            {
                item.SetActive(false);
            }
            owner.MoveSpeed = owner.backSpeed;
            owner.useRealTimeLocomotion = true;
        }

        public override void OnExit()
        {
            owner.attackSensor.SetEnable(true);
            foreach (var item in owner.boostAttackConfig.bombs)
            {
                item.SetActive(true);
            }
            owner.MoveSpeed = 0;
            owner.useRealTimeLocomotion = false;
            // Resyncs the rotation target to the locomotion, so later rotation lerps start from
            // where the knockback left off.
            owner.targetRotation = owner.Locomotion.LocalRotation;
        }

        public override void Update()
        {
            timer.Update();
            float normal = owner.hurtAnimationBlend.Evaluate(timer.NormalizedTime);
            if (timer.IsEnd)
            {
                hsm.ChangeState("IdleState", true);
            }
        }
    }

    /// <summary>
    /// Knockback after a perfect attack. The body is pushed along the speed curve and lifted along
    /// the height curve. Its death box can hit other targets, and those hits are credited to the
    /// player's combo.
    /// </summary>
    class PerfectAttackBackState : State<AttackEnemy>
    {
        private Timer timer;
        private float lastHeight;

        public PerfectAttackBackState(AttackEnemy enemy, HierarchicalStateMachine hsm) : base(enemy, hsm)
        {
            timer = new Timer(owner.perfectBackConfig.duration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.animator.SetTrigger("PerfectAttackHurt");
            owner.SetEnableAttackBox(false);
            owner.deathAttackBox.SetEnable(true);
            // The combo handler is subscribed on entry and removed on exit, so the two steps must
            // stay paired. Otherwise each knockback would add another handler.
            owner.deathAttackBox.DamageEvent += PlayerController.Instance.comboController.DamagedTarget;
            owner.closeAttackBox.SetEnable(false);
            owner.attackSensor.SetEnable(false);
            lastHeight = 0;
            owner.jumpMovement = 0;

            foreach (var item in owner.boostAttackConfig.bombs)
            {
                item.SetActive(false);
            }
            owner.useRealTimeLocomotion = true;
        }

        public override void OnExit()
        {
            owner.deathAttackBox.DamageEvent -= PlayerController.Instance.comboController.DamagedTarget;
            owner.deathAttackBox.SetEnable(false);
            owner.attackSensor.SetEnable(true);
            owner.animator.SetTrigger("ExitHurt");
            foreach (var item in owner.boostAttackConfig.bombs)
            {
                item.SetActive(true);
            }
            owner.MoveSpeed = 0;
            owner.useRealTimeLocomotion = false;
        }

        public override void Update()
        {
            timer.Update();
            float normal = owner.hurtAnimationBlend.Evaluate(timer.NormalizedTime);
            var normalizedTime = timer.NormalizedTime;
            // Samples the curve at the normalized time and scales it to get the speed for this
            // frame.
            var ys = owner.perfectBackConfig.speedCurve.Evaluate(normalizedTime) * owner.perfectBackConfig.speedScale;

            owner.MoveSpeed = ys;
            var jumpHeight = owner.perfectBackConfig.yScaleCurve.Evaluate(normalizedTime) * owner.perfectBackConfig.scaleY;
            // jumpMovement takes only the change in height since the last frame. For example,
            // curve heights of 0, 0.3 and 0.5 give steps of 0.3 and then 0.2.
            owner.jumpMovement = jumpHeight - lastHeight;
            lastHeight = jumpHeight;

            // When the knockback ends, an enemy already marked dead goes on to DeadState;
            // otherwise it idles.
            if (timer.IsEnd)
            {
                if (owner.IsDead)
                {
                    hsm.ChangeState("DeadState", true);
                }
                else
                {
                    hsm.ChangeState("IdleState", true);
                }
            }
        }
    }

     /// <summary>
     /// Plays the death for deathConfig.duration, then leaves a wreck and recycles the enemy.
     /// </summary>
     class DeadState : State<AttackEnemy>
    {
        private Timer timer;
        private bool deadFxPlayed;

        public DeadState(AttackEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.deathConfig.duration);
        }

        public override void OnEnter()
        {
            owner.disableLocomotion = true;

            timer.Reset();

            // perfectAttackDead selects the effect: a knock-out particle parented to fxParent, or
            // a one-off hit effect at the body centre.
            if (owner.perfectAttackDead)
            {
                var config = owner.deathConfig;
                if (GameElementController.Instance && config.fxParent && config.fxPrefab)
                {
                    config.fx = GameElementController.Instance.PlayParticle(config.fxPrefab, config.fxParent);
                }
            }
            else
            {
                deadFxPlayed = false;
                ParticlePool.Instance.CreateFx(owner.hitFx, owner.transform.position + owner.characterController.center, owner.transform.rotation);
            }

            owner.animator.SetTrigger("Die");
            owner.closeAttackBox.SetEnable(false);
            owner.SetEnableAttackBox(false);
            owner.deathAttackBox.SetEnable(false);

            // Normal corpses get a shorter controller. Init puts the stored height back.
            if (owner.attackType == AttackType.Normal)
            {
                owner.characterController.height *= 0.75f;
            }
            if (owner.normalShadow && owner.deadShadow)
            {
                owner.normalShadow.SetActive(false);
                owner.deadShadow.SetActive(true);
            }

            owner.MoveSpeed = owner.deathConfig.speedScale;

            var audioManager = GameAudioManager.GetInstance();
            if (audioManager)
            {
            }
        }

        public override void Update()
        {
            timer.Update();
            // When the timer ends, the wreck gets the enemy's material and the body goes back to
            // the spawner through Kill.
            if (timer.IsEnd)
            {
                var go = ParticlePool.Instance.CreateFx(owner.deadWreck, owner.transform.position, Quaternion.identity);
                var ctrl = go ? go.GetComponent<WreckFxMaterialController>() : null;
                if (ctrl && owner.material)
                {
                    ctrl.SetMaterial(owner.material);
                }
                owner.disableLocomotion = false;
                owner.Kill();
            }
        }
    }

    /// <summary>
    /// Melee attack. It counts elapsed time itself, opens the attack box between attackDelayTime
    /// and attackEndTime, and leaves when the animator's attack-tagged animation on layer 1 ends.
    /// </summary>
    class NormalAttackState : State<AttackEnemy>
    {
        private float timer;
        private bool attackBoxEnabled;
        public NormalAttackState(AttackEnemy enemy, HierarchicalStateMachine hsm) : base(enemy, hsm)
        {
            timer = 0;
        }

        public override void OnEnter()
        {
            attackBoxEnabled = false;
            timer = 0;

            owner.isPreparingAttack = true;
            owner.MoveSpeed = 0;

            owner.disableLocomotion = true;
        }

        public override void Update()
        {
            timer += Time.deltaTime;
            // The attackBoxEnabled flag makes the box open only once. For example, with a delay of
            // 0.3 and an end time of 0.6, the box is live from 0.3 s to 0.6 s after entry.
            if (timer > owner.normalAttackConfig.attackDelayTime && !attackBoxEnabled)
            {
                owner.attackBox.SetEnable(true);
                owner.isPreparingAttack = false;
                attackBoxEnabled = true;
                owner.PlayAttackFx(true);
            }

            if (timer > owner.normalAttackConfig.attackEndTime && attackBoxEnabled)
            {
                owner.attackBox.SetEnable(false);
            }
            if (owner.animatorStateController.IsExit(AttackTagHash))
            {
                timer = 0;
                hsm.ChangeState("IdleState", true);
            }
        }

        /// <summary>
        /// Closing the box and stopping the effect here covers the case where the state is cut
        /// short by a hit or by death.
        /// </summary>
        public override void OnExit()
        {
            owner.disableLocomotion = false;
            owner.target = null;
            owner.attackBox.SetEnable(false);
            owner.isPreparingAttack = false;
            owner.PlayAttackFx(false);

        }
    }

     /// <summary>
     /// Jumping attack. It follows jumpHeightCurve through jumpMovement, and uses the melee timing
     /// to open the box. It leaves for IdleState when attackEndTime passes, not when the jump timer
     /// ends.
     /// </summary>
     class JumpAttackState : State<AttackEnemy>
    {
        private Timer timer;
        private float originalY;
        private bool attackBoxEnabled;

        public JumpAttackState(AttackEnemy enemy, HierarchicalStateMachine hsm) : base(enemy, hsm)
        {
            timer = new Timer(owner.jumpAttackConfig.jumpDurationTime);
        }

        public override void OnEnter()
        {
            owner.disableLocomotion = true;
            attackBoxEnabled = false;
            timer.Reset();
            owner.animator.SetTrigger("Attack");
            // Tags the attack box so the victim sees a jump attack rather than a normal one.
            owner.attackBox.damage.attackType = GenericAttackType.EnemyJumpAttack;
            owner.locomotion.switchDuration = owner.jumpAttackConfig.jumpDurationTime;
            owner.MoveSpeed = 0;

            var tc = owner.GetComponent<TimeScaleController>();
            if (tc != null)
            {
                tc.EnableTimeScale(true);
            }
        }

        public override void Update()
        {
            timer.Update();
            var y = owner.jumpAttackConfig.jumpHeightCurve.Evaluate(timer.NormalizedTime) * owner.jumpAttackConfig.yScale;
            // jumpMovement is the difference between the previous and the current curve sample,
            // scaled by yScale.
            owner.jumpMovement = originalY - y;
            originalY = y;

            if (timer.Exceed(owner.normalAttackConfig.attackDelayTime) && !attackBoxEnabled)
            {
                owner.attackBox.SetEnable(true);
                owner.isPreparingAttack = false;
                attackBoxEnabled = true;
                owner.PlayAttackFx(true);
            }
            if (timer.Exceed(owner.normalAttackConfig.attackEndTime) && attackBoxEnabled)
            {
                owner.attackBox.SetEnable(false);
                owner.hsm.ChangeState("IdleState", true);
            }
        }

        public override void OnExit()
        {
            owner.disableLocomotion = false;
            owner.isPreparingAttack = false;
            owner.animator.Play("Idle02", 0);
            owner.SetEnableAttackBox(false);
            owner.attackBox.SetEnable(false);
            owner.animator.ResetTrigger("Attack");
            owner.PlayAttackFx(false);
        }
    }

     /// <summary>
     /// Wait before charging. The animator state controller and locomotion are off for
     /// preBoostDuration, and then BoostingState begins.
     /// </summary>
     private class PreBoostState : State<AttackEnemy>
    {
        private Timer timer;
        public PreBoostState(AttackEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.boostAttackConfig.preBoostDuration);
        }

        public override void OnEnter()
        {
            timer.Reset();

            owner.animatorStateController.enabled = false;
            owner.locomotion.Speed = 0;
            owner.disableLocomotion = true;
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState("BoostingState", true);
            }
        }

        public override void OnExit()
        {
            owner.animatorStateController.enabled = true;
            owner.disableLocomotion = false;
        }
    }

    /// <summary>
    /// Charge along the lane at boostAttackConfig.scale for boostAttackConfig.duration, and end in
    /// DeadState. Its substates are an idle charge and an attack window, and DoAttack enters the
    /// attack substate directly.
    /// </summary>
    class BoostingState : CompositeState<AttackEnemy>
    {
        private Timer timer;
        private bool fxEnabled;
        private Timer motionTimer;

        public BoostingState(AttackEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.boostAttackConfig.duration);

            var substates = new List<IState>();
            substates.Add(new BoostingIdleState(owner, hsm));
            substates.Add(new BoostingAttackState(owner, hsm));

            Init(substates, "BoostingIdleState");
        }

        public override void OnEnter()
        {
            base.OnEnter();

            fxEnabled = false;
            timer.Reset();

            // A Boost enemy's attack box stays on for the whole charge. An Escape enemy only gets
            // a random run speed, 1 or 2.
            if (owner.attackType == AttackType.Boost)
            {
                owner.SetEnableAttackBox(true);
                owner.animator.SetInteger("Speed", 1);
            }
            else if (owner.attackType == AttackType.Escape)
            {
                var speed = UnityEngine.Random.Range(1, 3);
                owner.animator.SetInteger("Speed", speed);
            }

            ResetMotionTimer();
            owner.MoveSpeed = owner.boostAttackConfig.scale;
            owner.useRealTimeLocomotion = true;
        }

        public override void Update()
        {
            base.Update();
            timer.Update();
            var normal = timer.NormalizedTime;

            if (timer.IsEnd)
            {
                hsm.ChangeState("DeadState", true);
            }

            // Escape enemies play an Emotion trigger at random gaps drawn from emotionTimeRange.
            if (owner.attackType == AttackType.Escape)
            {
                motionTimer.Update();
                if (motionTimer.IsEnd)
                {
                    owner.animator.SetTrigger("Emotion");
                    ResetMotionTimer();
                }
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            if (owner.attackType == AttackType.Boost)
            {
                owner.SetEnableAttackBox(false);
            }

            owner.MoveSpeed = 0;

            if (owner.runFx != null && GameElementController.Instance)
            {
                GameElementController.Instance.StopParticle(owner.runFx);
                owner.runFx = null;
            }
            owner.useRealTimeLocomotion = false;
        }

        /// <summary>
        /// Draws a new gap between emotionTimeRange.x and y, for example 1 to 3 seconds with the
        /// default, and restarts the timer.
        /// </summary>
        void ResetMotionTimer()
        {
            motionTimer.Duration = UnityEngine.Random.Range(owner.emotionTimeRange.x, owner.emotionTimeRange.y);
            motionTimer.Reset();
        }
    }

    /// <summary>
    /// Ranged attack. The attack animation starts at once, and one bullet is fired when delayShoot
    /// passes. The state ends when the attack-tagged animation ends, so a short animation can end
    /// it before the shot is fired.
    /// </summary>
    class ShootState : State<AttackEnemy>
    {
        private Timer timer;
        private bool shooted;
        public ShootState(AttackEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.shootConfig.delayShoot);
        }

        public override void OnEnter()
        {
            timer.Reset();
            shooted = false;
            owner.animator.SetTrigger("Attack");
            ParticleSystemPlayHelper.PlayFx(owner.shootConfig.shootFx, true);
        }

        public override void Update()
        {
            if (owner.animatorStateController.IsExit(AttackTagHash))
            {
                hsm.ChangeState("IdleState", true);
            }

            timer.Update();
            if (timer.IsEnd && !shooted)
            {
                Shoot();
                shooted = true;
            }
        }

        public override void OnExit()
        {
            owner.animator.ResetTrigger("Attack");
        }

        /// <summary>
        /// Gets a bullet from the shared pool, registering the prefab there the first time, or
        /// instantiates one when there is no pool. The bullet is detached from its parent and
        /// started on this enemy's spline at the shoot point.
        /// </summary>
        private void Shoot()
        {
            var config = owner.shootConfig;

            var ge = GameElementController.Instance;
            var pool = ge ? ge.pool : null;

            GameObject instance = null;
            if (pool)
            {
                if (!pool.CheckPrefabInPool(config.bulletPrefab))
                {
                    pool.RegisterPrefab(config.bulletPrefab, 2, true, 2);
                }
                instance = pool.GetFreeObject(config.bulletPrefab);
            }
            else
            {
                instance = GameObject.Instantiate(config.bulletPrefab);
            }
            instance.SetActive(true);
            instance.transform.SetParent(null);

            // Clearing the trails keeps a reused pooled bullet from drawing a streak from where it
            // was last left.
            var list = instance.GetComponentsInChildren<TrailRenderer>(true);

            foreach (var item in list)
            {
                item.Clear();
            }

            var bullet = instance.GetComponent<BulletEx>();
            bullet.Init(owner.locomotion.CurrentSpline, config.shootPoint.position, Quaternion.identity);
            bullet.FollowOwner = false;

            var audioManager = GameAudioManager.GetInstance();
            if (audioManager)
            {
                audioManager.PlaySingleAudio(AudioName.ShootEnemy);
            }
        }
    }

    /// <summary>
    /// Substate with no behaviour of its own. The charge goes on under the parent BoostingState.
    /// </summary>
    class BoostingIdleState : State<AttackEnemy>
    {
        public BoostingIdleState(AttackEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }
    }

    /// <summary>
    /// Attack swing during a charge. The box is turned on after delayAttackDuration, and the state
    /// returns to the idle substate when the attack animation ends.
    /// </summary>
    class BoostingAttackState : State<AttackEnemy>
    {
        private float timer;
        private bool attakEnabled;

        public BoostingAttackState(AttackEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        public override void OnEnter()
        {
            timer = 0;
            attakEnabled = false;
            owner.animator.SetTrigger("Attack");
        }
        public override void Update()
        {
            timer += Time.deltaTime;
            if (timer > owner.boostAttackConfig.delayAttackDuration && !attakEnabled)
            {
                attakEnabled = true;
                owner.SetEnableAttackBox(true);
            }
            if (owner.animatorStateController.IsExit(AttackTagHash))
            {
                hsm.ChangeState("BoostingState::BoostingIdleState", true);
            }
        }

        /// <summary>
        /// Turning the box off here also clears the box that BoostingState turned on at entry for
        /// Boost enemies.
        /// </summary>
        public override void OnExit()
        {
            owner.SetEnableAttackBox(false);
        }
    }

    /// <summary>
    /// Ballistic flight of an enemy released from a group. It moves forward with constant
    /// acceleration, rises and falls back to its start height in a computed time, slides sideways
    /// toward the target, and is carried along at the player's speed. It ends when time runs out or
    /// the controller touches the ground.
    /// </summary>
    class FloatingState : State<AttackEnemy>
    {
        private Timer timer;
        private Vector3 right;
        private Vector3 forward;
        private Vector3 playerMoveSpeed;
        public FloatingState(AttackEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        public override void OnEnter()
        {
            owner.attackSensor.SetEnable(false);

            // Flight time is the forward part of speed divided by the acceleration. For example, a
            // forward speed of 6 with acceleration 3 gives 2 seconds.
            var forwardAcceleration = owner.floatingConfig.speed / owner.floatingConfig.forwardAcceleration;
            owner.floatingConfig.duration = System.Math.Abs(Vector3.Dot(forwardAcceleration, PlayerController.Instance.transform.forward));
            right = PlayerController.Instance.transform.right;
            // The absolute values of the player's right axis are used for the side axis, so its
            // sign does not depend on which way the player faces.
            right = new Vector3(System.Math.Abs(right.x), 0, System.Math.Abs(right.z));
            timer = new Timer(owner.floatingConfig.duration);
            forward = PlayerController.Instance.transform.forward;
            // This acceleration brings the vertical position back to its start after the flight
            // time. For example, with an upward speed of 4 over 2 s it is -4, and 4·2 − ½·4·2² =
            // 0.
            owner.floatingConfig.downAcceleration = -(owner.floatingConfig.speed.y * 2 / owner.floatingConfig.duration);
            playerMoveSpeed = new Vector3(PlayerController.Instance.MoveSpeed, 0, PlayerController.Instance.MoveSpeed);
        }

        public override void Update()
        {
            timer.Update();

            float normalizedTime = Time.deltaTime;
            // The sideways correction moves a growing share of the remaining distance each frame,
            // and only its component along the side axis is kept.
            var newTarget = Vector3.Lerp(owner.transform.position, owner.floatingConfig.targetPosition, timer.NormalizedTime);

            newTarget -= owner.transform.position;
            newTarget = Vector3.Dot(newTarget, right) * right;

            var forwardSpeed = Vector3.Dot(owner.floatingConfig.speed, forward) * forward;
            forwardSpeed += owner.floatingConfig.forwardAcceleration * forward * normalizedTime;

            Vector3 downSpeed = Vector3.zero;
            downSpeed.y = owner.floatingConfig.speed.y + (owner.floatingConfig.downAcceleration * normalizedTime);

            owner.floatingConfig.speed = forwardSpeed + downSpeed;

            // The player's speed is added on X and Z, so the flight keeps pace with the runner.
            var delta = (owner.floatingConfig.speed + playerMoveSpeed) * normalizedTime;

            delta += newTarget;

            owner.characterController.Move(delta);

            if (timer.IsEnd || owner.characterController.isGrounded)
            {
                hsm.ChangeState("IdleState", true);
            }
        }

        public override void OnExit()
        {
            owner.attackSensor.SetEnable(true);
            // Clears the immunity that SetupGroupItem set while the enemy was grouped.
            owner.ignoreDamage = false;
        }
    }

    /// <summary>
    /// Crash of a boosting Escape enemy. The knock-out controller plays the physics using the
    /// stored hit args, and the enemy is recycled once the body stops floating.
    /// </summary>
    class CrashState : State<AttackEnemy>
    {
        public CrashState(AttackEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        public override void OnEnter()
        {
            owner.disableLocomotion = true;
            owner.knockOutController.ignoreDeactive = true;
            owner.knockOutController.ignoreAnimation = true;
            owner.knockOutController.Damage(owner.knockOutDamageArgs);
            owner.animator.SetTrigger("PerfectAttackHurt");
            ParticlePool.Instance.CreateFx(owner.hitFx, owner.transform.position + owner.characterController.center, owner.transform.rotation);

            var snac = ScoreAddController.Instance;
            if (snac)
            {
                snac.PlayKnockAnimation(10);
            }
        }

        public override void Update()
        {
            if (owner.knockOutController && !owner.knockOutController.floating)
            {
                owner.disableLocomotion = false;
                owner.Kill();
            }
        }
    }

    /// <summary>
    /// Stun. It shows a dizzy effect and turns off the attack sensor until the state is left.
    /// </summary>
    class DizzyState : State<AttackEnemy>
    {
        GameObject fxInstance;
        public DizzyState(AttackEnemy owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        public override void OnEnter()
        {
            if (GameElementController.Instance && owner.dizzyFxParent && owner.dizzyFxPrefab)
            {
                fxInstance = GameElementController.Instance.PlayParticle(owner.dizzyFxPrefab, owner.dizzyFxParent);
            }
            owner.attackSensor.SetEnable(false);
        }

        public override void OnExit()
        {
            if (GameElementController.Instance && fxInstance)
            {
                GameElementController.Instance.StopParticle(fxInstance);
            }
            owner.attackSensor.SetEnable(true);
        }
    }

    /// <summary>
    /// Sends the enemy back to the spawner and stops any run or death effect it still holds. For
    /// Boost and Escape, the model stays hidden until the next Init shows it again.
    /// </summary>
    public void Kill()
    {
        summonConfig.isSummoned = false;
        locomotion.gameObject.SetActive(true);
        isDead = true;
        animator.enabled = true;
        EnemySpawner.Instance.RecycleEnemy(gameObject);
        if (runFx && GameElementController.Instance)
        {
            GameElementController.Instance.StopParticle(runFx);
            runFx = null;
        }
        if (deathConfig.fx && GameElementController.Instance)
        {
            GameElementController.Instance.StopParticle(deathConfig.fx);
            deathConfig.fx = null;
        }
        if (attackType == AttackType.Boost || attackType == AttackType.Escape)
        {
            animator.gameObject.SetActive(false);
        }
    }

    public void UpdateSlideTask()
    {
        TaskViewModel model = TaskViewModel.Instance;
        if (model)
        {
            if (IsDead)
            {
                if (attackType == AttackType.Shoot)
                {

                }
            }
        }
    }

    private DamageArgs knockOutDamageArgs;

    /// <summary>
    /// Plays the "Null" state on every layer except the base one, then updates the animator once
    /// with unscaled time so the reset takes effect even when the game is paused or slowed.
    /// </summary>
    private void ResetAnimator()
    {
        for (int i = 1; i < animator.layerCount; i++)
        {
            animator.Play("Null", i);
        }
        animator.Update(Time.unscaledDeltaTime);
    }

    private Material material;
    /// <summary>
    /// Gives the rewards for one kill: drops, experience, coin bonuses (plus an extra one for
    /// Normal enemies), skill cooldown reduction, score, fever energy, the energy-collect effect
    /// and task counters. Damage calls it once per lethal hit or Escape crash.
    /// </summary>
    public void Statistic()
    {
        DropController controller = GetComponent<DropController>();
        if (controller)
        {
            controller.Drop();
        }
        GameData instance = GameData.Instance;
        if (instance)
        {
            float Score = this.Score;
            instance.Exp += this.Exp;
            float floatParameter = instance.dataSource.GetFloatParameter(ModifyDataType.KillEnemyExtraCoin);
            instance.GoldNumber += floatParameter;
            if (ScoreAddController.Instance)
            {
                ScoreAddController.Instance.AddCoinItem((int)floatParameter);
            }
            if (attackType == AttackType.Normal)
            {
                float floatParameter2 = instance.dataSource.GetFloatParameter(ModifyDataType.KillNormalEnemyExtraCoin);
                instance.GoldNumber += floatParameter2;
                if (ScoreAddController.Instance)
                {
                    ScoreAddController.Instance.AddCoinItem((int)floatParameter2);
                }
            }
            BaseCharacterSkill baseCharacterSkill = (!PlayerController.Instance) ? null : PlayerController.Instance.skillManager.mechaSkill;
            if (baseCharacterSkill)
            {
                float floatParameter3 = instance.dataSource.GetFloatParameter(ModifyDataType.KillEnemySkillCoolDown);
                baseCharacterSkill.ApplyCoolDownTime(floatParameter3);
            }
            GameData.Instance.Score += GameData.CalculateFloatScore(Score);
        }
        PlayerController.Instance.skillManager.AddEnergy(feverEnergy);
        GameElementSplineMove.Instance.OnCollectEnergy(transform.position);
        UpdateTaskData();
    }

    /// <summary>
    /// Places a summoned enemy on the spline and starts its jump-in. The start point is the target
    /// plus jumpOffset, with x mirrored half the time. For example, an offset of (3, 2, 0) starts
    /// the enemy 2 up and 3 to the left or right of the target.
    /// </summary>
    public void DoSummon(FluffyUnderware.Curvy.CurvySpline spline, Vector3 position)
    {
        locomotion.Init(spline, position);
        summonConfig.targetPosition = position;
        float sd = UnityEngine.Random.Range(0, 1f) < 0.5f ? 1 : -1;
        summonConfig.startPosition = summonConfig.jumpOffset;
        summonConfig.startPosition.x *= sd;
        summonConfig.startPosition += summonConfig.targetPosition;
        summonConfig.isSummoned = true;
        hsm.ChangeState("JumpInState", true);
    }

    /// <summary>
    /// Move sensor callback. Only Normal enemies whose CanMove has been set start running.
    /// </summary>
    public void StartMove(Collider other)
    {
        if (attackType == AttackType.Normal && canMove)
        {
            hsm.ChangeState("MoveState", true);
        }
    }

    /// <summary>
    /// Advances the locomotion by one fixed locomotionUpdateTime step and stores the resulting
    /// position and rotation as the next targets. The interpolation timer restarts at the same
    /// moment.
    /// </summary>
    private void UpdateTargetPosition()
    {
        Locomotion.deltaTime = locomotionUpdateTime;
        locomotionTimer.Reset();
        locomotion.UpdateLocomotion();
        targetPosition = locomotion.WorldPosition;
        targetRotation = locomotion.LocalRotation;
    }

    /// <summary>
    /// Shows and plays the attack particle, or stops and hides it. It does nothing when none is
    /// assigned.
    /// </summary>
    private void PlayAttackFx(bool flag)
    {
        if (attackFx == null)
            return;
        attackFx.gameObject.SetActive(flag);
        if (flag)
            attackFx.Play();
        else
            attackFx.Stop();
    }

    private void SetEnableAttackBox(bool flag)
    {
        attackBox.SetEnable(flag);
    }

    /// <summary>
    /// Lane sensor callback. The sensor is turned off first so it fires only once. The switch
    /// happens only when the chosen side has a neighbouring spline; if it does not, the sensor
    /// stays off and no switch happens.
    /// </summary>
    private void DoChangeLane(Collider other)
    {
        if (switchLane == EenemySwitchDirection.None)
            return;
        switchLaneSensor.SetEnable(false);
        if (locomotion.CurrentLane.leftSpline && switchLane == EenemySwitchDirection.Left)
        {
            locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Left);
            hsm.ChangeState(SideLeftStateName, true);
        }
        else if (locomotion.CurrentLane.rightSpline && switchLane == EenemySwitchDirection.Right)
        {
            locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Right);
            hsm.ChangeState(SideRightStateName, true);
        }
    }

    /// <summary>
    /// Starts the attack that matches attackType and enters cooldown. Escape, Tank and None fall
    /// through with no state change, although the cooldown timer and follow flag are still reset.
    /// </summary>
    private void DoAttack()
    {
        if (attackSensor)
        {
            // Keeps the sensor from turning with the enemy while it attacks. Init clears this
            // again.
            var fp = attackSensor.GetComponent<FollowPlayer>();
            if (fp)
                fp.ignoreOwnerRotation = true;
        }
        attackCoolDownTimer.Reset();
        switch (attackType)
        {
            case AttackType.Normal:
                enemyAttackState = EnemyAttackState.AttackCooling;
                hsm.ChangeState("NormalAttackState", true);
                break;
            case AttackType.Jump:
                enemyAttackState = EnemyAttackState.AttackCooling;
                hsm.ChangeState("JumpAttackState", true);
                break;
            case AttackType.Boost:
                enemyAttackState = EnemyAttackState.AttackCooling;
                hsm.ChangeState("BoostingState::BoostingAttackState", true);
                break;
            case AttackType.Shoot:
                enemyAttackState = EnemyAttackState.AttackCooling;
                hsm.ChangeState("ShootState", true);
                break;
            default:
                break;
        }
    }

    private LaneLocomotion.SwitchDirection GetSwitchDirection()
    {
        var player = PlayerController.Instance;
        var plLocomotion = player.locomotion;
        var eLocomotion = locomotion;
        LaneLocomotion.SwitchDirection d = LaneLocomotion.SwitchDirection.None;
        if (plLocomotion.LeftLaneSwitchable == false)
        {
            d = eLocomotion.LeftLaneSwitchable ? LaneLocomotion.SwitchDirection.Left : LaneLocomotion.SwitchDirection.None;

        }
        else if (plLocomotion.RightLaneSwitchable == false)
        {
            d = eLocomotion.RightLaneSwitchable ? LaneLocomotion.SwitchDirection.Right : LaneLocomotion.SwitchDirection.None;
        }
        else if (eLocomotion.LeftLaneSwitchable == false)
        {
            d = LaneLocomotion.SwitchDirection.Right;
        }
        else if (eLocomotion.RightLaneSwitchable == false)
        {
            d = LaneLocomotion.SwitchDirection.Left;
        }

        return d;
    }
}
