/*
 * Runs the player character in a lane-based runner. Each frame it reads swipe and tap input, holds
 * the latest swipe in a buffer that expires after a short timeout, and hands it to direction
 * handlers that move a HierarchicalStateMachine between the private nested states. Movement is
 * split between LaneLocomotion, which follows the lane splines, and the CharacterController, which
 * applies the result with gravity or jump offsets. Hits, falls and crashes go through an
 * invincibility and shield check and then through a chain of death states that end in Dead(),
 * which picks an immediate revive, an automatic revive or a wait for the player. Start must run
 * before any other member because it builds the state machine, timers and sensor hooks that every
 * other member reads.
 */
using System;
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerController : MonoBehaviour, ICameraTarget, ICollideMessageReceiver, IDamageable
{
    /// <summary>
    /// Shared reference used by the static Instance property. Awake sets it and OnDisable clears
    /// it, so after a disable the next Instance call searches the scene again.
    /// </summary>
    private static PlayerController instance;

    /// <summary>
    /// Number of seconds double taps stay disabled after hunting ends; EnableHuntingState(false)
    /// passes it to the input extension.
    /// </summary>
    private const float DisableDoubleTapDuration = 0.5f;
    /// <summary>
    /// Serves as two keys: the Animator float that UpdateRunAnimationSpeed and
    /// SetMoveAnimationSpeed write, and the time-scale channel name that SpeedUpByDistance sends to
    /// the TimeController.
    /// </summary>
    private const string SpeedTimeScale = "Speed";

    /// <summary>
    /// Lane-following mover. MoveSpeed writes its Speed, and UpdateTransform reads WorldPosition
    /// and LocalRotation from it every frame unless disableLocomotion is set.
    /// </summary>
    [Header("Components")] public LaneLocomotion locomotion;
    public CustomizationController customization;

    /// <summary>
    /// Enabled on every non-lethal hit that goes through Damage, alongside the hit particles and
    /// camera shake.
    /// </summary>
    public TimeScaleController hurtTimeScaleController;

    /// <summary>
    /// Enabled when VictoryState is entered.
    /// </summary>
    public TimeScaleController goalZoneScaleController;
    public TimeScaleController throwScaleController;
    public ComboController comboController;
    public PerfectAttackController perfectAttackController;
    public BoostController boostController;
    public AvailableTargets availableTargets;
    /// <summary>
    /// Holds HP and the dead flag. IsDead combines it with the controller's own isDead, and Start
    /// binds it as a data source that OnDestroy unbinds.
    /// </summary>
    public PlayerConfig attributeConfig;
    public SkillManager skillManager;
    public CounterController counterController;
    public AttackController attackController;

    /// <summary>
    /// Front trigger wired to FrontTriggerEnter. SlideState halves its box height while sliding,
    /// and the Gaint effect disables it so obstacles in front are not treated as collisions.
    /// </summary>
    [Header("Sensor")] public SensorController blockSensor;
    /// <summary>
    /// Ground trigger wired to OnTouchGround. It starts disabled and is turned on only partway
    /// through jumps and falls, so take-off contact does not count as a landing.
    /// </summary>
    public SensorController footSensor;
    /// <summary>
    /// Trigger wired to OnFrontTargetInsight and OnFrontTargetExitSight; together they keep
    /// rollingConfig.currentTartgets in step with enemies ahead.
    /// </summary>
    public SensorController enemySensor;
    /// <summary>
    /// Trigger used only by FootObstacleSensorEnter to count obstacles cleared while jumping.
    /// </summary>
    public SensorController footObstacleSensor;
    /// <summary>
    /// Layers that count as ground for the raycasts in TargetPosition, CalculateWallOffset and
    /// GetProjectedHeight.
    /// </summary>
    public LayerMask groundLayerMask;
    /// <summary>
    /// Speeds that map run animation scale: below x the scale goes negative toward -1, and from x
    /// to y it climbs from 0 to 1; see UpdateRunAnimationSpeed.
    /// </summary>
    public Vector2 speedRange;

    /// <summary>
    /// Length of DeadState in seconds before it calls Dead().
    /// </summary>
    public float deadDuration;
    /// <summary>
    /// Length of both RevivingState and RevivingShowState before the player is returned to Idle or
    /// Fall.
    /// </summary>
    public float reviveDuration;
    /// <summary>
    /// Random interval, in seconds, between idle emotion animations played by IdleState; x is the
    /// minimum and y the maximum.
    /// </summary>
    public Vector2 emotionTimeRange = new Vector2(5, 10);
    /// <summary>
    /// How long SpecialMoveState lasts when entered for a boss battle acceleration; ordinary speed
    /// zones do not use this timer.
    /// </summary>
    public float bossBattleAccelerationTime = 2f;
    public float victoryDuration = 1f;
    public float victoryAudioFade = 3f;
    /// <summary>
    /// Countdown used by CounterState once its exit flag is raised; it also sets the range over
    /// which the counter animation speed is blended.
    /// </summary>
    public float counterAttackDuration = 2f;

    /// <summary>
    /// When true, an Up swipe during JumpState while airborne starts AirJumpState.
    /// </summary>
    public bool enableAirJump;

    /// <summary>
    /// CharacterController center used during the Gaint effect and in DeadState; both restore
    /// rollingConfig.srcCenter afterwards.
    /// </summary>
    public Vector3 gaintCenter;
    /// <summary>
    /// When false, every MoveSpeed assignment stores 0, so the player never advances.
    /// </summary>
    public bool enableMove;
    public float hintDuration = 2f;
    /// <summary>
    /// Default invincibility after a hit. When a longer revive or shield timer expires,
    /// UpdateInvincibleTimer builds a new timer with this length so later hits get the normal
    /// window.
    /// </summary>
    public float invincibleTime = 0.5f;
    /// <summary>
    /// Invincibility and flicker length after a revive, and also while throwing in TakeThrowSkill.
    /// </summary>
    public float reviveInvincibleTime = 2f;
    /// <summary>
    /// Passed to ReviveController; revives are counted and CheckCanRevive turns false once the
    /// count reaches this value.
    /// </summary>
    public int maxReviveCount = 4;
    /// <summary>
    /// Passed to ReviveController as the window after a revive during which another death is
    /// revived at once; also the flicker length on revive.
    /// </summary>
    public float autoReviveSpan = 4f;
    /// <summary>
    /// Cap for lane switches in the air. The checks use switchCount &lt;= airSwitchMaxCount, so
    /// with the default 2 a switch is allowed at counts 0, 1 and 2, giving three switches before
    /// Idle or AirAttackFallState resets the count.
    /// </summary>
    public int airSwitchMaxCount = 2;
    public float cameraLookForwardDistance = 6f;
    /// <summary>
    /// Horizontal camera focus offset used at an edge lane; OnSwitchEnd sets it positive when there
    /// is no lane on the left and negative when there is none on the right.
    /// </summary>
    public float laneFocusX = 0.5f;
    public int windowID = 1;
    public Rect windowRect = new Rect(10f, 10f, 500f, 100f);

    [Header("ParticleSystem")] public ParticleSystem hitFx;
    public ParticleSystem boostFx;
    public ParticleSystem runFx;
    public ParticleSystem sliceFx;
    public ParticleSystem airAttackFx;
    public ParticleSystem handFx;
    public ParticleSystem collideFx;
    public ParticleSystem collideHitFx;
    public Transform engineFx;
    public ParticleSystem leftFootFx;
    public ParticleSystem rightFootFx;
    public ParticleSystem landedFx;
    public ParticleSystem wallRunRightFx;
    public ParticleSystem wallRunLeftFx;
    public ParticleSystem glideFx;
    public ParticleSystem normalGlideFx;
    public ParticleSystem springJumplandedFx;
    public ParticleSystem collectFx;
    public ParticleSystem skillChargeFx;
    public ParticleSystem petSkillFx;

    [Header("Config")] public MoveConfig moveConfig;
    public CrachConfig crashConfig;
    public JumpConfig jumpConfig;
    public AirJumpConfig airJumpConfig;
    public AirAttackConfig airAttackConfig;
    public SliceAttackConfig sliceConfig;
    public ImpactConfig impactConfig;
    public RollingConfig rollingConfig;
    public BossDizzyBattleConfig dizzyBattleConfig;
    public FlyingConfig engineConfig;
    public WallRunConfig wallRunConfig;
    public CounterDeadConfig counterDeadConfig;
    public KnockConfig knockConfig;

    [Header("CameraArgs")] public CameraRotateEffect.RotateCameraArgs victoryCameraArgs;
    public CameraRotateEffect.RotateCameraArgs deadCameraArgs;
    public CameraRotateAroundEffect.RotateAroundArgs rotateAroundArgs;
    public CameraRotateEffect.RotateCameraArgs huntingCameraArgs;
    public CameraRotateEffect.RotateCameraArgs wallRunLeftArgs;
    public CameraRotateEffect.RotateCameraArgs wallRunRightArgs;

    /// <summary>
    /// Local offset from the player at which the camera aims; TargetPosition adds
    /// horizontalFocusOffset on x and converts it to world space.
    /// </summary>
    public Vector3 focusOffset;

    /// <summary>
    /// Passed to the state machine and also gates the input and collision log messages.
    /// </summary>
    [Header("Debug")] public bool enableDebug;
    /// <summary>
    /// When true the game starts in IntroState with the character model hidden; otherwise it starts
    /// in IdleState.
    /// </summary>
    public bool enableIntro;

    #region Private

    /// <summary>
    /// Swaps left and right swipes in Update and in HandleStepEnd. It is set during hunting and the
    /// Gaint effect and cleared when they end or on revive.
    /// </summary>
    internal bool revertInput;
    /// <summary>
    /// Revive item whose effect is applied when the player revives in place, or on leaving
    /// RevivingState when HP had run out.
    /// </summary>
    internal GamePropManager.ReviveItem pendingProp;
    internal CharacterFlickerController flickerController;
    /// <summary>
    /// One-hit shield. Kill, FrontTriggerEnter and Damage each consume it once, start its own
    /// invincibility time and then null it.
    /// </summary>
    internal ShieldEffect shieldEffect;
    internal CharacterController characterController;
    internal GameObject shadow;
    internal ParticleSystem victoryFx;
    /// <summary>
    /// When set, Update skips all input dispatch and UpdatePendingMove keeps no follow-up move.
    /// </summary>
    internal bool tutorialMode;
    /// <summary>
    /// Running forward distance from CalculateDistance. SplineMoveState replaces it with its start
    /// distance on exit, and the revive states add the distance skipped to the safe point.
    /// </summary>
    internal float calculatedDistance;
    /// <summary>
    /// When set, RevivingState places the player at this segment instead of searching for a safe
    /// point, then clears it.
    /// </summary>
    internal CurvySplineSegment safeSegment;


    /// <summary>
    /// Spline and progress data consumed by SplineMoveState and SplineJumpState; it is set only
    /// through DoSplineMove and DoSplineMoveDisableSwitchLane.
    /// </summary>
    SplineBumper.SplineMoveData splineMovedata;
    PlayerMoveType moveType;
    Animator animator;
    AnimatorStateController animatorStateController;
    /// <summary>
    /// The player state machine built in Start. Every State reaches back through owner to this
    /// controller's private fields, so those fields act as shared state between the states.
    /// </summary>
    HierarchicalStateMachine hsm;
    List<IState> debugStates;

    /// <summary>
    /// Second input buffer filled while a step, jump or slide is under way (after the switch input
    /// detect time) and read by HandleStepEnd, HandleJumpEnd and HandleSlideEnd to chain the next
    /// move.
    /// </summary>
    private GameInput.VirtualButton pendingMove;

    // Transform
    private float horizontalFocusOffset;
    /// <summary>
    /// Base run speed, captured in Start after enableMove has been applied. UpdateMoveSpeed eases
    /// toward it, and nearly every state that changes speed restores it on exit.
    /// </summary>
    private float moveSpeedBackup;

    //Attribute
    private Timer invincibleTimer;
    /// <summary>
    /// None means the player can be hurt. Effect comes from a pickup and can only be replaced
    /// through ChangeInvincibleType with isEffect true.
    /// </summary>
    private InvincibleType invincibleType;
    /// <summary>
    /// Air and spline lane switches made since the last reset; compared with airSwitchMaxCount.
    /// </summary>
    private int switchCount;

    /// <summary>
    /// Cause of the current death. FallDownCliff, like reviveWithSafePoint, sends revives through
    /// RevivingState instead of reviving in place.
    /// </summary>
    private DeadType deadType;

    //Battle Animation
    private bool isSliceAttacking;
    /// <summary>
    /// Set once by OnTouchGround after the foot sensor is armed; states clear it when they arm the
    /// sensor.
    /// </summary>
    private bool touchGround;
    /// <summary>
    /// True while the Gaint effect runs; it blocks jumps, slides, skills and damage and freezes
    /// speed and animation-speed updates.
    /// </summary>
    private bool inGaint;

    /// <summary>
    /// When true, UpdateTransform returns at once and the player keeps its position; death, revive
    /// and intro states set it.
    /// </summary>
    private bool disableLocomotion;

    //Internal
    private bool groundedFlag;
    /// <summary>
    /// Set when AutoSnapToCenter is asked during a lane switch; Update retries the snap once the
    /// switch is over.
    /// </summary>
    private bool pendingAutoSwitch;

    //for counter
    private bool previousIsCounter;

    //jump
    private bool applyJumpMovement;
    private bool isHuntingState;
    private bool willBackCrash;

    private Animator currentEngineAnimator = null;

    //Revive
    private bool reviveWithSafePoint;
    /// <summary>
    /// When non-zero it replaces moveConfig.gravitySpeed as the vertical speed in UpdateTransform.
    /// Jump states set it from the curve's end slope, and IdleState resets it to 0.
    /// </summary>
    private float verticalSpeed;

    /// <summary>
    /// moveConfig.moveSpeed as configured, read in Start before MoveSpeed rewrites that field; the
    /// Gaint and spring effects run at this speed.
    /// </summary>
    private float baseMoveSpeed;
    /// <summary>
    /// Set in Dead() when the auto-shield ability can still be used; RevivingState.OnExit uses it
    /// to pick the automatic revive path.
    /// </summary>
    private bool hasReviveAbility;
    /// <summary>
    /// Allows one automatic revive. AutoRevive clears it and a normal Revive sets it again.
    /// </summary>
    private bool canAutoRevive;
    /// <summary>
    /// Boss dizzy request that arrived while dead; the revive states honour it when their timers
    /// end.
    /// </summary>
    private bool pendingPrepareDizzyBattle;
    /// <summary>
    /// Spline move queued while another spline move or jump is running; SplineJumpState starts it
    /// when its spline ends.
    /// </summary>
    private SplineBumper.SplineMoveData pendingSplineMove;

    private PlayerStateEffect gaintStateEffect;

    private bool isDead;
    private bool isGlideState;
    private float distance;
    private bool isBossBattleAcceleration;
    private bool ignoreUpdateMoveSpeed;
    private bool ignoreUpdateAnimationSpeed;
    private bool skillLocked;
    private bool disableEdgeAnimation;
    private bool previousIsJumping;
    /// <summary>
    /// Spline taken from the obstacle that killed the player; NormalRevive searches for a safe
    /// point on it instead of the current spline. RevivingState clears it on exit.
    /// </summary>
    private CurvySpline overrideReviveSpline;
    /// <summary>
    /// Direction passed to the safe-point search. A negative value from an obstacle makes
    /// FrontTriggerEnter move the player back to a safe point even when they survive.
    /// </summary>
    private int reviveDirection;
    /// <summary>
    /// Camera target used instead of the live position while applyOverridePosition is true, so the
    /// camera holds still during knock, crash and death animations.
    /// </summary>
    private Vector3 deadOverridePosition;
    private bool applyOverridePosition;
    private ReviveController reviveController;
    /// <summary>
    /// True while the current revive is the automatic one; Dead() and RevivingState.OnExit read it.
    /// </summary>
    private bool autoRevive;
    /// <summary>
    /// Sum of every SpeedUpByDistance increment; 1 plus this value becomes the speed time scale.
    /// </summary>
    private float currentTimeScale;
    private HuntingCar huntingCar;
    private Renderer[] renders;
    private HintViewModel hintViewModel;
    private PlayerInputExtention inputExtention;
    /// <summary>
    /// Latest swipe not yet consumed. GetInput sets it and resets inputTimer; a handler clears it
    /// through AcceptInput when it acts on it.
    /// </summary>
    private GameInput.VirtualButton pendingInput;
    /// <summary>
    /// Time-to-live for pendingInput. When it runs out, GetInput drops the buffered swipe.
    /// </summary>
    private Timer inputTimer;

    #endregion


    #region property

    public float Distance { get { return distance; } set { distance = value; } }
    public PlayerInputExtention InputExtention { get { return inputExtention; } }
    public HintViewModel HintViewModel { get { return hintViewModel; } }
    public PlayerController.PlayerMoveType MoveType
    {
        get => moveType;

        set
        {
            if (moveType == value)
            {
                return;
            }

            moveType = value;
        }
    }

    /// <summary>
    /// Requires both the current controller flag and the previous frame's flag, so a single
    /// grounded frame during a bounce does not count.
    /// </summary>
    public bool IsGrounded
    {
        get
        {
            return characterController.isGrounded && groundedFlag;
        }
    }

    public bool IsGlideState
    {
        get
        {
            return isGlideState;
        }
    }

    /// <summary>
    /// True for every state on the death path, including the knock-back chain and crash that play
    /// before DeadState.
    /// </summary>
    public bool IsDeadState
    {
        get
        {
            return hsm.In("DeadState", "CrashState", "KnockBackState", "KnockFallState", "KnockAirState");
        }
    }

    public bool IsSliceAttacking
    {
        get => isSliceAttacking;

        set
        {
            if (isSliceAttacking == value)
            {
                return;
            }

            isSliceAttacking = value;
        }
    }

    /// <summary>
    /// Camera follow point. During a death sequence it returns the frozen deadOverridePosition.
    /// During JumpState, if the ray finds ground more than heightDelta below and the player is
    /// airborne, y is pinned to the jump start height so the camera does not bob with the jump.
    /// With heightDelta 0.5, a hit 2 units below pins y; a hit 0.3 below leaves it.
    /// </summary>
    public Vector3 TargetPosition
    {
        get
        {
            Vector3 localTargetPosition = Vector3.zero;
            localTargetPosition = focusOffset + new Vector3(horizontalFocusOffset, 0, 0);

            if (applyOverridePosition)
            {
                return deadOverridePosition;
            }
            Vector3 position = transform.TransformPoint(localTargetPosition);
            if (hsm.In("JumpState"))
            {
                var detectRs = Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, jumpConfig.maxGroundDetect, groundLayerMask);
                if (detectRs && hit.distance > jumpConfig.heightDelta && !IsGrounded)
                {
                    position.y = jumpConfig.jumpStartHeight;
                }
            }

            return position;
        }
    }

    /// <summary>
    /// The camera always looks along world forward, whatever the player's rotation.
    /// </summary>
    public Vector3 TargetForward
    {
        get
        {
            return Vector3.forward;
        }
    }

    /// <summary>
    /// Name of the active state, read by the camera through ICameraTarget.
    /// </summary>
    public string TargetState
    {
        get
        {
            return hsm.CurrentState.Name;
        }
    }

    /// <summary>
    /// True if either this controller or the attribute config has marked the player dead; HP
    /// reaching zero sets the attribute side.
    /// </summary>
    public bool IsDead
    {
        get { return isDead || attributeConfig.IsDead; }
    }

    public bool InBossBattleAcceleration
    {
        get
        {
            return isBossBattleAcceleration;
        }
    }

    public bool InSideStep
    {
        get
        {
            return hsm.In("StepLeftState", "StepRightState");
        }
    }

    public bool IsBoostMoving
    {
        get
        {
            return boostController.BoostEnabled;
        }
    }

    public bool IsDriving
    {
        get
        {
            return hsm.In("DrivingCarState");
        }
    }

    public bool IsRidingRocket
    {
        get
        {
            return hsm.In("FlyingState");
        }
    }

    public bool IsJumping
    {
        get
        {
            // Also covers the jump nested inside the spring run, which is matched by its full
            // hierarchical name.
            return hsm.In("JumpState", "AirJumpState") || hsm.CurrentState.HierachicalName == "SpringRunState::SpringJumpState";
        }
    }

    public bool IsMounting
    {
        get { return false; }
    }

    /// <summary>
    /// Slicing is blocked while boosting, in the Gaint effect, while driving, dead or riding the
    /// rocket.
    /// </summary>
    public bool CanSlice
    {
        get
        {
            return
            !IsBoostMoving && //spike
            !inGaint && //gaint
            !IsDriving && //driving
            !IsDead &&
            !IsRidingRocket;
        }
    }

    public bool IsSkillLocked
    {
        get
        {
            return skillLocked;
        }
    }


    public bool IsVictory
    {
        get
        {
            return hsm.In("VictoryState");
        }
    }

    public bool IsValidAttackState
    {
        get
        {
            return hsm.In("IdleState") && !IsBoostMoving;
        }
    }

    /// <summary>
    /// Skills are allowed only in the listed ground or jump states, and never while dead, in the
    /// Gaint effect or hunting.
    /// </summary>
    public bool CanUseSkill
    {
        get
        {
            if (IsDead || inGaint || isHuntingState)
            {
                return false;
            }
            if (!hsm.In("IdleState", "SlideState", "StepLeftState", "StepRightState", "JumpState"))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Exposes the base run speed that states restore after changing speed.
    /// </summary>
    public float MoveSpeedBake
    {
        get
        {
            return moveSpeedBackup;
        }
    }

    /// <summary>
    /// Whatever is assigned, the value stored is 0 unless enableMove is true. The result is copied
    /// back into moveConfig.moveSpeed, so that field always holds the last applied speed rather
    /// than the configured one.
    /// </summary>
    public float MoveSpeed
    {
        set
        {
            if (enableMove)
            {
                locomotion.Speed = value;
            }
            else
            {
                locomotion.Speed = 0f;
            }
            moveConfig.moveSpeed = locomotion.Speed;
        }

        get
        {
            return locomotion.Speed;
        }
    }

    /// <summary>
    /// Lazily finds the controller in the scene when the cached reference is missing, logging when
    /// none exists; it can still return null.
    /// </summary>
    public static PlayerController Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<PlayerController>();
                if (!instance)
                {
                    Debug.Log("Can't find PlayerController instance");
                }
            }
            return instance;
        }
    }
    #endregion

    /// <summary>
    /// Registers this object as the shared instance before any Start runs, so other objects can
    /// reach it from their own Start.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Loads the character model first. ChangeToMechaState then hands back the animator and
        // state controller through ref, and everything below that touches the animator depends on
        // this order.
        customization.LoadModel();
        if (customization.currentPet)
        {
            petSkillFx.transform.SetParent(customization.currentPet.transform, false);
        }

        customization.ChangeToMechaState(false, ref animator, ref animatorStateController);
        attackController.bulletPrefab = customization.customer.normalBullet;

        // Buffered swipes live for moveConfig.inputTTL seconds before GetInput discards them.
        inputTimer = new Timer(moveConfig.inputTTL, false);

        inputExtention = new PlayerInputExtention();


        reviveController = new ReviveController(maxReviveCount, autoReviveSpan);

        canAutoRevive = true;

        // Kept before MoveSpeed is assigned so the configured speed survives even when enableMove
        // forces the applied speed to zero.
        baseMoveSpeed = moveConfig.moveSpeed;

        shadow = GetComponentInChildren<SpriteShadow>().gameObject;
        RandomAnimationConfig.SetupRandomConfig(moveConfig.emotionConfig);
        characterController = GetComponent<CharacterController>();
        locomotion.switchDuration = moveConfig.switchDuration;
        // Locomotion must be initialised on the configured spline before MoveSpeed writes its
        // speed and before the transform is snapped to it.
        locomotion.Init(moveConfig.spline, transform.position);
        MoveSpeed = moveConfig.moveSpeed;
        moveSpeedBackup = MoveSpeed;

        transform.position = locomotion.transform.position;
        flickerController = new CharacterFlickerController(this);

        MoveType = PlayerMoveType.Normal;

        invincibleType = InvincibleType.None;
        invincibleTimer = new Timer(invincibleTime, false);

        // Stores only the sideways part of the start position: the dot product with the right
        // axis, times that axis. With position (3, 0, 10) and right (1, 0, 0) this gives (3, 0,
        // 0).
        GameData.centerPosition = Vector3.Dot(transform.position, transform.right) * transform.right;
        BindingManager bindingManager = BindingManager.Instance;

        hintViewModel = new HintViewModel(hintDuration);
        bindingManager.AddSource(hintViewModel, "HintViewModel");

        attributeConfig.BindSource(true);
        attributeConfig.Reset();
        // Falls back to an attack value of 1 when no GameData object exists, such as when the
        // scene is played on its own.
        attributeConfig.AttackPoint = GameData.Instance ? GameData.Instance.dataSource.AttackPoint : 1f;

        rollingConfig.attackBox.SetEnable(false);
        impactConfig.attackBox.SetEnable(false);
        // The original collider and front sensor sizes are captured here so SlideState and the
        // Gaint and death states can restore them exactly afterwards.
        rollingConfig.srcCenter = characterController.center;
        rollingConfig.srcHeight = characterController.height;
        BoxCollider boxCollider = blockSensor.GetComponent<BoxCollider>();
        rollingConfig.frontSrcSize = boxCollider.size;
        rollingConfig.frontSrcCenter = boxCollider.center;
        // Sensor and switch callbacks are attached once here and stay for the object's lifetime.
        locomotion.SwitchEnd += OnSwitchEnd;
        rollingConfig.attackBox.perfectAttackCheck = perfectAttackController;
        blockSensor.TriggerEnter += FrontTriggerEnter;
        footSensor.TriggerEnter += OnTouchGround;
        enemySensor.TriggerEnter += OnFrontTargetInsight;
        enemySensor.TriggerExit += OnFrontTargetExitSight;
        footSensor.SetEnable(false);
        footObstacleSensor.TriggerEnter += FootObstacleSensorEnter;
        // Binds animator state tags to layers: roll and jump to layer 1, hurt to layer 6, and
        // every attack kind to layer 5. The direct Play calls on those layer numbers elsewhere
        // rely on this layout.
        animatorStateController.BindTagLayer(RollTagHash, 1);
        animatorStateController.BindTagLayer(JumpTagHash, 1);
        animatorStateController.BindTagLayer(HurtTagHash, 6);
        animatorStateController.BindTagLayer(AttackTagHash, 5);
        animatorStateController.BindTagLayer(ThrowTaghash, 5);
        animatorStateController.BindTagLayer(AirAttackTagHash, 5);
        animatorStateController.BindTagLayer(BossCounterAttackTagHash, 5);


        renders = animator.GetComponentsInChildren<Renderer>();

        #region HSM
        // Every state is built against this controller and registered by class name; ChangeState
        // and In look states up by these names.
        hsm = new HierarchicalStateMachine(enableDebug, gameObject);
        var states = new List<IState>();
        states.Add(new IdleState(this, hsm));
        states.Add(new SplineJumpState(this, hsm));
        states.Add(new SpecialMoveState(this, hsm));
        states.Add(new StepLeftState(this, hsm));
        states.Add(new StepRightState(this, hsm));
        states.Add(new WallRunFadeState(this, hsm));
        states.Add(new TutorialSlideAttackState(this, hsm));
        states.Add(new SlideState(this, hsm));
        states.Add(new KnockBackState(this, hsm));
        states.Add(new KnockAirState(this, hsm));
        states.Add(new KnockFallState(this, hsm));
        states.Add(new CrashState(this, hsm));
        states.Add(new JumpState(this, hsm));
        states.Add(new AirJumpState(this, hsm));
        states.Add(new FallState(this, hsm));
        states.Add(new ImpactState(this, hsm));
        states.Add(new PreAirAttackState(this, hsm));
        states.Add(new PreAirComboState(this, hsm));
        states.Add(new AirAttackFallState(this, hsm));
        states.Add(new WaittingReviveState(this, hsm));
        states.Add(new DeadState(this, hsm));
        states.Add(new GlideState(this, hsm));
        states.Add(new RevivingShowState(this, hsm));
        states.Add(new RevivingState(this, hsm));
        states.Add(new PrepareDizzyBattleState(this, hsm));
        states.Add(new TauntState(this, hsm));
        states.Add(new IntroState(this, hsm));
        states.Add(new VictoryState(this, hsm));
        states.Add(new PrepareFlyState(this, hsm));
        states.Add(new FlyingState(this, hsm));
        states.Add(new SplineMoveState(this, hsm));
        states.Add(new SpringRunState(this, hsm));
        states.Add(new SkillState(this, hsm));
        states.Add(new CounterState(this, hsm));
        states.Add(new BossCounterState(this, hsm));
        states.Add(new BossCounterExitState(this, hsm));
        states.Add(new CounterDeadState(this, hsm));
        states.Add(new RollFallState(this, hsm));

        // Active it in Editor
        if (enableIntro)
        {
            hsm.Init(states, "IntroState");
            // 初始隐藏模型
            animator.gameObject.SetActive(false);
        }
        else
        {
            hsm.Init(states, "IdleState");
        }

        // Keeps references to a few of the state instances, picked from the list by their exact
        // type.
        debugStates = new List<IState>();
        debugStates.Add(states.Find(x => x.GetType() == typeof(StepLeftState)));
        debugStates.Add(states.Find(x => x.GetType() == typeof(StepRightState)));
        debugStates.Add(states.Find(x => x.GetType() == typeof(JumpState)));
        debugStates.Add(states.Find(x => x.GetType() == typeof(PreAirAttackState)));
        debugStates.Add(states.Find(x => x.GetType() == typeof(CrashState)));
        debugStates.Add(states.Find(x => x.GetType() == typeof(KnockBackState)));
        debugStates.Add(states.Find(x => x.GetType() == typeof(VictoryState)));
        #endregion
    }


    /// <summary>
    /// Recomputes the camera side offset after a lane switch. With no lane on the left the camera
    /// shifts by +laneFocusX, with none on the right by -laneFocusX, and if both are missing the
    /// right check runs last and wins. The Gaint effect keeps the camera centred.
    /// </summary>
    void OnSwitchEnd()
    {
        if (inGaint)
        {
            horizontalFocusOffset = 0;
            return;
        }

        horizontalFocusOffset = 0;
        if (locomotion.CurrentLane && locomotion.CurrentLane.leftSpline == null)
        {
            horizontalFocusOffset = laneFocusX;
        }

        if (locomotion.CurrentLane && locomotion.CurrentLane.rightSpline == null)
        {
            horizontalFocusOffset = -laneFocusX;
        }
    }


    /// <summary>
    /// Per-frame order matters: the input extension and timers tick first, buffered input is turned
    /// into state changes, and then hsm.Update runs before UpdateTransform so a state that sets
    /// disableLocomotion or jump movement takes effect on the same frame's move.
    /// </summary>
    void Update()
    {
        inputExtention.Update();

        // The revive window counts down only while alive, so time spent dead does not use up the
        // quick-revive window.
        if (!IsDeadState)
            reviveController.Update();
        hintViewModel.Update();

        UpdateMoveSpeed();
        GetInput();
        // A buffered swipe wins over taps. Left and right are swapped when revertInput is set, and
        // the bomb and single tap are read directly from GameInput rather than from the buffer.
        if (!tutorialMode)
        {
            if (pendingInput == GameInput.VirtualButton.Down)
            {
                HandleInputDown();
            }
            else if (pendingInput == GameInput.VirtualButton.Up)
            {
                HandleInputUp();
            }
            else if (pendingInput == GameInput.VirtualButton.Left)
            {

                if (revertInput)
                {
                    HandleInputRight();
                }
                else
                {
                    HandleInputLeft();
                }
            }
            else if (pendingInput == GameInput.VirtualButton.Right)
            {

                if (revertInput)
                {
                    HandleInputLeft();
                }
                else
                {
                    HandleInputRight();
                }
            }
            else if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Bomb) && inputExtention.IsDoubleTapValid())
            {
                HandleInputBomb();
            }
            else if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.SingleTap) && !counterController.disableSingleTap
                        && !inGaint && !IsDriving && !IsBoostMoving && !IsRidingRocket)
            {
                PowerUpItemCreator.Instance.TakeWeaponSkill();
            }
        }
        hsm.Update();
        UpdateTransform();
        UpdateInvincibleTimer();
        UpdateRunAnimationSpeed();
        flickerController.OnUpdate();
        UpdateSensorTimer();
        // Recorded after the move so the next frame's IsGrounded compares against this frame's
        // result.
        groundedFlag = characterController.isGrounded;
        // Listeners are told once per frame, after the position for that frame is final.
        OnPositionUpdate?.Invoke();
        // Finishes a snap to the centre that was deferred because a lane switch was running.
        if (!locomotion.IsSwitching && pendingAutoSwitch)
        {
            AutoSnapToCenter();
            pendingAutoSwitch = false;
        }
    }

    /// <summary>
    /// Dropping the shared reference makes Instance search the scene again if it is used after this
    /// object is disabled.
    /// </summary>
    private void OnDisable()
    {
        instance = null;
    }

    /// <summary>
    /// Unregisters the data sources that Start registered with the binding manager.
    /// </summary>
    private void OnDestroy()
    {
        attributeConfig.BindSource(false);
        BindingManager bindingManager = BindingManager.Instance;
        bindingManager.RemoveSource(hintViewModel);
    }

    /// <summary>
    /// Handles falling off the level. A player who is already dead only has revive-at-safe-point
    /// data set. In the death, revive and victory states nothing happens. Otherwise the hit goes
    /// through the same protection order as other damage: active invincibility absorbs it, then a
    /// shield, then an active transform skill, and only then is one HP lost. HP 3 becomes 2 and
    /// leads to RevivingState at a safe point; HP 1 becomes 0 and leads to DeadState.
    /// </summary>
    void Kill()
    {
        if (IsDead)
        {
            reviveDirection = 1;
            attributeConfig.HP = 0f;
            reviveWithSafePoint = true;
            return;
        }

        if (hsm.In("DeadState", "WaittingReviveState", "RevivingState"))
        {
            return;
        }

        if (hsm.In("VictoryState"))
        {
            return;
        }




        // The fall point is frozen as the camera target, and the revive is marked to use a safe
        // point in the forward direction.
        deadType = DeadType.FallDownCliff;
        deadOverridePosition = transform.position;
        reviveDirection = 1;
        reviveWithSafePoint = true;

        var transformSkill = skillManager.transformSkill;
        // An active invincibility of any type absorbs the fall with no HP loss, but the player is
        // still moved back by the state change below.
        if (invincibleType != InvincibleType.None)
        {

        }
        else if (shieldEffect != null)
        {
            shieldEffect.HandleDamage();
            invincibleTimer = new Timer(shieldEffect.invicinbleTime, false);
            ChangeInvincibleType(InvincibleType.ShieldEffect, false);
            shieldEffect = null;
        }
        else if (transformSkill.IsSkillTaking())
        {
            invincibleTimer.Reset();
            invincibleType = InvincibleType.Normal;
            transformSkill.CancelSkill();
        }
        else if (!IsBoostMoving && (invincibleTimer.IsEnd || invincibleType == InvincibleType.None))
        {
            animator.SetTrigger("StartColor");
            invincibleTimer.Reset();
            invincibleType = InvincibleType.Normal;
            attributeConfig.HP -= 1;
            attributeConfig.HurtAnimationEvent.Invoke(true);
            attributeConfig.ApplyHurtResumeHpAbility();
            if (attributeConfig.HP > 0)
            {
                if (hitFx)
                {
                    hitFx.gameObject.SetActive(true);
                    hitFx.Play();
                }
                animator.SetTrigger("Hit");
                flickerController.StartFlicker(invincibleTimer.Duration);
            }
            if (GameAudioManager.GetInstance())
            {
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Injured);
            }
        }

        // Even with no HP lost, a surviving player is always taken to RevivingState, which moves
        // them back onto a safe segment.
        if (attributeConfig.HP > 0)
        {
            isDead = false;
            hsm.ChangeState("RevivingState", true);
        }
        else
        {
            isDead = true;
            hsm.ChangeState("DeadState", true);

        }
    }

    /// <summary>
    /// Buffers the newest swipe and expires it. Nothing is buffered while a transform skill is
    /// preparing. Expiry is caught by reading IsEnd before and after the timer update, so the swipe
    /// is cleared only on the frame the timer runs out. With inputTTL 0.3, a Left swipe that no
    /// handler accepts within 0.3 s is dropped.
    /// </summary>
    void GetInput()
    {

        if (skillManager.transformSkill && skillManager.transformSkill.SkillStateProperty == BaseCharacterSkill.SkillState.PrepareState)
        {
            return;
        }

        var isEnd = inputTimer.IsEnd;
        inputTimer.Update();
        if (!isEnd && inputTimer.IsEnd)
        {
            if (pendingInput != GameInput.VirtualButton.None)
            {
                if (enableDebug)
                {
                    Debug.LogFormat("Input {0} timeout", pendingInput);
                }
                pendingInput = GameInput.VirtualButton.None;
            }
        }

        // If several swipes arrive on the same frame, Left beats Right, Right beats Up, and Up
        // beats Down. Each new swipe restarts the time-to-live.
        if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Left))
        {
            inputTimer.Reset();
            pendingInput = GameInput.VirtualButton.Left;
        }
        else if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Right))
        {
            inputTimer.Reset();
            pendingInput = GameInput.VirtualButton.Right;
        }
        else if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Up))
        {
            inputTimer.Reset();
            pendingInput = GameInput.VirtualButton.Up;
        }
        else if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Down))
        {
            inputTimer.Reset();
            pendingInput = GameInput.VirtualButton.Down;
        }
    }

    /// <summary>
    /// Drops the buffered swipe without logging; used when a state transition should discard
    /// whatever the player swiped during it.
    /// </summary>
    void ClearInput()
    {
        pendingInput = GameInput.VirtualButton.None;
    }

    /// <summary>
    /// Marks the buffered swipe as used so it is not handled again on later frames.
    /// </summary>
    void AcceptInput()
    {
        if (enableDebug)
        {
            Debug.LogFormat("Accept Input {0}", pendingInput);
        }
        pendingInput = GameInput.VirtualButton.None;
    }

    /// <summary>
    /// Moves the character for this frame. Flying and the spline or counter states place the
    /// transform directly, without CharacterController collision. Every other state converts the
    /// locomotion step into a motion vector, adds the wall-run side offset, picks the vertical
    /// part, and moves through the CharacterController.
    /// </summary>
    void UpdateTransform()
    {
        if (disableLocomotion)
        {
            return;
        }
        var lastPosition = transform.position;
        locomotion.UpdateLocomotion();

        var nextPosition = locomotion.WorldPosition;

        // Flying height from PrepareFlyState is added on top of the lane position.
        if (hsm.In("FlyingState", "PrepareFlyState"))
        {
            nextPosition.y += engineConfig.flyingHeight;
            transform.localRotation = locomotion.LocalRotation;
            transform.position = nextPosition;
            return;
        }
        if (hsm.In("SplineMoveState", "CounterState"))
        {
            transform.position = nextPosition;
            return;
        }

        // Motion is the change from the last position to the next lane point, so collisions can
        // stop the character short of the lane position.
        var motion = nextPosition - lastPosition;
        motion += transform.right * wallRunConfig.horizontalOffset;


        // jumpMovement is already a height change for this frame, so it is used as is; gravity
        // speeds below are per second and are multiplied by deltaTime.
        if (applyJumpMovement)
        {
            motion.y = jumpConfig.jumpMovement;
        }
        else
        {
            var speed = moveConfig.gravitySpeed;
            // A leftover vertical speed from a jump end replaces plain gravity until IdleState
            // clears it.
            if (!MathUtility.Approximately(verticalSpeed, 0, 0.001f))
            {
                speed = verticalSpeed;
            }

            // A slam into the ground and a slide started straight out of a jump both use
            // impactSpeed to drop quickly.
            if (hsm.In("ImpactState") || (hsm.In("SlideState") && previousIsJumping))
            {
                speed = moveConfig.impactSpeed;
            }
            motion.y = speed * Time.deltaTime;
        }

        var flag = characterController.Move(motion);
        transform.localRotation = locomotion.LocalRotation;
        // Distance is computed from the requested motion, not from how far the CharacterController
        // actually moved.
        CalculateDistance(motion);
    }

    /// <summary>
    /// Only the world z part of the motion is counted, so lane changes and height changes add
    /// nothing. A step of (0.4, -0.2, 1.5) adds 1.5 to both counters.
    /// </summary>
    void CalculateDistance(Vector3 motion)
    {
        //通用计算距离方式(垂直不计算距离)
        float distanceMove = motion.z;

        calculatedDistance += distanceMove;
        distance += distanceMove;
    }

    /// <summary>
    /// Counts down the wall contact timers. A side stops counting as a wall once its timer drops
    /// below zero, and if the player is running on that wall they are dropped into FallState.
    /// </summary>
    void UpdateSensorTimer()
    {
        if (wallRunConfig.leftSideIsWall)
        {
            wallRunConfig.leftSideWallTimer -= Time.deltaTime;
            if (wallRunConfig.leftSideWallTimer < 0f)
            {
                wallRunConfig.leftSideIsWall = false;
                if (hsm.In("WallRunLeftState"))
                {
                    if (enableDebug)
                    {
                        Debug.Log(wallRunConfig.leftSideWallTimer);
                        Debug.Log("Exit Wall Run left");
                    }
                    hsm.ChangeState("FallState", true);
                }
            }
        }
        if (wallRunConfig.rightSideIsWall)
        {
            wallRunConfig.rightSideWallTimer -= Time.deltaTime;
            if (wallRunConfig.rightSideWallTimer < 0f)
            {
                wallRunConfig.rightSideIsWall = false;
                if (hsm.In("WallRunRightState"))
                {
                    if (enableDebug)
                    {
                        Debug.Log("Exit Wall Run Right");
                    }
                    hsm.ChangeState("FallState", true);
                }
            }
        }

    }

    // Input Handling
    public void HandleInputUp()
    {

        if (inGaint || IsDead || isBossBattleAcceleration)
        {
            return;
        }

        var hasTarget = availableTargets.CheckHasTargetToAttack(InputDirectionType.Jump, false);
        // The pre-attack states are excluded so that a swipe during the wind-up does not restart
        // it.
        if (hasTarget && !hsm.In("PreAirComboState", "PreAirAttackState"))
        {
            AcceptInput();
            if (hsm.In("AirAttackFallState"))
            {
                hsm.ChangeState("PreAirComboState", true);
            }
            else
            {
                hsm.ChangeState("PreAirAttackState", true);
            }
        }
        else if (hsm.In("IdleState", "SlideState", "ThrowState") && IsGrounded)
        {
            AcceptInput();
            hsm.ChangeState("JumpState", true);
        }
        else if (enableAirJump && hsm.In("JumpState") && !characterController.isGrounded)
        {
            AcceptInput();
            hsm.ChangeState("AirJumpState", true);
        }
        else if (hsm.CurrentStateName == "SpringRunState::SpringIdleState" && IsGrounded)
        {
            AcceptInput();
            hsm.ChangeState("SpringRunState::SpringJumpState", true);
        }
    }

    /// <summary>
    /// Handles a Down swipe. From the ground it starts a slide. From falling or an air-attack fall
    /// it also starts a slide, whose faster drop comes from UpdateTransform's impact speed only in
    /// the jump case marked below. Blocked in the Gaint effect, while gliding or dead.
    /// </summary>
    public void HandleInputDown()
    {

        if (inGaint || isGlideState || IsDead)
        {
            return;
        }
        if (hsm.In("IdleState", "SlideState", "ThrowState"))
        {
            AcceptInput();
            hsm.ChangeState("SlideState", true);
        }
        else if (hsm.In("FallState", "AirAttackFallState"))
        {
            AcceptInput();
            hsm.ChangeState("SlideState", true);
        }
        else if (hsm.In("JumpState"))
        {
            AcceptInput();
            hsm.ChangeState("SlideState", true);
            // Marks the slide as coming from a jump so UpdateTransform uses impactSpeed until
            // SlideState clears the flag on exit.
            previousIsJumping = true;
        }

    }

    /// <summary>
    /// Handles a Right swipe by trying branches in order: an air target, a grounded step, a step
    /// from falling, an air lane switch limited by switchCount, a spring run switch, a spline jump
    /// switch, flying and skill switches. While a lane switch is running the swipe is left
    /// buffered, so it can still fire after the switch if its time-to-live has not run out.
    /// </summary>
    public void HandleInputRight()
    {
        if (IsDead)
        {
            return;
        }

        if (locomotion.IsSwitching)
        {
            return;
        }

        // With an attack target to the right in the air, the lane switch and the combo start
        // together.
        if (hsm.In("AirAttackFallState", "JumpState", "FallState") && availableTargets.CheckHasTargetToAttack(InputDirectionType.Right, false))
        {
            AcceptInput();
            locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Right);
            hsm.ChangeState("PreAirComboState", true);
        }
        else if (hsm.In("IdleState", "SlideState", "SpecialMoveState", "ThrowState") && !isBossBattleAcceleration)
        {

            // At the right edge the swipe is still accepted and only plays a bump animation, so it
            // does not stay buffered and fire again.
            if (locomotion.RightLaneSwitchable)
            {
                AcceptInput();
                hsm.ChangeState("StepRightState", true);
            }
            else if (!locomotion.RightLaneSwitchable)
            {
                AcceptInput();
                if (!disableEdgeAnimation)
                {
                    animator.SetTrigger("RightEdge");
                }
            }
        }
        else if (hsm.In("FallState") && !locomotion.IsSwitching && !wallRunConfig.rightSideIsWall)
        {

            if (locomotion.RightLaneSwitchable)
            {
                AcceptInput();
                hsm.ChangeState("StepRightState", true);
            }
            else if (!locomotion.RightLaneSwitchable)
            {
                AcceptInput();
                if (!disableEdgeAnimation)
                {
                    animator.SetTrigger("RightEdge");
                }
            }
        }
        else if (hsm.In("JumpState") && !IsGlideState && !locomotion.IsSwitching)
        {
            if (locomotion.RightLaneSwitchable && switchCount <= airSwitchMaxCount)
            {
                AcceptInput();
                switchCount++;
                locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Right);
            }
        }
        else if (hsm.In("AirAttackFallState") && !IsGlideState && !locomotion.IsSwitching)
        {
            if (locomotion.RightLaneSwitchable && switchCount <= airSwitchMaxCount)
            {
                AcceptInput();
                switchCount++;
                locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Right);
            }
        }
        else if (hsm.In("SpringRunState") && !locomotion.IsSwitching)
        {
            // In the spring run the idle child refuses the switch while switchCount is not zero.
            if (hsm.CurrentStateName == "SpringRunState::SpringIdleState" && switchCount != 0)
            {
                return;
            }
            if (locomotion.RightLaneSwitchable)
            {
                AcceptInput();
                locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Right);
            }
        }
        else if (hsm.In("SplineJumpState") && locomotion.RightLaneSwitchable && !locomotion.IsSwitching)
        {
            AcceptInput();
            switchCount += 1;
            locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Right);
        }
        else if (hsm.In("FlyingState"))
        {
            FlySwitchLane(LaneLocomotion.SwitchDirection.Right);
        }
        else if (hsm.In("SkillState") && !locomotion.IsSwitching)
        {
            SkillSwitchLane(LaneLocomotion.SwitchDirection.Right);
        }
    }

    /// <summary>
    /// Mirror of HandleInputRight for Left swipes. Here the grounded branch is tried before the air
    /// target branch, and the spring run refuses once switchCount passes airSwitchMaxCount.
    /// </summary>
    public void HandleInputLeft()
    {
        if (IsDead)
        {
            return;
        }


        if (locomotion.IsSwitching)
        {
            return;
        }

        if (hsm.In("IdleState", "SlideState", "SpecialMoveState", "ThrowState") && !isBossBattleAcceleration)
        {
            if (locomotion.LeftLaneSwitchable && !locomotion.IsSwitching)
            {
                AcceptInput();
                hsm.ChangeState("StepLeftState", true);
            }
            else if (!locomotion.LeftLaneSwitchable)
            {
                AcceptInput();
                if (!disableEdgeAnimation)
                {
                    animator.SetTrigger("LeftEdge");
                }
            }
        }
        else if (hsm.In("AirAttackFallState", "JumpState", "FallState") && availableTargets.CheckHasTargetToAttack(InputDirectionType.Left, false))
        {
            AcceptInput();
            locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Left);
            hsm.ChangeState("PreAirComboState", true);
        }
        else if (hsm.In("FallState") && !locomotion.IsSwitching && !wallRunConfig.leftSideIsWall)
        {

            if (locomotion.LeftLaneSwitchable && !locomotion.IsSwitching)
            {
                AcceptInput();
                hsm.ChangeState("StepLeftState", true);
            }
            else if (!locomotion.LeftLaneSwitchable)
            {
                AcceptInput();
                if (!disableEdgeAnimation)
                {
                    animator.SetTrigger("LeftEdge");
                }
            }
        }
        else if (hsm.In("JumpState", "AirAttackFallState") && !IsGlideState)
        {
            if (locomotion.LeftLaneSwitchable && switchCount <= airSwitchMaxCount)
            {
                AcceptInput();
                switchCount++;
                locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Left);
            }
        }
        else if (hsm.In("AirAttackFallState") && !IsGlideState)
        {
            if (locomotion.LeftLaneSwitchable && switchCount <= airSwitchMaxCount)
            {
                AcceptInput();
                switchCount++;
                locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Left);
            }
        }
        else if (hsm.In("SpringRunState"))
        {
            if (hsm.CurrentStateName == "SpringRunState::SpringIdleState" && switchCount > airSwitchMaxCount)
            {
                return;
            }
            if (locomotion.LeftLaneSwitchable)
            {
                AcceptInput();
                locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Left);
            }
        }
        else if (hsm.In("SplineJumpState"))
        {
            AcceptInput();
            switchCount += 1;
            if (locomotion.LeftLaneSwitchable)
            {
                locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Left);
            }
        }
        else if (hsm.In("FlyingState"))
        {
            FlySwitchLane(LaneLocomotion.SwitchDirection.Left);
        }
        else if (hsm.In("SkillState"))
        {
            SkillSwitchLane(LaneLocomotion.SwitchDirection.Left);
        }
    }

    /// <summary>
    /// Bomb double taps do nothing during either counter state or while the counter controller is
    /// waiting for repeated taps.
    /// </summary>
    public void HandleInputBomb()
    {
        if (hsm.In("CounterState", "BossCounterState"))
        {
            return;
        }

        if (counterController.InMutipleClickCounter)
        {
            return;
        }

        if (isHuntingState)
        {
        }
        else if (hsm.In("DrivingCarState"))
        {
        }
    }

    /// <summary>
    /// Reads the jump-over component from the collider's rigidbody when it has one, otherwise from
    /// the collider. An obstacle that can be jumped over and is crossed while jumping counts once
    /// toward the jump-over task.
    /// </summary>
    void FootObstacleSensorEnter(Collider obj)
    {
        var joe = obj.attachedRigidbody ? obj.attachedRigidbody.GetComponent<IJumpOverElement>() : obj.GetComponent<IJumpOverElement>();

        if (joe != null && joe.CanJumpOver && IsJumping)
        {
            TaskViewModel.Instance.AddData(1f, KPIType.JumpOverObstacle);
        }
    }

    /// <summary>
    /// Tracks enemies ahead for slide attacks. Every slicable target updates the roll target. Only
    /// enemies on the current spline or the next one are added to the slide list, boost-type attack
    /// enemies are skipped, and duplicates are ignored.
    /// </summary>
    void OnFrontTargetInsight(Collider other)
    {
        var target = other.GetComponent<IEnemy>();
        var slicableTarget = other.GetComponent<ISlicableTarget>();
        if (slicableTarget == null)
        {
            return;
        }
        availableTargets.UpdateRollTarget(slicableTarget);

        if (slicableTarget.Locomotion
        && slicableTarget.Locomotion.CurrentSpline != locomotion.CurrentSpline
        && slicableTarget.Locomotion.CurrentSpline != locomotion.CurrentSpline.NextSpline)
        {
            return;
        }

        var attackEnemy = target as AttackEnemy;
        if (attackEnemy && attackEnemy.attackType == AttackEnemy.AttackType.Boost)
        {
            return;
        }

        if (!rollingConfig.currentTartgets.Contains(target))
        {
            rollingConfig.currentTartgets.Add(target);
        }
    }

    /// <summary>
    /// Removes an enemy from the slide target list when it leaves the front sensor.
    /// </summary>
    void OnFrontTargetExitSight(Collider other)
    {
        var target = other.GetComponent<IEnemy>();
        if (rollingConfig.currentTartgets.Contains(target))
        {
            rollingConfig.currentTartgets.Remove(target);
        }
    }

    /// <summary>
    /// Handles a frontal collision. It is ignored in victory, boss acceleration, boosting, the
    /// death path and the skill state. Otherwise the hit goes through the same protection order as
    /// Kill, then damages or destroys what was hit, records how to revive, and sends a player with
    /// no HP left into KnockBackState or CrashState.
    /// </summary>
    void FrontTriggerEnter(Collider other)
    {
        if (hsm.In("VictoryState"))
        {
            return;
        }

        if (InBossBattleAcceleration)
        {
            return;
        }

        if (IsBoostMoving)
        {
            return;
        }

        if (IsDeadState)
        {
            return;
        }

        if (hsm.In("SkillState"))
        {
            return;
        }

        if (enableDebug)
        {
            Debug.Log("Blocked by " + other.name, other);
        }

        // Looks up the obstacle on the rigidbody when the collider has one, otherwise on the
        // collider itself.
        var obstacle = other.attachedRigidbody ? other.attachedRigidbody.GetComponent<Obstacle>() : other.GetComponent<Obstacle>();

        var transformSkill = skillManager.transformSkill;

        if (invincibleType != InvincibleType.None)
        {

        }
        else if (shieldEffect != null)
        {
            shieldEffect.HandleDamage();
            invincibleTimer = new Timer(shieldEffect.invicinbleTime, false);
            ChangeInvincibleType(InvincibleType.ShieldEffect, false);
            shieldEffect = null;
        }
        else if (transformSkill.IsSkillTaking())
        {
            invincibleTimer.Reset();
            invincibleType = InvincibleType.Normal;
            transformSkill.CancelSkill();
        }
        else if (invincibleTimer.IsEnd || invincibleType == InvincibleType.None || isHuntingState)
        {
            animator.SetTrigger("StartColor");
            invincibleTimer.Reset();
            invincibleType = InvincibleType.Normal;
            if (isHuntingState && huntingCar)
            {
                huntingCar.EnableFastMove();
            }
            else
            {
                attributeConfig.HP -= 1;
                if (GameAudioManager.GetInstance())
                {
                    GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Injured);
                }
            }


            attributeConfig.HurtAnimationEvent.Invoke(true);
            attributeConfig.ApplyHurtResumeHpAbility();
            if (attributeConfig.HP > 0)
            {
                if (hitFx)
                {
                    hitFx.gameObject.SetActive(true);
                    hitFx.Play();
                }
                animator.SetTrigger("Hit");
            }

        }

        // The thing hit takes the boost attack damage if it can be damaged; a plain obstacle is
        // destroyed instead.
        var damageable = other.attachedRigidbody ? other.attachedRigidbody.GetComponent<IDamageable>() : other.GetComponent<IDamageable>();

        if (damageable != null)
        {
            damageable.Damage(boostController.attackBox.damage);
        }
        else if (obstacle)
        {
            // For boost
            obstacle.Kill();
        }



        // The obstacle decides the death type and how and where to revive. A hit with no obstacle
        // component counts as running into a wall.
        if (obstacle)
        {
            deadType = obstacle.effectPlayerDeadType;
            reviveWithSafePoint = obstacle.reviveWithSafePoint;
            reviveDirection = obstacle.safePointDirection;
            if (obstacle.overridedReviveSpline)
            {
                overrideReviveSpline = obstacle.overridedReviveSpline;
                if (obstacle.overridedReviveSpline == null)
                {
                    Debug.LogError("Spline is Null on obstacle " + obstacle.name);
                }
            }
        }
        else
        {
            deadType = DeadType.KnockWall;
        }
        // A survivor keeps running unless the obstacle asks for a revive behind the player
        // (negative direction) or on a specific spline; only then is the player moved back.
        if (attributeConfig.HP > 0)
        {
            if (reviveWithSafePoint)
            {
                if (reviveDirection < 0 || (obstacle && obstacle.overridedReviveSpline))
                {
                    hsm.ChangeState("RevivingState", true);
                }
            }
        }
        else
        {
            // Being hit by a moving car plays the knock-back chain; every other fatal collision
            // plays the crash.
            isDead = true;
            if (deadType == DeadType.KnockMoveCar)
            {
                hsm.ChangeState("KnockBackState", true);
            }
            else
            {
                hsm.ChangeState("CrashState", true);
            }
        }
    }

    /// <summary>
    /// Records the first ground contact after the foot sensor is armed, and only in the jump, fall
    /// and spline states.
    /// </summary>
    void OnTouchGround(Collider other)
    {
        if (hsm.In("JumpState", "FallState", "SplineJumpState", "SplineMoveState", "AirAttackFallState") && !touchGround)
        {
            if (enableDebug)
            {
                Debug.Log("TouchGround");
            }
            touchGround = true;
        }
    }

    /// <summary>
    /// Fills the follow-up buffer from raw input. Later checks overwrite earlier ones, so on the
    /// same frame Down beats Up, Up beats Right, and Right beats Left, which is the opposite of
    /// GetInput's order. Left and right are not swapped here; HandleStepEnd does that.
    /// </summary>
    void UpdatePendingMove()
    {
        if (tutorialMode)
        {
            pendingMove = GameInput.VirtualButton.None;
            return;
        }

        if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Left))
        {
            pendingMove = GameInput.VirtualButton.Left;
        }

        if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Right))
        {
            pendingMove = GameInput.VirtualButton.Right;
        }

        if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Up))
        {
            pendingMove = GameInput.VirtualButton.Up;
        }

        if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Down))
        {
            pendingMove = GameInput.VirtualButton.Down;
        }
    }

    void ResetPendingMove()
    {
        pendingMove = GameInput.VirtualButton.None;
    }

    /// <summary>
    /// Ends a side step. With nothing buffered the player goes to Idle or Fall. Otherwise left and
    /// right are swapped when input is mirrored, and the buffered move is chained if possible. A
    /// move that cannot be chained, such as Left at the left edge, is dropped; the state stays, and
    /// on the next frame the empty buffer sends the player to Idle or Fall.
    /// </summary>
    void HandleStepEnd()
    {
        if (pendingMove == GameInput.VirtualButton.None)
        {
            if (characterController.isGrounded)
            {
                hsm.ChangeState("IdleState", true);
            }
            else
            {
                hsm.ChangeState("FallState", true);
            }
            return;
        }

        if (revertInput)
        {
            if (pendingMove == GameInput.VirtualButton.Left)
            {
                pendingMove = GameInput.VirtualButton.Right;
            }
            else if (pendingMove == GameInput.VirtualButton.Right)
            {
                pendingMove = GameInput.VirtualButton.Left;
            }
        }

        if (pendingMove == GameInput.VirtualButton.Left && locomotion.LeftLaneSwitchable)
        {
            AcceptInput();
            hsm.ChangeState("StepLeftState", true);
        }
        else if (pendingMove == GameInput.VirtualButton.Right && locomotion.RightLaneSwitchable)
        {
            AcceptInput();
            hsm.ChangeState("StepRightState", true);
        }
        else if (pendingMove == GameInput.VirtualButton.Down && !inGaint)
        {
            AcceptInput();
            hsm.ChangeState("SlideState", true);
        }
        else if (pendingMove == GameInput.VirtualButton.Up && IsGrounded && !inGaint)
        {
            AcceptInput();
            hsm.ChangeState("JumpState", true);
        }
        pendingMove = GameInput.VirtualButton.None;
    }

    /// <summary>
    /// Shared end for jumps, air attacks, spline moves and skills. A buffered Up jumps again if
    /// grounded; an empty buffer goes to Idle or Fall. Any other buffered direction only clears the
    /// buffer, so the state change happens on the next call.
    /// </summary>
    void HandleJumpEnd()
    {
        if (pendingMove == GameInput.VirtualButton.Up)
        {
            if (characterController.isGrounded)
            {
                AcceptInput();
                hsm.ChangeState("JumpState", true);
            }
        }
        else if (pendingMove == GameInput.VirtualButton.None)
        {
            if (characterController.isGrounded)
            {
                hsm.ChangeState("IdleState", true);
            }
            else
            {
                hsm.ChangeState("FallState", true);
            }
        }

        pendingMove = GameInput.VirtualButton.None;
    }

    /// <summary>
    /// Ends a slide. A buffered Down chains another slide, an empty buffer returns to Idle, and
    /// other directions are cleared without changing state.
    /// </summary>
    void HandleSlideEnd()
    {
        if (pendingMove == GameInput.VirtualButton.Down)
        {
            AcceptInput();
            hsm.ChangeState("SlideState", true);
        }
        else if (pendingMove == GameInput.VirtualButton.None)
        {
            hsm.ChangeState("IdleState", true);
        }

        pendingMove = GameInput.VirtualButton.None;
    }

    #region Invincible
    /// <summary>
    /// Protects invincibility that comes from an effect: unless isEffect is true, a request made
    /// while the type is Effect is ignored. This includes the change to None from
    /// UpdateInvincibleTimer, so effect invincibility lasts until EffectEndNotify ends it.
    /// </summary>
    void ChangeInvincibleType(InvincibleType type, bool isEffect = false)
    {
        if (!isEffect && invincibleType == InvincibleType.Effect)
        {
            return;
        }
        invincibleType = type;
    }

    /// <summary>
    /// Ends invincibility when its timer runs out. Revive and shield windows use their own timer
    /// length, so the timer is rebuilt with invincibleTime; with reviveInvincibleTime 2 and
    /// invincibleTime 0.5, the next ordinary hit gets 0.5 s instead of 2 s.
    /// </summary>
    void UpdateInvincibleTimer()
    {
        if (invincibleType == InvincibleType.None)
        {
            return;
        }
        invincibleTimer.Update();
        if (invincibleTimer.IsEnd)
        {
            if (invincibleType == InvincibleType.Revive || invincibleType == InvincibleType.ShieldEffect)
            {
                invincibleTimer = new Timer(invincibleTime, false);
            }
            ChangeInvincibleType(InvincibleType.None);
        }
    }
    #endregion

    /// <summary>
    /// Lane switch during a character skill; ignored while a switch is already running.
    /// </summary>
    void SkillSwitchLane(LaneLocomotion.SwitchDirection direction)
    {

        if (locomotion.IsSwitching)
        {
            return;
        }

        AcceptInput();
        locomotion.SwitchLane(direction);

    }

    /// <summary>
    /// Lane switch while flying. After the switch is requested, the turn animations play on both
    /// the character and the engine animator only if that side reports as switchable.
    /// </summary>
    void FlySwitchLane(LaneLocomotion.SwitchDirection direction)
    {
        if (locomotion.IsSwitching)
        {
            return;
        }

        AcceptInput();
        locomotion.SwitchLane(direction);
        if (direction == LaneLocomotion.SwitchDirection.Left && locomotion.LeftLaneSwitchable)
        {
            animator.SetTrigger("FlyLeft");
            currentEngineAnimator.Play("TurnLeft", 0);
        }
        else if (direction == LaneLocomotion.SwitchDirection.Right && locomotion.RightLaneSwitchable)
        {
            animator.SetTrigger("FlyRight");
            currentEngineAnimator.Play("TurnRight", 0);
        }
    }

    /// <summary>
    /// Casts from the collider centre up to 5 units along the given direction. When nothing is hit,
    /// the default RaycastHit gives a distance of 0.
    /// </summary>
    float CalculateWallOffset(Vector3 direction)
    {
        var ray = new Ray(transform.position + characterController.center, direction);
        RaycastHit hit;
        Physics.Raycast(ray, out hit, 5f, groundLayerMask);
        return hit.distance;
    }

    /// <summary>
    /// Forwards an animation event message to the mecha skill when that skill implements
    /// IAnimationEventReceiver.
    /// </summary>
    void NotifyAnimationEvent(string message)
    {
        if (skillManager.mechaSkill == null)
        {
            return;
        }

        if (skillManager.mechaSkill is IAnimationEventReceiver)
        {
            IAnimationEventReceiver target = skillManager.mechaSkill as IAnimationEventReceiver;
            target.OnNotifyAnimationEvent(message);
        }
    }

    /// <summary>
    /// Shakes the camera on giant footsteps only while the Gaint effect is in its Hold phase.
    /// </summary>
    void FootTrample()
    {
        if (!gaintStateEffect || gaintStateEffect.FadeStateProperty != PlayerStateEffect.FadeState.Hold)
        {
            return;
        }

        if (CameraEffectManager.GetInstance())
        {
            CameraEffectManager.GetInstance().StartEffect("GaintShake", null);
        }
    }

    /// <summary>
    /// Shows the engine object when a spring run starts, and on stop hides it and drops the
    /// reference, so any later use needs a fresh engine animator.
    /// </summary>
    void StartSpringRun(bool flag)
    {
        Transform characterTransform = customization.currentCharacter.transform;
        if (flag)
        {
            currentEngineAnimator.gameObject.SetActive(true);
        }
        else
        {
            currentEngineAnimator.gameObject.SetActive(false);
            currentEngineAnimator = null;
        }
    }

    /// <summary>
    /// Foot dust effects play only during the Gaint effect, for the LeftFoot and RightFoot
    /// messages.
    /// </summary>
    void PlayFx(string message)
    {
        if (inGaint && message == "LeftFoot")
        {
            leftFootFx.gameObject.SetActive(true);
            leftFootFx.Play();
        }
        else if (inGaint && message == "RightFoot")
        {
            rightFootFx.gameObject.SetActive(true);
            rightFootFx.Play();
        }
    }

    /// <summary>
    /// Starts or ends hunting presentation: camera effects unless told to skip them, mirrored
    /// controls, and the hunt hint. On exit the rotate-around effect runs again with revert set,
    /// and double taps are blocked for a short time.
    /// </summary>
    void EnableHuntingState(bool flag, bool ignoreCameraEffect = false)
    {
        if (flag)
        {
            CameraEffectManager cameraManager = CameraEffectManager.GetInstance();
            if (cameraManager && !ignoreCameraEffect)
            {
                cameraManager.StartEffect("RotateCameraEffect", huntingCameraArgs);
                cameraManager.StartEffect("RotateAround", rotateAroundArgs);
            }
            revertInput = true;

            hintViewModel.AnimationEvent.Invoke(true);
            hintViewModel.EnableHuntHint = true;
        }
        else
        {
            CameraEffectManager cameraManager = CameraEffectManager.GetInstance();
            if (cameraManager && !ignoreCameraEffect)
            {
                rotateAroundArgs.revert = true;
                cameraManager.StartResumeCamera();
                cameraManager.StartEffect("RotateAround", rotateAroundArgs);
            }
            revertInput = false;
            hintViewModel.EnableHuntHint = false;
            PlayerInputExtention inputExtention = Instance.InputExtention;
            inputExtention.DisableDoubleTap(DisableDoubleTapDuration);
        }

        if (GameGUIInstance.Instance)
        {
            // Enemy counter targets are hidden while hunting and shown again afterwards.
            GameGUIInstance.Instance.SetEnableEnemyCounterTargets(!flag);
        }
    }

    /// <summary>
    /// Gives a short boost while driving if the boost controller allows one. Boost move type stops
    /// UpdateMoveSpeed from easing the speed back.
    /// </summary>
    void OnDrivingDoubleTap()
    {
        if (!boostController.CanSmallBoost())
        {
            return;
        }

        MoveSpeed = moveConfig.boostMoveSpeed;
        MoveType = PlayerMoveType.Boost;
        boostController.StartSmallBoost(BoostController.AttackType.None);
        InputGuiderHint.Instance.EnableDoubleTapHint = false;
    }

    /// <summary>
    /// Same short boost while hunting, at the hunting boost speed.
    /// </summary>
    void OnHuntingDoubleTap()
    {
        if (!boostController.CanSmallBoost())
        {
            return;
        }

        MoveSpeed = moveConfig.huntingBoostSpeed;
        MoveType = PlayerMoveType.Boost;
        boostController.StartSmallBoost(BoostController.AttackType.None);
    }

    //-------------------------
    void DoAutoRevive()
    {
        deadType = DeadType.None;
        reviveWithSafePoint = false;

        disableLocomotion = false;

        float duration = 0f;
        var dataSource = GameData.Instance.dataSource;
        var supportAutoShield = dataSource.CheckHasAbility(Gravity.IxvoVia.ModifyDataType.DeadBoostTime, ref duration);

        var effect = ItemEffectManager.Instance.AddEffect(EffectType.FuryAttackEffect.ToString(), EffectDisplayType.None, false);
        if (GameAudioManager.GetInstance())
        {
        }

        hsm.ChangeState("RevivingShowState", true);
    }

    /// <summary>
    /// Switches the character in or out of mecha form. The normalized time of layer 5 is read
    /// before the animators are swapped so that the transformer animation continues on the new
    /// animator from the same point.
    /// </summary>
    public void Transform2Mecha(bool flag)
    {
        //防止在变身的时候被击中死亡导致动画中断。
        var animationInfo = animator.GetCurrentAnimatorStateInfo(5);
        float currentTime = animationInfo.normalizedTime;

        customization.ChangeToMechaState(flag, ref animator, ref animatorStateController);
        if (flag)
        {
            attackController.bulletPrefab = customization.customer.mechaBullet;
            animator.Play("TransformerState", 5, currentTime);
        }
        else
        {
            attackController.bulletPrefab = customization.customer.normalBullet;
        }
        attackController.isMechaState = flag;
        // Any attack in progress is invalidated, since the bullet type has just changed.
        attackController.IsAttackValid = false;
    }

    /// <summary>
    /// Steps the animator by hand, for callers that advance it outside the normal update.
    /// </summary>
    public void UpdateAnimator(float deltaTime)
    {
        animator.Update(deltaTime);
    }

    public void PrepareTransform()
    {
        animator.Play("TransformerState", 5);
    }

    /// <summary>
    /// A continuous mecha skill starts with its start clip; any other plays the one-shot skill
    /// clip. Both run on layer 5, the attack layer.
    /// </summary>
    public void PrepareMechaSkill()
    {
        if (customization.customer.mechaSkillContinous)
        {
            animator.Play("SkillStart", 5);
        }
        else
        {
            animator.Play("NormalSkill", 5);
        }
    }

    /// <summary>
    /// Skipped when the mecha body is already active, since the mecha path plays its own skill
    /// animation.
    /// </summary>
    public void PrepareSkill()
    {
        if (customization.currentMecha.activeInHierarchy)
        {
            return;
        }
        animator.Play("NormalSkill", 5);
        skillChargeFx.PlayFx(true);
    }

    /// <summary>
    /// Clears every layer from 1 up to the second-to-last by playing "Null". The base layer and the
    /// last layer are left alone; with 7 layers, layers 1 to 5 are cleared and layer 6 keeps
    /// playing.
    /// </summary>
    public void ResetAnimator(bool resetAttack = false)
    {
        var layerCount = animator.layerCount;
        for (var i = 1; i < layerCount - 1; i++)
        {
            animator.Play("Null", i);
        }
        if (resetAttack)
        {
            attackController.IsAttackValid = false;
        }
    }

    /// <summary>
    /// Hunting messages from other objects. Entering stores the sender's hunting car; exiting
    /// undoes the presentation only if hunting was actually active.
    /// </summary>
    public void HandleMessage(Message message, GameObject sender)
    {
        switch (message)
        {
            case Message.None:
                break;
            case Message.Hunting:
                isHuntingState = true;
                huntingCar = sender.GetComponent<HuntingCar>();
                EnableHuntingState(true);
                break;
            case Message.ExitHunting:
                if (isHuntingState)
                {
                    EnableHuntingState(false);
                }
                isHuntingState = false;

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Raised once per Update after the player has moved.
    /// </summary>
    public System.Action OnPositionUpdate;

    /// <summary>
    /// Applies an attack to the player and returns whether it counted. The checks run in order:
    /// states and conditions that ignore damage, a random miss from game data, then a shield or
    /// transform skill that absorbs the hit while still returning true. Only after that is HP lost
    /// (or the hunting car sped up). A fatal hit picks a death animation by attack type; a
    /// non-fatal one plays hit feedback.
    /// </summary>
    public bool Damage(DamageArgs args)
    {
        if (hsm.In("VictoryState", "TutorialSlideAttackState"))
        {
            return false;
        }

        if (BossBattleController.Instance && BossBattleController.Instance.InVictoryWaitState())
        {
            return false;
        }

        if (IsSliceAttacking || inGaint || hsm.In("DrivingCarState", "PrepareDriveState", "SkillState", "PrepareDizzyBattleState"))
        {
            return false;
        }

        if (IsDead)
        {
            return false;
        }

        if (IsDeadState)
        {
            return false;
        }

        if (InBossBattleAcceleration)
        {
            return false;
        }

        // Enemy jump attacks miss while the player is jumping or winding up an air attack.
        if (args.attackType == GenericAttackType.EnemyJumpAttack && hsm.In("JumpState", "PreAirAttackState", "PreAirComboState"))
        {
            return false;
        }

        // Invincibility does not protect while hunting, and hunting car attacks ignore it.
        if (invincibleType != InvincibleType.None && !isHuntingState && args.attackType != GenericAttackType.HuntingCar)
        {
            return false;
        }

        if (MoveType == PlayerMoveType.Boost || MoveType == PlayerMoveType.RideRocket)
        {
            return false;
        }

        if (IsBoostMoving)
        {
            return false;
        }

        if (GameData.Instance)
        {
            var dataSource = GameData.Instance.dataSource;

            // Rolls the ignore-damage chance from game data; on success a miss marker appears and
            // the hit does nothing.
            var p = dataSource.GetFloatParameter(ModifyDataType.IgnoreEnemyDamagePropobility);
            var shouldTest = GameDataSourceModel.TestPropbilty(p);

            if (shouldTest)
            {
                ScoreAddController.Instance.EnableMissItem();
                return false;
            }
        }

        if (shieldEffect != null)
        {
            shieldEffect.HandleDamage();
            invincibleTimer = new Timer(shieldEffect.invicinbleTime, false);
            ChangeInvincibleType(InvincibleType.ShieldEffect, false);
            shieldEffect = null;
            return true;
        }

        var transformSkill = skillManager.transformSkill;
        if (transformSkill.IsSkillTaking())
        {
            invincibleTimer.Reset();
            invincibleType = InvincibleType.Normal;
            transformSkill.CancelSkill();
            return true;
        }

        invincibleTimer.Reset();
        invincibleType = InvincibleType.Normal;
        // While hunting, hits from anything except the hunting car speed the car up instead of
        // costing HP.
        if (isHuntingState && huntingCar && args.attackType != GenericAttackType.HuntingCar)
        {
            huntingCar.EnableFastMove();
        }
        else
        {
            attributeConfig.HP -= args.damagePoint;
            if (GameAudioManager.GetInstance())
            {
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Injured);
            }
        }
        attributeConfig.HurtAnimationEvent.Invoke(true);
        attributeConfig.ApplyHurtResumeHpAbility();
        animator.SetTrigger("StartColor");
        // The death flag is checked after HP has been reduced; being already in a death state
        // prevents starting the death chain twice.
        if (attributeConfig.IsDead && !hsm.In("DeadState", "CounterDeadState"))
        {

            isDead = true;
            // Bombs, the hunting car and back-crash hits send the player into the knock-back
            // chain; a back crash also clears boss bullets.
            if (args.attackType == GenericAttackType.GPEBombAttack
            || args.attackType == GenericAttackType.HuntingCar
            || args.additionalEffect == AdditionalEffect.BackCrash)
            {
                deadType = DeadType.KnockMoveCar;
                hsm.ChangeState("KnockBackState", true);
                if (args.additionalEffect == AdditionalEffect.BackCrash)
                {
                    willBackCrash = true;
                    if (BossBattleController.Instance)
                    {
                        BossBattleController.Instance.ClearBullet();
                    }
                }
                if (isHuntingState)
                {
                    EnableHuntingState(false, true);
                }
            }
            else if (args.attackType == GenericAttackType.EnemyCounter)
            {
                // Passes false to ChangeState, unlike most transitions in this class.
                hsm.ChangeState("CounterDeadState", false);
            }
            else
            {
                deadType = DeadType.TakeDamage;
                // Forced so that the death happens whatever state is current.
                hsm.ForceChangeState("DeadState");
            }
        }
        else if (!hsm.In("DeadState", "RevivingState", "WaittingReviveState", "CrashState", "CounterDeadState"))
        {
            if (hitFx)
            {
                hitFx.gameObject.SetActive(true);
                hitFx.Play();
            }

            animator.SetTrigger("Hit");


            if (hurtTimeScaleController)
            {
                hurtTimeScaleController.EnableTimeScale(true);
            }

            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().StartEffect("ShakeCameraEffect", null);
            }

            // A non-fatal hit during a counter ends the counter, returning to the spline move if
            // the counter started from one.
            if (hsm.In("CounterState"))
            {
                if (hsm.PreviousStateName == "SplineMoveState")
                {
                    hsm.ChangeState("SplineMoveState", true);
                }
                else
                {
                    hsm.ChangeState("IdleState", true);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Called at the end of each death animation to choose what happens next. Having the
    /// auto-shield ability and an unused automatic revive marks the revive ability. A death inside
    /// the quick-revive window (see CheckCanRevive) revives at once. Without an automatic revive
    /// left, the player waits, the prop panel opens and the level pauses. Otherwise AutoRevive
    /// runs.
    /// </summary>
    public void Dead()
    {
        attributeConfig.HP = 0f;
        isDead = true;
        comboController.InterrupteCombo();
        perfectAttackController.InterruptePerfectCombo();

        // Speed lines are turned off before the GameData check, so they stop even when the method
        // returns early.
        CameraEffectManager.GetInstance().StartScreenEffect("Speedline", false);
        if (GameData.Instance == null)
        {
            return;
        }

        var dataSource = GameData.Instance.dataSource;
        var itemManager = GamePropManager.Instance;

        float x = 0f;
        var supportAutoShield = dataSource.CheckHasAbility(Gravity.IxvoVia.ModifyDataType.DeadBoostTime, ref x);

        // Once the automatic revive is used, canAutoRevive stays false until a normal Revive.
        if (supportAutoShield && canAutoRevive)
        {
            hasReviveAbility = true;
        }
        else if (itemManager != null && !reviveController.CheckCanRevive())
        {
            itemManager.OverPropPanelEnable = true;
            hasReviveAbility = false;
        }

        if (reviveController.CheckCanRevive() && !autoRevive)
        {
            Revive();
        }
        else if (!supportAutoShield || !canAutoRevive)
        {
            autoRevive = false;
            MoveType = PlayerMoveType.Normal;
            hsm.ChangeState("WaittingReviveState", true);
            itemManager.OverPropPanelEnable = true;
            LevelStateMachine.GetInstance().ChangeState("PauseState");
        }
        else
        {
            AutoRevive();
        }
    }

    /// <summary>
    /// Automatic revive. It uses up the automatic revive, resets HP from the current pet's
    /// CoolDownTime (or 1 with no pet), resets the camera and level state, and gives revive
    /// invincibility. A cliff fall or a safe-point death goes through RevivingState; any other
    /// death revives in place by rebuilding locomotion at the current position and then calling
    /// DoAutoRevive.
    /// </summary>
    public void AutoRevive()
    {
        ClearInput();
        if (reviveController.CheckReviveCountValid())
        {
            flickerController.StartFlicker(autoReviveSpan);
        }

        canAutoRevive = false;
        autoRevive = true;

        reviveController.ResetTimer();
        skillLocked = false;
        Animator cage = customization.CageAnimator;
        if (cage)
        {
            cage.Play("Null", 0);
            cage.gameObject.SetActive(false);
        }
        revertInput = false;
        var fullOfPetHp = BagManager.Instance.CurrentPetItem != null ? BagManager.Instance.CurrentPetItem.PetSkillModel.CoolDownTime : 1f;
        attributeConfig.ResetWithHP(fullOfPetHp);
        petSkillFx.PlayFx(true);
        LevelStateMachine.GetInstance().ChangeState("NormalState");
        CameraEffectManager.GetInstance().ResumeCameraImmediately();
        CameraEffectManager.GetInstance().StopAllEffect();
        invincibleTimer = new Timer(reviveInvincibleTime, false);
        ChangeInvincibleType(InvincibleType.Revive, true);
        flickerController.StartFlicker(reviveInvincibleTime);
        isDead = false;
        previousIsCounter = false;
        ResetAnimator(true);
        UpdateRunAnimationSpeed(true);


        if (deadType != DeadType.FallDownCliff && !reviveWithSafePoint)
        {
            locomotion.gameObject.SetActive(true);
            MoveSpeed = moveSpeedBackup;

            hsm.ChangeState("IdleState", true);
            // Locomotion is rebuilt on the current spline at the body's position, keeping its
            // rotation, and updated twice as in the other in-place revive paths.
            locomotion.InitWithoutRotationReset(locomotion.CurrentSpline, transform.position);
            locomotion.UpdateLocomotion();
            locomotion.UpdateLocomotion();
            if (ChunkManager.Instance)
            {
                ChunkManager.Instance.ResetPlayerDistance();
            }
            DoAutoRevive();
        }
        else
        {
            hsm.ChangeState("RevivingState", true);
        }
        if (BossBattleController.Instance)
        {
            BossBattleController.Instance.ResetBossAI();
        }

    }

    /// <summary>
    /// Normal revive. It restores full HP, re-enables automatic revive, resets the camera, and
    /// either revives in place (applying the pending prop effect and a 5 second magnet) or, for
    /// cliff falls and safe-point deaths, moves the player through RevivingState. Afterwards the
    /// revive count goes up and the quick-revive window restarts.
    /// </summary>
    public void Revive()
    {
        ClearInput();
        if (reviveController.CheckReviveCountValid())
        {
            flickerController.StartFlicker(autoReviveSpan);
        }
        autoRevive = false;

        canAutoRevive = true;
        skillLocked = false;
        Animator cage = customization.CageAnimator;
        if (cage)
        {
            cage.Play("Null", 0);
            cage.gameObject.SetActive(false);
        }
        revertInput = false;
        attributeConfig.Reset();

        LevelStateMachine.GetInstance().ChangeState("NormalState");
        CameraEffectManager.GetInstance().ResumeCameraImmediately();
        CameraEffectManager.GetInstance().StopAllEffect();

        if (deadType != DeadType.FallDownCliff && !reviveWithSafePoint)
        {
            ItemEffectManager itemEffectManager = ItemEffectManager.Instance;

            if (itemEffectManager != null && pendingProp != null)
            {
                var baseEffect = ItemEffectManager.Instance.AddEffect(pendingProp.effectName, EffectDisplayType.None, false);
            }

            var effect = ItemEffectManager.Instance.AddEffect(EffectType.MagnetEffect.ToString(), EffectDisplayType.Collected, true);
            IParaModifiable iParaModifiable = effect as IParaModifiable;
            if (iParaModifiable != null)
            {
                iParaModifiable.ModifyDuration(5f);
            }
            disableLocomotion = false;
            locomotion.gameObject.SetActive(true);
            MoveSpeed = moveSpeedBackup;
            deadType = DeadType.None;
            reviveWithSafePoint = false;
            isDead = false;
            previousIsCounter = false;
            locomotion.InitWithoutRotationReset(locomotion.CurrentSpline, transform.position);
            locomotion.UpdateLocomotion();
            locomotion.UpdateLocomotion();
            if (ChunkManager.Instance)
            {
                ChunkManager.Instance.ResetPlayerDistance();
            }
            hsm.ChangeState("RevivingShowState", true);
        }
        else
        {
            hsm.ChangeState("RevivingState", true);
        }
        invincibleTimer = new Timer(reviveInvincibleTime, false);
        ChangeInvincibleType(InvincibleType.Revive, true);

        if (GamePropManager.Instance)
        {
            GamePropManager.Instance.AddAutoPropEffect(Gravity.IxvoVia.EffectOpportunity.GameOver);
        }
        flickerController.StartFlicker(reviveInvincibleTime);
        UpdateRunAnimationSpeed(true);
        skillManager.RefreshSkill();

        autoRevive = false;
        reviveController.AddReiveCount();
        ResetAnimator(true);
        if (GameAudioManager.GetInstance())
        {
        }
        if (BossBattleController.Instance)
        {
            BossBattleController.Instance.ResetBossAI();
        }
    }

    /// <summary>
    /// Reviving with a prop resets the revive count first, so Revive then brings it back to 1.
    /// </summary>
    public void ReviveWithProp(GamePropManager.ReviveItem prop)
    {
        pendingProp = prop;
        reviveController.Reset();
        Revive();
    }

    /// <summary>
    /// Height above the ground straight below. Returns float.MinValue when there is no ground on
    /// the ground layers below, so callers must treat that value as "no ground".
    /// </summary>
    public float GetProjectedHeight()
    {
        RaycastHit hitInfo;
        var flag = Physics.Raycast(transform.position, -Vector3.up, out hitInfo, Mathf.Infinity, groundLayerMask);
        if (flag)
        {
            return transform.position.y - hitInfo.point.y;
        }
        else
        {
            return float.MinValue;
        }
    }

    /// <summary>
    /// Called when an item effect starts. Skills are locked for every effect except Perfect and
    /// DeadBoost, and the weapon view is hidden. Each effect type then starts its own mode; the
    /// Driving, Flying and Spring modes are not entered if the player is dead.
    /// </summary>
    public void EffectStartNotify(BaseEffect effect, StateEffectType effectType)
    {

        if (IsDead)
        {
            return;
        }

        skillLocked = effectType != StateEffectType.Perfect && effectType != StateEffectType.DeadBoost;

        var characterSkill = skillManager.mechaSkill;
        if (characterSkill && skillLocked)
        {
            characterSkill.DisableSkill = true;
            characterSkill.CancelSkill();
        }

        if (skillManager.transformSkill && skillLocked)
        {
            skillManager.transformSkill.DisableSkill = true;
        }


        if (PowerUpItemCreator.Instance)
        {
            PowerUpItemCreator.Instance.SetEnableWeaponView(false);
        }
        switch (effectType)
        {
            case StateEffectType.None:
                break;
            case StateEffectType.Invincible:
                ChangeInvincibleType(InvincibleType.Effect, true);
                break;
            case StateEffectType.Boost:
                MoveType = PlayerMoveType.SpeedUp;
                boostController.StartBoost(BoostController.AttackType.Boost);
                boostController.attackBox.damage.attackType = GenericAttackType.PlayerBoost;
                break;
            case StateEffectType.DeadBoost:
                break;
            case StateEffectType.Perfect:
                perfectAttackController.mustPerfect = true;
                break;
            // The Gaint effect disables the front sensor so obstacles stop blocking, runs at the
            // base speed with a special-skill boost attack, mirrors input, raises the collider
            // centre, and hides the pet and weapon effects.
            case StateEffectType.Gaint:
                inGaint = true;
                gaintStateEffect = effect as PlayerStateEffect;
                blockSensor.SetEnable(false);
                MoveType = PlayerMoveType.Boost;
                MoveSpeed = baseMoveSpeed;
                boostController.attackBox.damage.attackType = GenericAttackType.PlayerSpecialSkill;
                boostController.StartBoost(BoostController.AttackType.Gaint);
                characterController.center = gaintCenter;
                hintViewModel.AnimationEvent.Invoke(true);
                hintViewModel.EnableGaintHint = true;
                revertInput = true;
                if (customization.currentPet)
                {
                    customization.currentPet.SetActive(false);
                }
                customization.SetEnableWeaponFx(false);
                if (ItemEffectManager.Instance)
                {
                    ItemEffectManager.Instance.SetEffectFxEnable(false);
                }
                break;

            case StateEffectType.Driving:
                if (IsDead)
                {
                    return;
                }
                // Driving and flying force their prepare states so they start whatever state is
                // current.
                hsm.ForceChangeState("PrepareDriveState");
                hintViewModel.AnimationEvent.Invoke(true);
                hintViewModel.EnableCarHint = true;
                break;
            case StateEffectType.Flying:
                if (IsDead)
                {
                    return;
                }
                hsm.ForceChangeState("PrepareFlyState");
                hintViewModel.AnimationEvent.Invoke(true);
                hintViewModel.EnableFlyHint = true;
                break;
            case StateEffectType.Spring:
                if (IsDead)
                {
                    return;
                }
                hsm.ChangeState("SpringRunState", true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reverses whatever EffectStartNotify did for the ending effect type, and always unlocks
    /// skills and shows the weapon view again.
    /// </summary>
    public void EffectEndNotify(BaseEffect effect, StateEffectType effectType)
    {

        skillLocked = false;
        var characterSkill = skillManager.mechaSkill;
        if (characterSkill)
        {
            characterSkill.DisableSkill = false;
        }

        if (skillManager.transformSkill)
        {
            skillManager.transformSkill.DisableSkill = false;
        }

        if (PowerUpItemCreator.Instance)
        {
            PowerUpItemCreator.Instance.SetEnableWeaponView(true);
        }

        switch (effectType)
        {
            case StateEffectType.None:
                break;
            case StateEffectType.Invincible:
                ChangeInvincibleType(InvincibleType.None, true);
                break;
            case StateEffectType.Boost:
                MoveType = PlayerMoveType.Normal;
                boostController.EndBoost(BoostController.AttackType.Boost);
                break;
            // When the dead-boost effect ends, the player actually dies.
            case StateEffectType.DeadBoost:
                isDead = true;
                hsm.ChangeState("DeadState", false);
                break;
            case StateEffectType.Perfect:
                perfectAttackController.mustPerfect = false;
                break;
            case StateEffectType.Gaint:
                characterController.center = rollingConfig.srcCenter;
                inGaint = false;
                blockSensor.SetEnable(true);
                MoveType = PlayerMoveType.Normal;
                boostController.EndBoost(BoostController.AttackType.Gaint);
                revertInput = false;
                MoveSpeed = moveSpeedBackup;
                if (customization.currentPet)
                {
                    customization.currentPet.SetActive(true);
                }
                // The camera edge offset is recomputed now unless a lane switch is running, in
                // which case its own switch-end callback will do it.
                if (!locomotion.IsSwitching)
                {
                    OnSwitchEnd();
                }

                customization.SetEnableWeaponFx(true);
                if (ItemEffectManager.Instance)
                {
                    ItemEffectManager.Instance.SetEffectFxEnable(true);
                }
                break;
            case StateEffectType.Driving:
                if (!IsDead && !IsVictory)
                {
                    hsm.ChangeState("IdleState", true);
                }
                break;
            case StateEffectType.Flying:
                if (!IsDead && !IsVictory)
                {
                    hsm.ChangeState("FallState", true);
                }
                // Landing after the rocket gives a short invincibility, reusing the current
                // timer's length. It is requested without isEffect, so an active effect
                // invincibility stays as it is.
                invincibleTimer.Reset();
                ChangeInvincibleType(InvincibleType.Revive, false);
                break;
            case StateEffectType.Spring:
                if (IsDead || IsVictory)
                {
                    break;
                }
                if (IsGrounded)
                {
                    hsm.ChangeState("IdleState", true);
                }
                else
                {
                    hsm.ChangeState("FallState", true);
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starts a spline slide. It is refused while dead or switching lanes. When a slide is already
    /// running and force is false, the data is queued in pendingSplineMove and true is returned.
    /// Otherwise item effects are cancelled, layer 3 is cleared, and SplineMoveState is forced.
    /// </summary>
    public bool DoSplineMoveDisableSwitchLane(SplineBumper.SplineMoveData moveData, bool force = false)
    {
        if (IsDead || attributeConfig.IsDead || locomotion.IsSwitching)
        {
            return false;
        }


        if (!force && hsm.In("SplineMoveState"))
        {
            pendingSplineMove = moveData;
            return true;
        }

        animator.Play("Null", 3, 0f);
        if (ItemEffectManager.Instance)
        {
            ItemEffectManager.Instance.CancelEffect();
        }
        pendingSplineMove = null;
        splineMovedata = moveData;
        hsm.ForceChangeState("SplineMoveState");
        return true;
    }

    public void PlayBumperAnimation()
    {
        animator.SetTrigger("BumperJump");
    }

    /// <summary>
    /// Starts a spline jump, such as off a bumper. During an existing spline jump the new data is
    /// queued, and SplineJumpState starts it with force when its spline ends. A forced or fresh
    /// start cancels the mecha skill and item effects.
    /// </summary>
    public bool DoSplineMove(SplineBumper.SplineMoveData moveData, bool force = false)
    {
        if (IsDead || attributeConfig.IsDead)
        {
            return false;
        }

        if (!force && hsm.In("SplineJumpState"))
        {
            pendingSplineMove = moveData;
            return true;
        }

        skillManager.mechaSkill.CancelSkill();
        animator.Play("Null", 3, 0f);
        if (ItemEffectManager.Instance)
        {
            ItemEffectManager.Instance.CancelEffect();
        }
        pendingSplineMove = null;
        splineMovedata = moveData;
        hsm.ForceChangeState("SplineJumpState");
        return true;
    }

    /// <summary>
    /// Enters a speed zone. It is ignored while already boosting or speeding up, while dead, or
    /// when already in SpecialMoveState. The zone's speed is stored for SpecialMoveState to apply
    /// each frame. With acceleration on, the boost effect, speed lines and zone attack start, and
    /// edge bump animations are suppressed.
    /// </summary>
    public void StartSpeedUp(float maxSpeed, bool bossBattleAcceleration, bool acceleration = true, GenericAttackType attackType = GenericAttackType.AccelerationAttack)
    {
        if (moveType == PlayerMoveType.Boost || moveType == PlayerMoveType.SpeedUp)
        {
            return;
        }

        if (IsDead || hsm.In("SpecialMoveState"))
        {
            return;
        }
        hsm.ChangeState("SpecialMoveState", true);
        isBossBattleAcceleration = bossBattleAcceleration;
        moveConfig.accelerationZoneSpeed = maxSpeed;
        if (boostFx && acceleration)
        {
            boostFx.gameObject.SetActive(true);
            boostFx.Play();
        }

        if (acceleration)
        {
            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().StartScreenEffect("Speedline", true);
            }
            boostController.EnableAccelerationZoneAttack(true, attackType);
            var audioManager = GameAudioManager.GetInstance();
            if (audioManager)
            {
            }
            disableEdgeAnimation = true;
        }
    }

    /// <summary>
    /// Leaves a speed zone. A boss acceleration ends on its own timer instead. Steps and spline
    /// states are left to finish and pick their own next state; otherwise the player goes to Idle
    /// or Fall.
    /// </summary>
    public void EndSpeedUp()
    {
        if (InBossBattleAcceleration || IsDead)
        {
            return;
        }
        disableEdgeAnimation = false;
        if (hsm.In("StepLeftState", "StepRightState", "SplineJumpState", "SplineMoveState"))
        {
            return;
        }
        else if (characterController.isGrounded)
        {
            hsm.ChangeState("IdleState", true);
        }
        else
        {
            hsm.ChangeState("FallState", true);
        }
    }

    /// <summary>
    /// Eases speed back toward moveSpeedBackup at forwardAcceleration per second. In SpeedUp mode
    /// it climbs instead, up to boostMoveSpeed, and then switches to Boost. From 10 with base 8,
    /// acceleration 4 and a 0.1 s frame it goes to 9.6, then 9.2, and so on until it is clamped at
    /// 8.
    /// </summary>
    public void UpdateMoveSpeed()
    {
        if (ignoreUpdateMoveSpeed || inGaint)
        {
            return;
        }
        // Boost, rocket and stop modes keep whatever speed was set explicitly.
        if (MoveType == PlayerMoveType.Boost || MoveType == PlayerMoveType.RideRocket || MoveType == PlayerMoveType.Stop)
        {
            return;
        }
        if (MoveType == PlayerMoveType.SpeedUp)
        {
            var lastSpeed = MoveSpeed + moveConfig.forwardAcceleration * Time.deltaTime;
            if (lastSpeed > moveConfig.boostMoveSpeed)
            {
                MoveSpeed = moveConfig.boostMoveSpeed;
                MoveType = PlayerMoveType.Boost;
            }
            else
            {
                MoveSpeed = lastSpeed;
            }
            return;
        }

        if (MoveSpeed > moveSpeedBackup)
        {
            var lastSpeed = MoveSpeed - moveConfig.forwardAcceleration * Time.deltaTime;
            if (lastSpeed < moveSpeedBackup)
            {
                MoveSpeed = moveSpeedBackup;
            }
            else
            {
                MoveSpeed = lastSpeed;
            }
        }
        else if (MoveSpeed < moveSpeedBackup)
        {
            var lastSpeed = MoveSpeed + moveConfig.forwardAcceleration * Time.deltaTime;
            if (lastSpeed > moveSpeedBackup)
            {
                MoveSpeed = moveSpeedBackup;
            }
            else
            {
                MoveSpeed = lastSpeed;
            }
        }
    }

    public void PlayerHappy()
    {
        animator.SetTrigger("Happy");
    }

    /// <summary>
    /// Restarts the run loop from its first frame and clears side-step layer 3, so running lines up
    /// again after a step.
    /// </summary>
    void SyncMoveAnimation()
    {
        animator.Play("Run", 0, 0f);
        animator.Play("Null", 3, 0f);
    }

    /// <summary>
    /// Rebinds animator tags after the animator object changes; only the roll, hurt and jump tags
    /// are bound here.
    /// </summary>
    public void UpdatePlayerAnimator(GameObject animatorRoot)
    {
        animator = animatorRoot.GetComponent<Animator>();
        animatorStateController = animatorRoot.GetComponent<AnimatorStateController>();

        animatorStateController.BindTagLayer(RollTagHash, 1);
        animatorStateController.BindTagLayer(HurtTagHash, 6);
        animatorStateController.BindTagLayer(JumpTagHash, 1);
    }
    static readonly int RollTagHash = Animator.StringToHash("Roll");
    static readonly int HurtTagHash = Animator.StringToHash("Hit");
    static readonly int JumpTagHash = Animator.StringToHash("Jump");
    static readonly int AttackTagHash = Animator.StringToHash("Attack");
    static readonly int ThrowTaghash = Animator.StringToHash("Throw");
    static readonly int AirAttackTagHash = Animator.StringToHash("AirAttack");
    static readonly int BossCounterAttackTagHash = Animator.StringToHash("BossCounterAttack");


    /// <summary>
    /// Maps speed to the run animation scale. With speedRange (5, 15): speed 10 gives 0.5, 20 gives
    /// 1, and 3 gives -(5 - 3)/5 = -0.4. Unless forced, nothing is written while the speed equals
    /// the base speed, so callers pass force after a revive or resume to refresh the value.
    /// </summary>
    public void UpdateRunAnimationSpeed(bool force = false)
    {
        if (!animator.isInitialized || inGaint || ignoreUpdateAnimationSpeed)
        {
            return;
        }

        if (MathUtility.Approximately(MoveSpeed, moveSpeedBackup, 0.001f) && !force)
        {
            return;
        }
        var currentAnimatorScale = 0f;

        if (MoveSpeed < speedRange.x)
        {
            currentAnimatorScale = -Mathf.Clamp01(((speedRange.x - MoveSpeed) / speedRange.x));
        }
        else
        {
            currentAnimatorScale = Mathf.Clamp01((MoveSpeed - speedRange.x) / (speedRange.y - speedRange.x));
        }

        animator.SetFloat(SpeedTimeScale, currentAnimatorScale);
    }





    /// <summary>
    /// Starts the win sequence unless dead: clears item effects, cancels and leaves mecha form, and
    /// keeps the goal effect whose position VictoryState uses as the finish line.
    /// </summary>
    public void DoVictory(ParticleSystem fx)
    {
        if (IsDead)
        {
            return;
        }

        ItemEffectManager.Instance.DeadRemove();
        if (skillManager.mechaSkill)
        {
            skillManager.mechaSkill.CancelSkill();
        }

        Transform2Mecha(false);
        victoryFx = fx;
        hsm.ForceChangeState("VictoryState");
    }

    public void DoFail()
    {
        hsm.ForceChangeState("FailState");
    }

    public void ForceChangeToIdle()
    {
        hsm.ForceChangeState("IdleState");
    }

    /// <summary>
    /// Stopping zeroes the speed, snaps toward the centre lane and disables input; resuming
    /// restores the base speed and input.
    /// </summary>
    public void StopMove(bool flag)
    {
        if (flag)
        {
            MoveSpeed = 0f;
            MoveType = PlayerMoveType.Stop;
            AutoSnapToCenter();
            animator.SetTrigger("StopMove");
            GameInput.Instance.EnableInput = false;
        }
        else
        {
            MoveSpeed = moveSpeedBackup;
            MoveType = PlayerMoveType.Normal;
            animator.SetTrigger("ResumeMove");
            UpdateRunAnimationSpeed(true);
            GameInput.Instance.EnableInput = true;
        }
    }

    /// <summary>
    /// Moves one lane away from an edge: with no lane on the left it switches right, with none on
    /// the right it switches left. A lane with neighbours on both sides stays. During a switch the
    /// request is deferred to Update.
    /// </summary>
    public void AutoSnapToCenter()
    {
        if (locomotion.IsSwitching)
        {
            pendingAutoSwitch = true;
            return;
        }

        if (locomotion.CurrentLane.leftSpline == null)
        {
            locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Right);
        }
        else if (locomotion.CurrentLane.rightSpline == null)
        {
            locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Left);
        }

    }

    /// <summary>
    /// From an edge lane this returns its only neighbour's spline; otherwise it returns the current
    /// spline.
    /// </summary>
    public CurvySpline GetCenterSpline()
    {
        if (locomotion.CurrentLane.leftSpline == null)
        {
            return locomotion.CurrentLane.rightSpline;
        }
        else if (locomotion.CurrentLane.rightSpline == null)
        {
            return locomotion.CurrentLane.leftSpline;
        }

        return locomotion.CurrentSpline;
    }

    /// <summary>
    /// Handles intro and boss intro signals. It returns early if Start has not yet built the state
    /// machine. At the end of the game intro, locomotion is enabled just long enough for one
    /// UpdateTransform to place the player on the lane, then disabled again.
    /// </summary>
    public void OnSignal(IntroMessage introMessage)
    {
        if (hsm == null)
        {
            return;
        }

        switch (introMessage)
        {
            case IntroMessage.GameStartIntroStart:
                shadow.SetActive(false);

                for (var i = 0; i < renders.Length; i++)
                {
                    renders[i].enabled = false;
                }
                if (customization.currentPet)
                {
                    customization.currentPet.SetActive(false);
                }
                hsm.ChangeState("IntroState", true);
                break;
            case IntroMessage.BossIntroStart:
                hsm.ChangeState("TauntState", true);
                ResetAnimator();
                break;
            case IntroMessage.GameStartIntroEnd:
                hsm.ChangeState("IdleState", true);
                ResetAnimator();
                disableLocomotion = false;
                UpdateTransform();
                disableLocomotion = true;
                break;
            case IntroMessage.PlayerFury:
                animator.SetTrigger("BossInSight");
                break;

            case IntroMessage.BossIntroEnd:
                hsm.ChangeState("IdleState", true);
                disableLocomotion = false;
                ResetAnimator();
                customization.SetEnableBossBattleItem(false);
                animator.Play("Run", 0);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shows the model, pet and shadow again, except while preparing to drive.
    /// </summary>
    public void EnableModel()
    {
        if (hsm.In("PrepareDriveState"))
        {
            return;
        }
        for (var i = 0; i < renders.Length; i++)
        {
            renders[i].enabled = true;
        }

        if (customization.currentPet)
        {
            customization.currentPet.SetActive(true);
        }
        shadow.SetActive(true);
    }

    /// <summary>
    /// A cancel request returns to Idle right away; otherwise the skill state is entered unless
    /// dead, in the Gaint effect, hunting or in victory.
    /// </summary>
    public void TakeCharacterSkill(bool isCancel = false)
    {
        if (isCancel)
        {
            hsm.ChangeState("IdleState", true);
            return;
        }

        if (IsDead || inGaint || isHuntingState)
        {
            return;
        }

        if (hsm.In("VictoryState"))
        {
            return;
        }

        hsm.ChangeState("SkillState", true);
    }

    /// <summary>
    /// Throwing is allowed only from Idle, outside the tutorial, Gaint effect and hunting, and only
    /// when the transform skill can be taken. It also grants a revive-length invincibility.
    /// </summary>
    public void TakeThrowSkill()
    {

        if (tutorialMode)
        {
            return;
        }

        if (!hsm.In("IdleState") || inGaint || isHuntingState)
        {
            return;
        }

        if (!skillManager.transformSkill.SkillCanTake())
        {
            return;
        }

        invincibleTimer = new Timer(reviveInvincibleTime, false);
        ChangeInvincibleType(InvincibleType.Revive, true);
        flickerController.StartFlicker(reviveInvincibleTime);
        hsm.ChangeState("ThrowState", true);
    }

    public void ForceChangeState(string stateName)
    {
        hsm.ForceChangeState(stateName);
    }

    /// <summary>
    /// Skipped while the animator is inactive or disabled.
    /// </summary>
    public void SetMoveAnimationSpeed(float speed)
    {
        if (!animator.isActiveAndEnabled)
        {
            return;
        }
        animator.SetFloat(SpeedTimeScale, speed);
    }

    /// <summary>
    /// A CounterEnemy target gets the ordinary counter state; any other target gets the boss
    /// counter.
    /// </summary>
    public void OnCounterEnter()
    {
        if (IsDead)
        {
            return;
        }
        if (counterController.target is CounterEnemy)
        {
            hsm.ChangeState("CounterState", true);
        }
        else
        {
            hsm.ChangeState("BossCounterState", true);
        }
    }

    /// <summary>
    /// While dead the dizzy battle is put off until a revive state finishes its timer.
    /// </summary>
    public void NotifyBossDizzy()
    {
        if (IsDead)
        {
            pendingPrepareDizzyBattle = true;
        }
        else
        {
            pendingPrepareDizzyBattle = false;
            hsm.ChangeState("PrepareDizzyBattleState", true);
        }

    }

    /// <summary>
    /// An ordinary counter ends by raising its exit flag, which starts its slowdown countdown. A
    /// boss counter ends straight to Idle when the target supports counter zones, otherwise through
    /// the exit state that blends speed back.
    /// </summary>
    public void OnCounterExit(ISupportCounter target)
    {
        if (hsm.In("CounterState"))
        {
            var counterState = hsm.GetStateByName("CounterState");
            (counterState as CounterState).exitFlag = true;
        }
        else if (hsm.In("BossCounterState"))
        {
            if (target is ICounterZoneSupport)
            {
                hsm.ChangeState("IdleState", true);
            }
            else
            {
                hsm.ChangeState("BossCounterExitState", true);
            }
        }
    }

    public void TauntEnemy()
    {
        hsm.ChangeState("TauntState", true);
    }

    /// <summary>
    /// Turns gliding on or off. Turning it on always sets the glide flag and camera, but GlideState
    /// is entered only when the camera args are not disabled. Turning it off returns to Idle or
    /// Fall and resumes the camera. Edge bump animations are suppressed while gliding.
    /// </summary>
    public void OnEnterGlide(bool flag, float moveSpeed, CameraRotateEffect.RotateCameraArgs args)
    {
        if (flag)
        {
            isGlideState = true;
            CameraEffectManager.GetInstance().StartEffect("RotateCameraEffect", args);
            animator.Play("Null", 1, 0f);
            animator.Play("Glide", 0, 0f);
            if (!args.disabled)
            {
                hsm.ChangeState("GlideState", false);
            }
        }
        else
        {
            isGlideState = false;
            CameraEffectManager.GetInstance().StartScreenEffect("Speedline", false);
            if (IsGrounded)
            {
                hsm.ChangeState("IdleState", true);
            }
            else
            {
                hsm.ChangeState("FallState", true);
            }
            CameraEffectManager.GetInstance().StartResumeCamera();
        }
        disableEdgeAnimation = flag;
    }

    /// <summary>
    /// Each call adds to the accumulated increase. The scale is 1 plus the total, clamped to
    /// 0..maxSpeedScale; three calls of 0.1 give 1.3, and with the default cap of 1.5 the scale
    /// stops there.
    /// </summary>
    public void SpeedUpByDistance(float speedUp)
    {
        currentTimeScale += speedUp;
        TimeController.GetInstance().SetTimeScale(SpeedTimeScale, Mathf.Clamp(1f + currentTimeScale, 0f, moveConfig.maxSpeedScale));
    }

    /// <summary>
    /// Turns the glide side-step curve into this frame's height change. With glideSideMoveHeight 1,
    /// curve values 0.2 then 0.5 give movements of 0.2 and 0.3.
    /// </summary>
    public void UpdateGlideSideMoveJumpMovement(float normalizedTime, ref float lastHeight)
    {
        float height = moveConfig.glideJumpCurve.Evaluate(normalizedTime) * moveConfig.glideSideMoveHeight;
        jumpConfig.jumpMovement = height - lastHeight;
        lastHeight = height;
    }

    /// <summary>
    /// Clears a lane-switch override from a trigger or, if there is none, a lane segment. An
    /// override equal to type becomes None, and OverrideBoth loses only the side named by type, so
    /// OverrideBoth with OverrideLeft leaves OverrideRight. Any other combination is written back
    /// unchanged.
    /// </summary>
    public void OverrideLaneSwitch(LaneSwitchTrigger trigger, LaneSegment laneSegment, LaneSegment.SegmentType type)
    {
        var overrideType = LaneSegment.SegmentType.None;
        if (trigger)
        {
            overrideType = trigger.overrideType;
        }
        else if (laneSegment)
        {
            overrideType = laneSegment.type;
        }
        else
        {
            return;
        }

        if (overrideType == type)
        {
            overrideType = LaneSegment.SegmentType.None;
        }
        else if (type == LaneSegment.SegmentType.OverrideLeft && overrideType == LaneSegment.SegmentType.OverrideBoth)
        {
            overrideType = LaneSegment.SegmentType.OverrideRight;
        }
        else if (type == LaneSegment.SegmentType.OverrideRight && overrideType == LaneSegment.SegmentType.OverrideBoth)
        {
            overrideType = LaneSegment.SegmentType.OverrideLeft;
        }

        if (trigger)
        {
            trigger.overrideType = overrideType;
        }
        else if (laneSegment)
        {
            laneSegment.type = overrideType;
        }
    }

    /// <summary>
    /// Turns the attack animation on layer 4 on or off.
    /// </summary>
    public void Attack(bool flag)
    {
        if (!flag)
        {
            animator.Play("Null", 4);
        }
        else
        {
            animator.Play("Attack", 4);
        }
    }

    public void PlayCollectFx()
    {
        ParticleSystemPlayHelper.PlayFx(collectFx, true);
    }

    /// <summary>
    /// Settings for the ground jump and the shared per-frame jump values that the states write and
    /// UpdateTransform and TargetPosition read.
    /// </summary>
    [Serializable]
    public class JumpConfig
    {
        public AnimationCurve curve;
        /// <summary>
        /// Ground must be farther below than this during a jump before TargetPosition pins the
        /// camera height.
        /// </summary>
        public float heightDelta = 0.5f;
        public float jumpTime;
        public float waitTime;
        /// <summary>
        /// Fraction of jumpTime after which the foot sensor is armed and landing is allowed.
        /// </summary>
        public float upPercentage;
        public float height;
        public float maxGroundDetect = 10f;
        /// <summary>
        /// Height change for the current frame, not a speed.
        /// </summary>
        internal float jumpMovement;
        internal float jumpStartHeight;
        internal float airAttackHeight;
        public JumpConfig()
        {
            curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        }
    }

    [Serializable]
    public class AirJumpConfig
    {
        public AnimationCurve curve;
        public float duration;
        public float scaleY;
        public float inputDetectionTime;
        public AirJumpConfig()
        {
            duration = 1f;
            scaleY = 1f;
            curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        }
    }
    /// <summary>
    /// Timing and curves for air attacks. The constructor runs after the field initializers, so a
    /// newly built instance has fallDuration 1 rather than 0.5.
    /// </summary>
    [Serializable]
    public class AirAttackConfig
    {
        public float fallDuration = 0.5f;
        public float upPercentage = 0.3f;
        public float prepareDuration = 0.5f;
        public float forwardOffset = 1f;
        public AnimationCurve comboCurve;
        public float scale;
        public AnimationCurve curve;
        public float scaleY;
        public float inputDetectionTime;
        internal Indicator currentTarget;
        internal float comboSnapHeight;
        internal float snapHeight;
        internal float maxHeight;
        public AirAttackConfig()
        {
            fallDuration = 1f;
            scaleY = 1f;
            curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        }
    }

    [Serializable]
    public class ImpactConfig
    {
        public float speed;
        public float minHeight;
        public AttackBox attackBox;
        public GameObject fxPrefab;
        public ImpactConfig()
        {
            minHeight = 2f;
            speed = -15f;
        }
    }

    /// <summary>
    /// Slide settings, plus the original collider sizes and the enemy lists that the slide fills
    /// and restores.
    /// </summary>
    [Serializable]
    public class RollingConfig
    {
        public float slideGravity;
        public float duration;
        public float delayAttack;
        public ParticleSystem slideFx;
        public float colliderHeight;
        public Vector3 colliderCenter;
        public AttackBox attackBox;
        public SensorController attackSensor;

        internal Vector3 srcCenter;
        internal float srcHeight;

        internal Vector3 frontSrcSize;
        internal Vector3 frontSrcCenter;
        /// <summary>
        /// Enemies ahead that a slide can hit, kept by the enemy sensor callbacks.
        /// </summary>
        internal List<IEnemy> currentTartgets = new List<IEnemy>();
        internal List<IEnemy> pendingList = new List<IEnemy>();
    }

    [Serializable]
    public class SpecialMoveConfig
    {
        public float duration;
        public Vector3 maxSpeed;
        public GameObject fx;
    }

    [Serializable]
    public class KnockConfig
    {
        public Vector3 viewportPosition;
        public Vector3 offset;
        public Vector3 positionOffset;
        public float upDuration;
        public float airHoldDuration;
        public float downFallDuration;
        public float downAcceleration;
    }

    [Serializable]
    public class CrachConfig
    {
        public CameraRotateEffect.RotateCameraArgs collideCanArgs;
        public float nromalCrashDuration = 2f;
        public float canColliderDuration = 4f;
    }

    [Serializable]
    public class BossDizzyBattleConfig
    {
        public float duration;
        public float tauntDuration = 2f;
        public float offset = 3f;
        public BossEnemy bossTarget;
    }
    /// <summary>
    /// Movement tuning. moveSpeed is overwritten with the current applied speed by the MoveSpeed
    /// setter.
    /// </summary>
    [Serializable]
    public class MoveConfig
    {
        public CurvySpline spline;
        public float moveSpeed;
        public float boostMoveSpeed;
        public float forwardAcceleration;
        /// <summary>
        /// Vertical speed used as gravity, in units per second; UpdateTransform multiplies it by
        /// deltaTime.
        /// </summary>
        public float gravitySpeed;

        public float impactSpeed;
        public float waitTime;
        public float switchDuration;
        /// <summary>
        /// Time into a step after which follow-up swipes are buffered into pendingMove.
        /// </summary>
        public float switchInputDetectTime;
        public float huntingBoostSpeed = 25f;
        public float counterMoveSpeed = 5f;

        public AnimationCurve glideJumpCurve;
        /// <summary>
        /// Seconds a buffered swipe stays valid.
        /// </summary>
        public float inputTTL;
        public float gaintAnimationSpeed = 0.5f;
        public float glideSideMoveHeight = 1f;
        public float maxSpeedScale = 1.5f;

        public RandomAnimationConfig[] emotionConfig;

        internal float accelerationZoneSpeed;
    }

    [Serializable]
    public class SliceAttackConfig
    {
        public float sliceAttackDuration = 0.2f;
        public float sliceAttackDelay = 0.1f;
    }

    [Serializable]
    public class FlyingConfig
    {
        public float carMoveSpeed;
        public float flyEngineMoveSpeed;
        internal float flyingHeight;
        public float flyingMaxHeight = 5;
        public float prepareDuration = 1f;
        public float carPrepareDuration = 2f;
        public float carStartSpeed = 50f;
        public Vector2 fxOffset = new Vector2(-0.7f, -0.9f);
        internal Vector3 carLocalPositionBake;
        internal GameObject spriteShadow;
    }

    /// <summary>
    /// Wall-run settings and the per-wall detection state that UpdateSensorTimer and the wall-run
    /// states share.
    /// </summary>
    [Serializable]
    public class WallRunConfig
    {

        public float wallRunDuration;
        public float wallDetectionTime;

        public float offset = 0.5f;
        public float smoothSpeed = 10f;

        public float wallRunHeight;
        public AnimationCurve heightCurve;
        public float switchDuration = 0.7f;

        public float horizontalSpeed = 5;
        public float maxWallRunFadeDuration = 1f;
        internal float leftSideWallTimer;
        internal float rightSideWallTimer;
        internal bool leftSideIsWall = false;
        internal bool rightSideIsWall = false;
        /// <summary>
        /// Sideways offset added to each frame's motion; idle and fall ease it back to 0.
        /// </summary>
        internal float horizontalOffset;
        internal Collider leftWall;
        internal Collider rightWall;
        internal float startY;
        internal bool previousIsWallRun;
        internal ComboWallRunDirection wallRunDirection;
    }

    [Serializable]
    public class CounterDeadConfig
    {
        public float duration;
        public float downSpeed;
    }

    /// <summary>
    /// Boost, RideRocket and Stop stop UpdateMoveSpeed from touching the speed; SpeedUp makes it
    /// climb until it turns into Boost.
    /// </summary>
    public enum PlayerMoveType
    {
        Normal,
        Boost,
        SpeedUp,
        RideRocket,
        Stop,
    }

    public enum ComboWallRunDirection
    {
        None,
        Left,
        Right,
    }

    /// <summary>
    /// Cause of death. FallDownCliff makes revives go through RevivingState.
    /// </summary>
    public enum DeadType
    {
        None,
        TakeDamage,
        KnockWall,
        KnockCan,
        KnockMoveCar,
        KnockBarrier,
        KnockIdleCar,
        FallDownCliff
    }

    /// <summary>
    /// None means the player can be hit. Effect can only be changed with isEffect true; Revive and
    /// ShieldEffect windows are followed by a reset to the default timer length.
    /// </summary>
    public enum InvincibleType
    {
        None,
        Normal,
        Revive,
        Effect,
        ShieldEffect
    }
    #region State

    /// <summary>
    /// Plays the intro drop: the lane movement is off and only gravity moves the body until an
    /// intro signal changes state.
    /// </summary>
    private class IntroState : State<PlayerController>
    {
        public IntroState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.disableLocomotion = true;
            GameAudioManager.GetInstance().StopSingleAudio(AudioName.Move);
        }

        public override void Update()
        {
            // Apply gravity only
            var motion = new Vector3(0f, owner.moveConfig.gravitySpeed * Time.deltaTime, 0f);
            owner.characterController.Move(motion);
        }

        public override void OnExit()
        {
            owner.disableLocomotion = false;
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Move);
        }
    }
    /// <summary>
    /// Normal running. Entering restarts the run or glide loop and its audio and resets the air
    /// switch count and leftover vertical speed. Each frame it drops into Fall when not grounded,
    /// eases the wall-run offset back to 0, and plays random emotion animations.
    /// </summary>
    private class IdleState : State<PlayerController>
    {

        bool lastGround;
        Timer motionTimer;
        float lastHorizontalOffset;

        public IdleState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            motionTimer = new Timer();
        }

        public override void OnEnter()
        {
            // Starting as grounded means falling requires two ungrounded frames in a row.
            lastGround = true;
            owner.switchCount = 0;
            owner.animator.Play("Null", 1, 0f);

            lastHorizontalOffset = owner.wallRunConfig.horizontalOffset;
            if (owner.isGlideState)
            {
                owner.glideFx.PlayFx(true);
                owner.runFx.PlayFx(false);
                CameraEffectManager.GetInstance().StartScreenEffect("Speedline", true);
                owner.animator.Play("Glide", 0, 0f);
                if (GameAudioManager.GetInstance())
                {
                    GameAudioManager.GetInstance().StopSingleAudio(AudioName.Move);
                }
            }
            else
            {
                owner.glideFx.PlayFx(false);
                owner.runFx.PlayFx(true);
                owner.animator.Play("Run", 0, 0f);
                ResetMotionTimer();

                if (GameAudioManager.GetInstance())
                {
                    GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Move);
                }
            }

            if (owner.inGaint && GameAudioManager.GetInstance())
            {
                GameAudioManager.GetInstance().StopSingleAudio(AudioName.Move);
            }
            owner.verticalSpeed = 0f;
            owner.disableLocomotion = false;
        }

        /// <summary>
        /// Picks the next emotion delay at random from emotionTimeRange.
        /// </summary>
        void ResetMotionTimer()
        {
            motionTimer.Duration = Random.Range(owner.emotionTimeRange.x, owner.emotionTimeRange.y);
            motionTimer.Reset();
        }

        public override void Update()
        {

            if (!owner.characterController.isGrounded && !lastGround)
            {
                hsm.ChangeState("FallState", true);
            }


            var wallRunConfig = owner.wallRunConfig;

            // Eases the wall offset toward 0 and snaps it to 0 once close. With an offset of 1,
            // smoothSpeed 10 and a 0.016 s frame, it becomes 1 - 0.16 = 0.84.
            if (!MathUtility.Approximately(wallRunConfig.horizontalOffset, 0, 0.001f))
            {
                wallRunConfig.horizontalOffset = Mathf.Lerp(wallRunConfig.horizontalOffset, 0f, wallRunConfig.smoothSpeed * Time.deltaTime);
            }
            else
            {
                wallRunConfig.horizontalOffset = 0;
            }


            if (!owner.inGaint && ! owner.isGlideState)
            {
                motionTimer.Update();
                if (motionTimer.IsEnd && !owner.inGaint && !owner.boostController.BoostEnabled)
                {
                    var activeConfig = RandomAnimationConfig.GetRandomAnimationConfig(owner.moveConfig.emotionConfig);
                    owner.animator.SetTrigger(activeConfig.animationTriggerName);
                    ResetMotionTimer();
                }
            }
            lastGround = owner.characterController.isGrounded;

        }

        public override void OnExit()
        {
            owner.glideFx.PlayFx(false);
            owner.runFx.PlayFx(false);
            if (owner.isGlideState)
            {
                CameraEffectManager.GetInstance().StartScreenEffect("Speedline", false);
            }
            if (GameAudioManager.GetInstance())
            {
                GameAudioManager.GetInstance().StopSingleAudio(AudioName.Move);
            }
        }
    }

    /// <summary>
    /// Side step to the left. After waitTime the lane switch starts, after the input detect time
    /// follow-up swipes are buffered, and when the timer ends or a locked target stops being valid
    /// HandleStepEnd picks the next state. While gliding it also drives a small vertical hop.
    /// </summary>
    private class StepLeftState : State<PlayerController>
    {
        private Timer timer;
        float attackAnimationTime;
        bool damageEnabled;
        bool attackAnimationEnabed;
        Timer delayAttackTimer;
        Indicator attackTarget;
        bool sliceState;
        float lastHeight;
        bool flag;

        public StepLeftState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.moveConfig.switchDuration, false);
            delayAttackTimer = new Timer(owner.sliceConfig.sliceAttackDelay, false);
        }

        public override void OnEnter()
        {
            flag = false;
            timer.Reset();
            delayAttackTimer.Reset();
            // Duration is reapplied on every entry so changes to switchDuration take effect on the
            // next step.
            timer.Duration = owner.moveConfig.switchDuration;
            owner.locomotion.switchDuration = owner.moveConfig.switchDuration;
            if (owner.inGaint)
            {
                owner.animator.SetFloat("AnimationSpeed", owner.moveConfig.gaintAnimationSpeed);
            }
            else
            {
                owner.animator.SetFloat("AnimationSpeed", 1f);
            }

            if (owner.isGlideState)
            {
                owner.animator.Play("Glide_Move_L", 3, 0f);
                lastHeight = owner.transform.position.y;
                owner.applyJumpMovement = true;
            }
            else
            {
                owner.animator.Play("Move_L", 3, 0f);
            }
            sliceState = false;

            if (GameAudioManager.GetInstance())
            {
            }
            owner.animator.Play("Null", 6);
        }

        /// <summary>
        /// Cleans up the buffer, slice flag, step animation and glide hop. A slice that was
        /// prepared but never reached its attack animation has its trigger and layer 5 reset.
        /// </summary>
        public override void OnExit()
        {
            attackTarget = null;
            owner.ResetPendingMove();
            owner.IsSliceAttacking = false;
            owner.SyncMoveAnimation();
            owner.applyJumpMovement = false;
            owner.locomotion.switchDuration = owner.moveConfig.switchDuration;
            owner.handFx.PlayFx(false);
            if (!attackAnimationEnabed && sliceState)
            {
                owner.animator.ResetTrigger("PreAttackLeft");
                owner.animator.Play("Null", 5, 0f);
            }
            owner.attackController.ForceRefreshAttack();
        }

        public override void Update()
        {
            timer.Update();
            UpdateSlice();

            if (owner.IsGlideState)
            {
                owner.UpdateGlideSideMoveJumpMovement(timer.NormalizedTime, ref lastHeight);
            }

            // The flag makes the lane switch start only once per step.
            if (!flag && timer.Exceed(owner.moveConfig.waitTime))
            {
                flag = true;
                owner.locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Left);
            }


            if (timer.Exceed(owner.moveConfig.switchInputDetectTime))
            {
                owner.UpdatePendingMove();
            }

            if (timer.IsEnd || (attackTarget != null && !attackTarget.CheckTargetValid()))
            {
                owner.HandleStepEnd();
            }
        }

        /// <summary>
        /// Runs a slice attack during the step: once the attack animation time passes the attack
        /// trigger fires, and after sliceAttackDelay the damage is dealt once.
        /// </summary>
        void UpdateSlice()
        {
            if (!owner.IsSliceAttacking || damageEnabled)
            {
                return;
            }

            if (!attackAnimationEnabed && sliceState && timer.Exceed(attackAnimationTime))
            {
                // Sync Attack Animation
                owner.animator.SetTrigger("Attack");
                attackAnimationEnabed = true;
            }

            if (attackAnimationEnabed)
            {
                delayAttackTimer.Update();
                if (delayAttackTimer.Exceed(owner.sliceConfig.sliceAttackDelay) && !damageEnabled)
                {
                    damageEnabled = true;
                    if (attackTarget != null)
                    {
                        owner.availableTargets.OnDamageTarget(attackTarget.slicableTarget.CurrentPosition, InputDirectionType.Left);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Side step to the right; same flow as the left step, with its own triggers and animation
    /// names.
    /// </summary>
    private class StepRightState : State<PlayerController>
    {
        private Timer timer;
        float attackAnimationTime;
        bool damageEnabled;
        bool attackAnimationEnabed;
        Timer delayAttackTimer;
        Indicator attackTarget;
        bool sliceState;
        float lastHeight;
        bool flag;
        public StepRightState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.moveConfig.switchDuration, false);
            delayAttackTimer = new Timer(owner.sliceConfig.sliceAttackDelay, false);
        }

        public override void OnEnter()
        {
            flag = false;
            timer.Reset();
            delayAttackTimer.Reset();
            timer.Duration = owner.moveConfig.switchDuration;
            owner.locomotion.switchDuration = owner.moveConfig.switchDuration;
            if (owner.inGaint)
            {
                owner.animator.SetFloat("AnimationSpeed", owner.moveConfig.gaintAnimationSpeed);
            }
            else
            {
                owner.animator.SetFloat("AnimationSpeed", 1f);
            }

            if (owner.isGlideState)
            {
                owner.animator.Play("Glide_Move_R", 3, 0f);
                lastHeight = owner.transform.position.y;
                owner.applyJumpMovement = true;
            }
            else
            {
                owner.animator.Play("Move_R", 3, 0f);
            }

            sliceState = false;

            if (GameAudioManager.GetInstance())
            {
            }
            owner.animator.Play("Null", 6);
        }

        public override void OnExit()
        {
            attackTarget = null;
            owner.ResetPendingMove();
            owner.IsSliceAttacking = false;
            owner.SyncMoveAnimation();
            owner.applyJumpMovement = false;
            owner.locomotion.switchDuration = owner.moveConfig.switchDuration;
            owner.handFx.PlayFx(false);
            if (!attackAnimationEnabed && sliceState)
            {
                owner.animator.ResetTrigger("PreAttackRight");
                owner.animator.Play("Null", 5, 0f);
            }
            owner.attackController.ForceRefreshAttack();
        }

        public override void Update()
        {
            timer.Update();
            UpdateSlice();

            if (owner.IsGlideState)
            {
                owner.UpdateGlideSideMoveJumpMovement(timer.NormalizedTime, ref lastHeight);
            }

            if (!flag && timer.Exceed(owner.moveConfig.waitTime))
            {
                flag = true;
                owner.locomotion.SwitchLane(LaneLocomotion.SwitchDirection.Right);
            }


            if (timer.Exceed(owner.moveConfig.switchInputDetectTime))
            {
                owner.UpdatePendingMove();
            }

            if (timer.IsEnd || (attackTarget != null && !attackTarget.CheckTargetValid()))
            {
                owner.HandleStepEnd();
            }
        }

        /// <summary>
        /// Same slice sequence as the left step.
        /// </summary>
        void UpdateSlice()
        {
            if (!owner.IsSliceAttacking || damageEnabled)
            {
                return;
            }

            if (!attackAnimationEnabed && attackTarget != null && sliceState && timer.Exceed(attackAnimationTime))
            {
                // Sync Attack Animation
                owner.animator.SetTrigger("Attack");
                attackAnimationEnabed = true;
            }

            if (attackAnimationEnabed)
            {
                delayAttackTimer.Update();
                if (delayAttackTimer.Exceed(owner.sliceConfig.sliceAttackDelay) && !damageEnabled)
                {
                    damageEnabled = true;
                    owner.availableTargets.OnDamageTarget(attackTarget.slicableTarget.CurrentPosition, InputDirectionType.Right);

                }
            }
        }
    }

    /// <summary>
    /// Drifts sideways toward a wall for up to maxWallRunFadeDuration. Finding a wall on the chosen
    /// side starts the wall run; running out of time drops to Idle or Fall.
    /// </summary>
    private class WallRunFadeState : State<PlayerController>
    {
        private Timer timer;
        public WallRunFadeState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.wallRunConfig.maxWallRunFadeDuration, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.animator.Play("Jump", 1, 0f);
            owner.jumpConfig.jumpMovement = 0f;
        }

        public override void Update()
        {
            timer.Update();

            var wallRunInfo = owner.wallRunConfig;
            switch (wallRunInfo.wallRunDirection)
            {
                case ComboWallRunDirection.Left:

                    if (wallRunInfo.leftSideIsWall)
                    {
                        wallRunInfo.previousIsWallRun = true;
                        hsm.ChangeState("WallRunLeftState", true);
                    }
                    else
                    {
                        wallRunInfo.horizontalOffset -= wallRunInfo.horizontalSpeed * Time.deltaTime;
                    }
                    break;

                case ComboWallRunDirection.Right:
                    if (wallRunInfo.rightSideIsWall)
                    {
                        wallRunInfo.previousIsWallRun = true;
                        hsm.ChangeState("WallRunRightState", true);
                    }
                    else
                    {
                        wallRunInfo.horizontalOffset += wallRunInfo.horizontalSpeed * Time.deltaTime;
                    }
                    break;

            }

            if (timer.IsEnd)
            {
                if (owner.IsGrounded)
                {
                    hsm.ChangeState("IdleState", true);
                }
                else
                {
                    hsm.ChangeState("FallState", true);
                }

            }
        }

        public override void OnExit()
        {
            owner.wallRunConfig.wallRunDirection = ComboWallRunDirection.None;
            owner.animator.Play("Null", 1, 0f);
        }
    }

    /// <summary>
    /// Tutorial slide that always counts as perfect on the currently locked target, then returns to
    /// Idle after the slide duration.
    /// </summary>
    class TutorialSlideAttackState : State<PlayerController>
    {
        Timer timer;
        public TutorialSlideAttackState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.rollingConfig.duration, false);
        }

        public override void OnEnter()
        {
            timer.Reset();

            var indicator = owner.availableTargets.CurrentLockedIndicator;
            if (owner.availableTargets && indicator != null)
            {
                // Must perfect
                indicator.mustPerfect = true;
                owner.availableTargets.OnDamageTarget(indicator.slicableTarget.CurrentPosition, InputDirectionType.Down);
            }

            owner.animator.SetTrigger("Slide");
            owner.animator.ResetTrigger("ExitSlide");

            owner.rollingConfig.slideFx.PlayFx(true);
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
            owner.animator.SetTrigger("ExitSlide");
            owner.rollingConfig.slideFx.PlayFx(false);
        }
    }

    private class RollFallState : State<PlayerController>
    {
        public RollFallState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }
    }

    /// <summary>
    /// Slide attack. Entering shrinks the character collider and halves the front sensor box,
    /// enables the attack box, rolls for critical damage, and forces a perfect attack when an enemy
    /// is winding up or the player has the perfect-coin ability. Exiting restores every captured
    /// size and the original damage.
    /// </summary>
    private class SlideState : State<PlayerController>
    {
        private Timer timer;
        BoxCollider blockCollider;
        bool isMustPerfect;
        float coinNumber;
        bool isCriticalDamage;
        float originalDamagePoint;

        public SlideState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.rollingConfig.duration, false);
            blockCollider = owner.blockSensor.GetComponent<BoxCollider>();
            // Subscribed once for the state's lifetime, so each hit by the slide attack box
            // reaches DamagedTarget.
            owner.rollingConfig.attackBox.DamageEvent += DamagedTarget;
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.characterController.height = owner.rollingConfig.colliderHeight;
            owner.characterController.center = owner.rollingConfig.colliderCenter;
            var blockSize = blockCollider.size;
            // Halving both height and centre lowers the top of the box: size 2 with centre 1
            // reaches up to 2, while size 1 with centre 0.5 reaches only to 1.
            blockSize.y = blockSize.y * 0.5f;
            blockCollider.size = blockSize;
            var boxCenter = blockCollider.center;
            boxCenter.y = boxCenter.y * 0.5f;
            blockCollider.center = boxCenter;
            owner.rollingConfig.attackBox.SetEnable(true);
            owner.rollingConfig.attackBox.enableTargetCheck = true;



            owner.animator.SetTrigger("Slide");
            owner.animator.ResetTrigger("ExitSlide");

            var damagePoint = owner.rollingConfig.attackBox.damage.damagePoint;
            originalDamagePoint = damagePoint;
            // The damage may be raised for a critical hit; the original is kept so OnExit can put
            // it back.
            isCriticalDamage = GameDataSourceModel.CheckCriticalDamage(ref damagePoint, true);
            owner.rollingConfig.attackBox.damage.damagePoint = damagePoint;
            bool isPending = false;
            foreach (var target in owner.rollingConfig.currentTartgets)
            {
                if (target != null && target.IsPreparingAttack)
                {
                    isPending = true;
                    break;
                }
            }

            var dataSource = GameData.Instance.dataSource;
            isMustPerfect = CheckMustPerfect(ref coinNumber);

            if (isPending || isMustPerfect)
            {
                owner.perfectAttackController.SetPerfectAttack();
            }

            owner.animator.ResetTrigger("ExitSlide");
            owner.rollingConfig.slideFx.PlayFx(true);


            if (GameAudioManager.GetInstance())
            {
            }
        }

        public override void OnExit()
        {
            owner.ResetPendingMove();
            owner.rollingConfig.attackBox.SetEnable(false);
            owner.rollingConfig.attackBox.enableTargetCheck = false;
            owner.rollingConfig.attackBox.EnemyCheckList.Clear();
            owner.animator.SetTrigger("ExitSlide");
            owner.rollingConfig.slideFx.PlayFx(false);
            owner.characterController.height = owner.rollingConfig.srcHeight;
            owner.characterController.center = owner.rollingConfig.srcCenter;
            blockCollider.size = owner.rollingConfig.frontSrcSize;
            blockCollider.center = owner.rollingConfig.frontSrcCenter;
            owner.rollingConfig.attackBox.damage.damagePoint = originalDamagePoint;
            if (GameAudioManager.GetInstance())
            {
            }
            owner.previousIsJumping = false;
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState("IdleState", true);
            }
        }

        /// <summary>
        /// Reads the perfect-coin ability from game data and returns its coin amount through the
        /// ref parameter; without GameData it returns false.
        /// </summary>
        private bool CheckMustPerfect(ref float coinNumber)
        {
            if (GameData.Instance == null)
            {
                return false;
            }
            var dataSource = GameData.Instance.dataSource;

            return dataSource.CheckHasAbility(ModifyDataType.ForwardPerfectCoin, ref coinNumber);

        }

        /// <summary>
        /// Runs for each enemy the slide hits: records it in the attack box's check list, shows the
        /// critical marker, and updates slide tasks. With the perfect-coin ability it also adds
        /// coins, and grants gold when the hit killed the enemy.
        /// </summary>
        private void DamagedTarget(GameObject other)
        {
            var taskViewModel = TaskViewModel.Instance;

            var target = other.GetComponent<IEnemy>();
            var damageableTarget = target as IDamageable;
            owner.rollingConfig.attackBox.EnemyCheckList.Add(damageableTarget);

            if (isCriticalDamage && ScoreAddController.Instance)
            {
                ScoreAddController.Instance.EnableCriticalItem();
            }

            if (GameAudioManager.GetInstance() && isCriticalDamage)
            {
            }

            if (target != null)
            {
                target.UpdateSlideTask();
            }

            if (!isMustPerfect || GameData.Instance == null)
            {
                return;
            }

            ScoreAddController.Instance.AddCoinItem((int)coinNumber);

            var dataSource = GameData.Instance.dataSource;
            if (target != null && target.IsDead)
            {
                GameData.Instance.GoldNumber += GameData.CalculateFloatGold(coinNumber);
            }
        }
    }

    /// <summary>
    /// Holds the knocked-back player in the air for airHoldDuration with movement off and the
    /// camera frozen, then starts the fall.
    /// </summary>
    private class KnockAirState : State<PlayerController>
    {
        private Timer timer;
        public KnockAirState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.knockConfig.airHoldDuration , false);
        }

        public override void OnEnter()
        {

            ItemEffectManager.Instance.DeadRemove();
            owner.MoveSpeed = 0f;


            timer.Reset();
            owner.disableLocomotion = true;
            owner.applyOverridePosition = true;
        }

        public override void OnExit()
        {
            owner.applyOverridePosition = false;
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState("KnockFallState", true);
            }
        }
    }

    /// <summary>
    /// Final drop of the knock chain. The speed grows by downAcceleration every second and is
    /// applied as vertical motion, so a negative downAcceleration is what moves the body down.
    /// Dead() runs when the timer ends.
    /// </summary>
    private class KnockFallState : State<PlayerController>
    {
        private Timer timer;
        float downSpeed;

        public KnockFallState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.knockConfig.downFallDuration, false);
        }

        public override void OnEnter()
        {
            owner.MoveSpeed = 0f;
            timer.Reset();
            downSpeed = 0;
            owner.applyOverridePosition = true;
        }

        public override void OnExit()
        {
            owner.applyOverridePosition = false;
        }

        public override void Update()
        {
            timer.Update();
            var config = owner.knockConfig;
            downSpeed += config.downAcceleration * Time.deltaTime;

            var motion = new Vector3(0, downSpeed * Time.deltaTime, 0f);
            owner.characterController.Move(motion);
            if (timer.IsEnd)
            {
                owner.Dead();
            }
        }
    }


    /// <summary>
    /// First step of the knock chain: the body is thrown toward a point set in viewport coordinates
    /// in front of the camera. Each frame it lerps from its current position by the normalized
    /// time, so it covers more of the remaining gap the later it is. The body is also tilted by the
    /// camera pivot's rotation, inverted when the player faces the camera.
    /// </summary>
    private class KnockBackState : State<PlayerController>
    {
        private Timer timer;
        Vector3 targetPosition;
        public KnockBackState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.knockConfig.upDuration, false);
        }

        public override void OnEnter()
        {
            owner.attributeConfig.HP = 0f;
            owner.applyOverridePosition = true;
            owner.MoveSpeed = 0f;


            timer.Reset();
            owner.disableLocomotion = true;
            owner.deadOverridePosition = owner.transform.position;
            if (owner.isHuntingState || owner.willBackCrash)
            {
                owner.animator.SetTrigger("BackCrash");
            }
            else
            {
                owner.animator.SetTrigger("CollideMoveCar");
            }
            var cameraTransform = CameraEffectManager.GetInstance().cameraPivot;
            var eular = cameraTransform.localRotation.eulerAngles;
            if (Vector3.Dot(owner.transform.forward, cameraTransform.forward) < 0f)
            {
                eular = -eular;
            }
            owner.transform.rotation = owner.transform.rotation * Quaternion.Euler(eular);
        }

        public override void OnExit()
        {
            owner.applyOverridePosition = false;
            owner.willBackCrash = false;
            owner.isHuntingState = false;
        }

        public override void Update()
        {
            var config = owner.knockConfig;
            var mainCamera = Camera.main;
            targetPosition = mainCamera.ViewportToWorldPoint(config.offset + config.viewportPosition);
            targetPosition -= config.positionOffset;

            timer.Update();
            var normalized = timer.NormalizedTime;
            var up = Vector3.Lerp(owner.transform.position, targetPosition, normalized);
            var motion = up - owner.transform.position;
            owner.characterController.Move(motion);

            if (timer.IsEnd)
            {

                hsm.ChangeState("KnockAirState", true);

            }
        }
    }

    /// <summary>
    /// Crash into an obstacle: plays the collision animation and camera effect, stops movement,
    /// lets gravity pull the body down while the camera follows it, then calls Dead() after
    /// canColliderDuration. Exiting realigns locomotion to where the body ended up.
    /// </summary>
    private class CrashState : State<PlayerController>
    {
        private Timer timer;

        public CrashState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.crashConfig.canColliderDuration, false);
        }

        public override void OnEnter()
        {
            ItemEffectManager.Instance.DeadRemove();
            owner.attributeConfig.HP = 0f;
            timer.Reset();
            owner.deadOverridePosition = owner.transform.position;
            owner.animator.SetTrigger("CollideCan");
            CameraEffectManager.GetInstance().StartEffect("RotateCameraEffect", owner.crashConfig.collideCanArgs);
            RunnerCamera.Instance.SnapToTarget();
            owner.MoveSpeed = 0f;
            owner.applyOverridePosition = true;
            owner.disableLocomotion = true;
            owner.collideFx.PlayFx(true);
            owner.collideHitFx.PlayFx(true);
            owner.runFx.PlayFx(false);

        }

        public override void OnExit()
        {
            owner.disableLocomotion = false;
            owner.transform.rotation = owner.locomotion.LocalRotation;
            owner.locomotion.SetPosition(owner.locomotion.CurrentSpline, owner.transform.position);
            owner.collideFx.PlayFx(false);
            owner.applyOverridePosition = false;
        }

        public override void Update()
        {
            timer.Update();
            var motion = new Vector3(0, owner.moveConfig.gravitySpeed, 0) * Time.deltaTime;

            owner.characterController.Move(motion);
            owner.deadOverridePosition = owner.transform.position;
            if (timer.IsEnd)
            {
                owner.Dead();
            }


        }
    }

    /// <summary>
    /// Generic death: clears item effects, drops the cage, stops movement and switches the camera
    /// to the death view, applying gravity until deadDuration passes and Dead() decides the revive.
    /// For cliff falls the camera keeps the point recorded in Kill instead of following the body.
    /// </summary>
    private class DeadState : State<PlayerController>
    {
        private Timer timer;
        public DeadState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.deadDuration, false);
        }

        public override void OnEnter()
        {
            ItemEffectManager.Instance.DeadRemove();
            owner.attributeConfig.HP = 0f;
            owner.disableLocomotion = true;
            owner.animator.SetTrigger("Crash");
            var cage = owner.customization.CageAnimator;
            if (cage)
            {
                cage.gameObject.SetActive(true);
                cage.SetTrigger("Down");
                cage.Update(Time.deltaTime);
            }
            timer.Reset();
            owner.MoveSpeed = 0f;

            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().ResumeCameraImmediately();
                CameraEffectManager.GetInstance().StartEffect("RotateCameraEffect", owner.deadCameraArgs);
            }
            owner.characterController.center = owner.gaintCenter;
            RunnerCamera.Instance.SnapToTarget();
            owner.runFx.PlayFx(false);
            owner.rollingConfig.slideFx.PlayFx(false);
            owner.applyOverridePosition = true;
        }

        public override void OnExit()
        {
            owner.characterController.center = owner.rollingConfig.srcCenter;
            owner.applyOverridePosition = false;
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                owner.disableLocomotion = false;
                owner.Dead();
            }
            var motion = new Vector3(0, owner.moveConfig.gravitySpeed, 0) * Time.deltaTime;

            owner.characterController.Move(motion);
            if (owner.deadType != DeadType.FallDownCliff)
            {
                owner.deadOverridePosition = owner.transform.position;
            }
        }
    }

    /// <summary>
    /// Ground jump driven by a curve. Each frame the curve value times height gives a height, and
    /// the change from the last frame goes into jumpMovement; with height 3, curve values 0.4 then
    /// 0.5 give a movement of 0.3. After upPercentage the foot sensor is armed and landing returns
    /// to Idle. At the end, the curve's last slope becomes the falling speed.
    /// </summary>
    private class JumpState : State<PlayerController>
    {
        private Timer timer;
        private bool fallFlag;
        float lastHeight;


        public JumpState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.jumpConfig.jumpTime, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
            var jumpConfig = owner.jumpConfig;
            jumpConfig.jumpStartHeight = owner.transform.position.y;
            jumpConfig.jumpMovement = 0f;
            fallFlag = false;
            lastHeight = 0f;
            owner.footSensor.SetEnable(false);

            owner.animator.Play("Null", 3, 0f);
            owner.animator.Play("Jump", 1, 0f);
            owner.animator.ResetTrigger("StartFall");
            owner.animator.ResetTrigger("ExitFall");
            owner.applyJumpMovement = true;
            GameAudioManager audioManager = GameAudioManager.GetInstance();
            if (audioManager)
            {
            }
        }

        public override void OnExit()
        {
            owner.footSensor.SetEnable(false);
            owner.ResetPendingMove();
            owner.animator.ResetTrigger("StartFall");
            owner.animator.SetTrigger("ExitFall");
            owner.applyJumpMovement = false;
        }

        public override void Update()
        {
            timer.Update();
            var normalizedTime = timer.NormalizedTime;
            float Height = owner.jumpConfig.curve.Evaluate(normalizedTime) * owner.jumpConfig.height;
            owner.jumpConfig.jumpMovement = Height - lastHeight;
            lastHeight = Height;


            if (timer.NormalizedExceed(owner.jumpConfig.upPercentage) && !fallFlag)
            {
                owner.footSensor.SetEnable(true);
                owner.touchGround = false;
                fallFlag = true;
                owner.animator.SetTrigger("StartFall");
            }

            if (owner.IsGrounded && timer.NormalizedExceed(owner.jumpConfig.upPercentage))
            {
                hsm.ChangeState("IdleState", true);
            }
            else if (timer.IsEnd)
            {
                var keyframes = owner.jumpConfig.curve.keys;
                // For the default ease-in-out curve the end slope is 0, so verticalSpeed becomes 0
                // and UpdateTransform falls back to gravitySpeed.
                owner.verticalSpeed = keyframes[keyframes.Length - 1].inTangent * owner.jumpConfig.height;
                owner.HandleJumpEnd();
            }
        }
    }

    /// <summary>
    /// Air jump: plays the jump trigger with jump movement on for airJumpConfig.duration, then uses
    /// the shared jump end.
    /// </summary>
    private class AirJumpState : State<PlayerController>
    {
        private Timer timer;
        float startY;

        public AirJumpState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.airJumpConfig.duration, false);
        }

        public override void OnEnter()
        {
            timer.Reset();

            startY = owner.transform.position.y;

            owner.animator.SetTrigger("Jump");
            owner.applyJumpMovement = true;
        }

        public override void OnExit()
        {
            owner.ResetPendingMove();
            owner.ResetAnimator();

            owner.applyJumpMovement = false;
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                owner.HandleJumpEnd();
            }

        }
    }

    /// <summary>
    /// Wind-up toward an air target. The speed is chosen to reach forwardOffset short of the target
    /// in prepareDuration and is capped at the base speed, which lengthens the timer instead:
    /// distance 12, offset 1, prepare 0.5 gives 22, capped to base 10, so the timer becomes 1.1 s.
    /// Height eases from the start height to the target height along 2n - n².
    /// </summary>
    private class PreAirAttackState : State<PlayerController>
    {
        private Timer timer;
        private float lastHeight;

        public PreAirAttackState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.airAttackConfig.prepareDuration, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
            var config = owner.airAttackConfig;
            owner.jumpConfig.jumpStartHeight = owner.transform.position.y;
            owner.jumpConfig.jumpMovement = 0f;
            lastHeight = owner.transform.position.y;
            owner.animator.SetTrigger("PreAirAttack");
            var indicator = owner.availableTargets.CurrentLockedIndicator;
            config.currentTarget = indicator;
            var currentDistance = CurvySplineHelper.DistanceBetweenTarget(indicator.slicableTarget.Locomotion, owner.locomotion);
            var originalTargetTime = owner.airAttackConfig.prepareDuration;

            // Re calucate speed and timer
            timer.Duration = originalTargetTime;
            owner.MoveSpeed = (currentDistance - config.forwardOffset) / originalTargetTime;
            if (owner.MoveSpeed > owner.moveSpeedBackup)
            {
                owner.MoveSpeed = owner.moveSpeedBackup;
                timer.Duration = (currentDistance - config.forwardOffset) / owner.MoveSpeed;
            }


            owner.footSensor.SetEnable(false);
            owner.applyJumpMovement = true;
            owner.ignoreUpdateMoveSpeed = true;

            var normalizedScale = 0f;
            owner.availableTargets.InitAirPreAttackAnimationSpeed(timer.Duration, out normalizedScale);
            owner.animator.SetFloat("PreAttackSpeed", normalizedScale);
        }

        public override void OnExit()
        {
            owner.applyJumpMovement = false;
            owner.ignoreUpdateMoveSpeed = false;
        }

        public override void Update()
        {
            timer.Update();
            var config = owner.airAttackConfig;
            config.maxHeight = config.currentTarget.slicableTarget.CurrentPosition.y;
            var normalized = timer.NormalizedTime;
            // Ease-out: at half time the height is already three quarters of the way there.
            normalized = -normalized * normalized + 2f * normalized;
            var height = Mathf.Lerp(owner.jumpConfig.jumpStartHeight, config.maxHeight, normalized);
            owner.jumpConfig.jumpMovement = height - lastHeight;
            lastHeight = height;

            if (timer.IsEnd)
            {
                hsm.ChangeState("AirAttackFallState", true);
            }
        }
    }

    /// <summary>
    /// Wind-up for an air combo: the same speed and timing as PreAirAttackState, but the height
    /// follows a straight line toward the target plus the combo curve scaled by scale.
    /// </summary>
    private class PreAirComboState : State<PlayerController>
    {
        private Timer timer;
        private float lastHeight;

        public PreAirComboState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.airAttackConfig.prepareDuration, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
            var config = owner.airAttackConfig;
            owner.jumpConfig.jumpStartHeight = owner.transform.position.y;
            owner.jumpConfig.jumpMovement = 0f;
            lastHeight = owner.transform.position.y;
            owner.animator.SetTrigger("PreAirAttack");
            var indicator = owner.availableTargets.CurrentLockedIndicator;
            config.currentTarget = indicator;
            var currentDistance = CurvySplineHelper.DistanceBetweenTarget(indicator.slicableTarget.Locomotion, owner.locomotion);

            var originalTargetTime = owner.airAttackConfig.prepareDuration;

            timer.Duration = originalTargetTime;
            owner.MoveSpeed = (currentDistance - config.forwardOffset) / originalTargetTime;
            if (owner.MoveSpeed > owner.moveSpeedBackup)
            {
                owner.MoveSpeed = owner.moveSpeedBackup;
                timer.Duration = (currentDistance - config.forwardOffset) / owner.MoveSpeed;
            }


            owner.airAttackConfig.comboSnapHeight = lastHeight;
            owner.footSensor.SetEnable(false);
            owner.applyJumpMovement = true;
            owner.ignoreUpdateMoveSpeed = true;

            var normalizedScale = 0f;
            owner.availableTargets.InitAirPreAttackAnimationSpeed(timer.Duration, out normalizedScale);
            owner.animator.SetFloat("PreAttackSpeed", normalizedScale);

        }

        public override void OnExit()
        {
            owner.applyJumpMovement = false;
            owner.ignoreUpdateMoveSpeed = false;
        }

        public override void Update()
        {
            timer.Update();
            var config = owner.airAttackConfig;
            config.maxHeight = config.currentTarget.slicableTarget.CurrentPosition.y;
            var normalized = timer.NormalizedTime;
            config.comboSnapHeight = Mathf.Lerp(owner.jumpConfig.jumpStartHeight, config.maxHeight, normalized);
            var height = config.comboCurve.Evaluate(normalized) * config.scale + config.comboSnapHeight;
            owner.jumpConfig.jumpMovement = height - lastHeight;
            lastHeight = height;
            if (timer.IsEnd)
            {
                hsm.ChangeState("AirAttackFallState", true);
            }
        }
    }

    /// <summary>
    /// Strike and fall after an air attack: damages the locked target on entry, restores base
    /// speed, then follows the attack curve offset by the target height. At the end the jump
    /// curve's final slope scaled by scaleY becomes the falling speed before the shared jump end.
    /// </summary>
    private class AirAttackFallState : State<PlayerController>
    {
        private Timer timer;
        private float lastHeight;
        public AirAttackFallState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.airAttackConfig.fallDuration, false);
        }

        public override void OnEnter()
        {
            var config = owner.airAttackConfig;
            timer.Reset();

            owner.jumpConfig.airAttackHeight = config.currentTarget.slicableTarget.CurrentPosition.y;
            owner.jumpConfig.jumpStartHeight = owner.transform.position.y;
            lastHeight = owner.jumpConfig.jumpStartHeight;
            owner.jumpConfig.jumpMovement = 0f;
            owner.footSensor.SetEnable(true);
            owner.animator.SetTrigger("AirAttack");
            owner.availableTargets.OnDamageTarget(config.currentTarget.slicableTarget.CurrentPosition, InputDirectionType.Jump);
            owner.MoveSpeed = owner.moveSpeedBackup;
            owner.SetMoveAnimationSpeed(0f);
            owner.applyJumpMovement = true;
            owner.touchGround = false;
            owner.footSensor.SetEnable(true);
            config.snapHeight = config.maxHeight;
            owner.switchCount = 0;
        }

        public override void Update()
        {
            timer.Update();
            var config = owner.airAttackConfig;
            var n = timer.NormalizedTime;
            var newHeight = config.curve.Evaluate(n) * config.scaleY + config.maxHeight;

            owner.jumpConfig.jumpMovement = newHeight - lastHeight;
            lastHeight = newHeight;


            if (timer.IsEnd)
            {
                var keyframes = owner.jumpConfig.curve.keys;
                owner.verticalSpeed = keyframes[keyframes.Length - 1].inTangent * config.scaleY;

                owner.HandleJumpEnd();
            }
        }

        public override void OnExit()
        {
            owner.ResetPendingMove();
            owner.airAttackFx.PlayFx(false);
            owner.animator.Play("Null", 5);
            owner.applyJumpMovement = false;
        }
    }

    /// <summary>
    /// Slide along a special spline. Speed comes from the spline's HeightMetaData at the current
    /// position, and the state ends as soon as locomotion moves onto another spline. On exit the
    /// running distance is set to the move data's start distance.
    /// </summary>
    private class SplineMoveState : State<PlayerController>
    {
        private CurvySpline splineRef;
        float distance;

        public SplineMoveState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {

            owner.locomotion.SetPosition(owner.splineMovedata.splineData, owner.transform.position);
            distance = owner.splineMovedata.distance2Start;
            splineRef = owner.splineMovedata.splineData;
            if (!owner.previousIsCounter)
            {
                owner.animator.ResetTrigger("ExitSlide");
                owner.animator.Play("Slide", 5, 0f);
            }
            else
            {
                owner.animator.Play("Fall", 1);
            }
            owner.ignoreUpdateAnimationSpeed = true;
        }

        public override void Update()
        {
            if (owner.locomotion.CurrentSpline != splineRef)
            {
                owner.HandleJumpEnd();
            }

            var speed = owner.locomotion.CurrentSpline.InterpolateMetadata<HeightMetaData, float>(owner.locomotion.CurrentTF);
            owner.MoveSpeed = speed;

        }

        public override void OnExit()
        {
            owner.SetMoveAnimationSpeed(0f);
            if (!owner.previousIsCounter)
            {
                owner.animator.Play("Null", 5);
            }
            else
            {
                owner.animator.Play("Null", 1);
            }
            owner.previousIsCounter = false;
            owner.ignoreUpdateAnimationSpeed = false;
            owner.calculatedDistance = distance;
        }
    }

    /// <summary>
    /// Bumper jump along a spline. Each frame it moves the spline position forward by the metadata
    /// speed, clamped at the end. The world height change becomes jumpMovement, and the forward
    /// progress over the frame becomes MoveSpeed, capped at three times the base speed. The foot
    /// sensor is armed once the path starts going down.
    /// </summary>
    private class SplineJumpState : State<PlayerController>
    {

        private bool fallFlag;

        float lastHeight;
        public SplineJumpState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            fallFlag = false;
            owner.jumpConfig.jumpStartHeight = owner.transform.position.y;
            owner.jumpConfig.jumpMovement = 0f;
            owner.animator.Play("BumperJump", 1, 0f);
            owner.animator.ResetTrigger("StartFall");
            owner.animator.ResetTrigger("ExitFall");
            lastHeight = 0f;
            var splineData = owner.splineMovedata.splineData;
            var startSeg = splineData.ControlPoints[0];
            var endSeg = splineData.ControlPoints[splineData.ControlPointCount - 1];

            var targetDir = endSeg.transform.position - startSeg.transform.position;
            owner.splineMovedata.direction = 1;
            owner.applyJumpMovement = true;
            owner.ignoreUpdateAnimationSpeed = true;
            owner.disableEdgeAnimation = true;

        }

        public override void OnExit()
        {
            owner.ResetPendingMove();
            owner.animator.ResetTrigger("StartFall");
            owner.animator.SetTrigger("ExitFall");
            owner.SetMoveAnimationSpeed(0f);



            if (!owner.splineMovedata.disableRoll)
            {
                owner.animator.Play("Jump_Land", 2);
            }
            owner.splineMovedata.ResetSplineTF();
            owner.applyJumpMovement = false;
            owner.ignoreUpdateAnimationSpeed = false;
            owner.disableEdgeAnimation = false;
        }

        public override void Update()
        {
            var splineData = owner.splineMovedata.splineData;
            var splineMoveData = owner.splineMovedata;

            var speed = splineData.InterpolateMetadata<HeightMetaData, float>(splineMoveData.tf);
            var distance = speed * Time.deltaTime;



            var worldPosition = splineData.MoveBy(ref splineMoveData.tf,
                ref splineMoveData.direction,
                distance, CurvyClamping.Clamp);

            worldPosition = splineData.transform.TransformPoint(worldPosition);
            var accumulatedHeight = worldPosition.y;
            var distancez = worldPosition.z - owner.transform.position.z;

            // Skipped on near-zero frames to avoid dividing by almost nothing.
            if (!MathUtility.Approximately(Time.deltaTime, 0f, 0.001f))
            {
                owner.MoveSpeed = Mathf.Clamp(distancez / Time.deltaTime, 0f , 3 * owner.moveSpeedBackup) ;
            }

            owner.jumpConfig.jumpMovement = accumulatedHeight - lastHeight;
            lastHeight = accumulatedHeight;

            if (owner.jumpConfig.jumpMovement < 0f && !fallFlag)
            {
                owner.footSensor.SetEnable(true);
                owner.touchGround = false;
                fallFlag = true;
            }

            // Clamping makes tf exactly 1 at the end of the spline; a queued spline move is then
            // started with force, otherwise the jump ends.
            if (splineMoveData.tf == 1f)
            {
                if (owner.pendingSplineMove != null)
                {
                    owner.DoSplineMove(owner.pendingSplineMove, true);
                }
                else
                {
                    owner.HandleJumpEnd();
                }
            }
        }
    }

    /// <summary>
    /// Falling with ordinary gravity; eases the wall-run offset to 0 and returns to Idle when the
    /// controller is grounded. Speed updates are paused while falling.
    /// </summary>
    class FallState : State<PlayerController>
    {
        public FallState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.animator.SetTrigger("StartFall");
            owner.animator.ResetTrigger("ExitFall");
            owner.ignoreUpdateMoveSpeed = true;
        }

        public override void OnExit()
        {
            owner.animator.ResetTrigger("StartFall");
            owner.animator.SetTrigger("ExitFall");
            owner.ignoreUpdateMoveSpeed = false;
        }

        public override void Update()
        {
            var wallRunConfig = owner.wallRunConfig;

            if (!MathUtility.Approximately(wallRunConfig.horizontalOffset, 0, 0.001f))
            {
                wallRunConfig.horizontalOffset = Mathf.Lerp(wallRunConfig.horizontalOffset, 0f, wallRunConfig.smoothSpeed * Time.deltaTime);
            }
            else
            {
                wallRunConfig.horizontalOffset = 0;
            }


            if (owner.characterController.isGrounded)
            {
                hsm.ChangeState("IdleState", true);
            }
        }
    }

    /// <summary>
    /// Slam toward the ground with the foot sensor armed; on a stable landing it turns into a
    /// slide.
    /// </summary>
    private class ImpactState : State<PlayerController>
    {
        public ImpactState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.touchGround = false;
            owner.footSensor.SetEnable(true);
            owner.animator.ResetTrigger("JumpEnd");
            owner.animator.SetTrigger("JumpDown");
        }

        public override void OnExit()
        {
            owner.footSensor.SetEnable(false);
            owner.animator.SetTrigger("JumpEnd");
        }

        public override void Update()
        {

            if (owner.IsGrounded)
            {
                hsm.ChangeState("SlideState", true);
            }

        }
    }


    /// <summary>
    /// Taunt pose with movement off and boss battle items shown; it only leaves when another state
    /// is requested.
    /// </summary>
    private class TauntState : State<PlayerController>
    {
        Timer timer;
        public TauntState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.dizzyBattleConfig.tauntDuration, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.animator.Play("Idle", 0);
            owner.disableLocomotion = true;
            owner.customization.SetEnableBossBattleItem(true);
        }

        public override void Update()
        {
            timer.Update();

        }

        public override void OnExit()
        {
            owner.disableLocomotion = false;
            owner.customization.SetEnableBossBattleItem(false);
        }
    }

    /// <summary>
    /// Snaps toward the centre lane and runs at boost speed with speed easing paused until the
    /// dizzy battle state is left.
    /// </summary>
    private class PrepareDizzyBattleState : State<PlayerController>
    {

        public PrepareDizzyBattleState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.AutoSnapToCenter();
            owner.ResetAnimator();
            owner.MoveSpeed = owner.moveConfig.boostMoveSpeed;
            owner.ignoreUpdateMoveSpeed = true;
        }

        public override void OnExit()
        {
            owner.MoveSpeed = owner.moveSpeedBackup;
            owner.ignoreUpdateMoveSpeed = false;
        }
    }

    /// <summary>
    /// Glide presentation: glide loop, speed lines and glide effect, undone on exit.
    /// </summary>
    private class GlideState : State<PlayerController>
    {
        public GlideState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {

        }
        public override void OnEnter()
        {
            owner.animator.Play("Glide", 0, 0f);
            owner.ResetAnimator();

            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().StartScreenEffect("Speedline", true);
            }
            owner.normalGlideFx.PlayFx(true);
            if (GameAudioManager.GetInstance())
            {
            }
        }

        public override void OnExit()
        {
            owner.animator.Play("Run", 0, 0f);
            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().StartScreenEffect("Speedline", false);
            }
            owner.normalGlideFx.PlayFx(false);
            if (GameAudioManager.GetInstance())
            {
            }
        }

        public override void Update()
        {

        }
    }
    /// <summary>
    /// Speed zone state. Each frame it applies the zone speed stored by StartSpeedUp. During a boss
    /// acceleration it also snaps to the centre and returns to Idle after
    /// bossBattleAccelerationTime. Exiting stops the zone attack and effects and releases the speed
    /// lines.
    /// </summary>
    private class SpecialMoveState : State<PlayerController>
    {
        private Timer timer;

        public SpecialMoveState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.bossBattleAccelerationTime, false);
        }

        public override void OnEnter()
        {

            owner.ResetAnimator();
            owner.ignoreUpdateMoveSpeed = true;
            if (owner.InBossBattleAcceleration)
            {
                owner.AutoSnapToCenter();
                timer.Reset();
            }
        }

        public override void Update()
        {
            owner.MoveSpeed = owner.moveConfig.accelerationZoneSpeed;

            if (owner.InBossBattleAcceleration)
            {
                timer.Update();
                if (timer.IsEnd)
                {
                    hsm.ChangeState("IdleState", true);
                    owner.isBossBattleAcceleration = false;
                    owner.ClearInput();
                }
            }
        }

        public override void OnExit()
        {
            owner.ignoreUpdateMoveSpeed = false;
            if (owner.boostFx)
            {
                owner.boostFx.gameObject.SetActive(false);
                owner.boostFx.Stop();
            }

            owner.disableEdgeAnimation = false;
            owner.isBossBattleAcceleration = false;
            owner.boostController.EnableAccelerationZoneAttack(false, GenericAttackType.AccelerationAttack);
            ParticleSystem speedLine = CameraEffectManager.GetInstance() ? CameraEffectManager.GetInstance().GetSpeedLine() : null;
            if (speedLine)
            {
                AutoReleaseGameObject releasable = speedLine.GetComponent<AutoReleaseGameObject>();
                if (releasable)
                {
                    releasable.StartRelease();
                }
            }
        }
    }

    /// <summary>
    /// Holds the player still while waiting for the player's revive choice.
    /// </summary>
    private class WaittingReviveState : State<PlayerController>
    {
        public WaittingReviveState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.disableLocomotion = true;
            owner.MoveSpeed = 0f;
        }

        public override void OnExit()
        {
            owner.MoveSpeed = owner.moveSpeedBackup;
            owner.disableLocomotion = false;
            owner.ResetAnimator();
        }
    }

    /// <summary>
    /// In-place revive animation: the body stays still for reviveDuration, then goes to a pending
    /// dizzy battle, Idle or Fall. Exiting restores the base speed and clears input.
    /// </summary>
    private class RevivingShowState : State<PlayerController>
    {
        private Timer timer;
        public RevivingShowState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.reviveDuration, false);
        }

        public override void OnEnter()
        {
            owner.disableLocomotion = true;
            timer.Reset();
            owner.locomotion.gameObject.SetActive(true);
            owner.animator.SetFloat(SpeedTimeScale, 1f);
            owner.animator.Play("Resurrection", 6);
        }

        public override void Update()
        {
            timer.Update();
            owner.MoveSpeed = 0f;
            if (timer.IsEnd)
            {
                if (owner.pendingPrepareDizzyBattle)
                {
                    hsm.ChangeState("PrepareDizzyBattleState", true);
                    owner.pendingPrepareDizzyBattle = false;
                    return;
                }

                if (owner.characterController.isGrounded)
                {
                    hsm.ChangeState("IdleState", true);
                }
                else
                {
                    hsm.ChangeState("FallState", true);
                }
            }
        }

        public override void OnExit()
        {
            owner.disableLocomotion = false;
            owner.isDead = false;
            owner.ClearInput();
            owner.ResetAnimator();
            owner.MoveSpeed = owner.moveSpeedBackup;
            owner.UpdateRunAnimationSpeed(true);
        }
    }

    /// <summary>
    /// Revive that moves the player: to the preset safe segment if one exists, otherwise to the
    /// nearest safe point found on the current or obstacle-provided spline. After reviveDuration it
    /// goes on like RevivingShowState.
    /// </summary>
    private class RevivingState : State<PlayerController>
    {
        private Timer timer;
        private Vector3 start;
        public RevivingState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.reviveDuration, false);
        }

        public override void OnEnter()
        {
            owner.disableLocomotion = true;

            timer.Reset();
            owner.locomotion.gameObject.SetActive(true);
            owner.animator.SetFloat(SpeedTimeScale, 1f);
            owner.animator.Play("Resurrection", 6);
            if (owner.safeSegment)
            {
                ReviveOnPreConfigPoint();
            }
            else
            {
                NormalRevive();
            }

            if (ChunkManager.Instance)
            {
                ChunkManager.Instance.ResetPlayerDistance();
            }
            owner.OnSwitchEnd();
        }

        /// <summary>
        /// Adds the distance to the safe segment to the running total, rebuilds locomotion on its
        /// spline, and places the body 2 units above it, plus any height the player was above it.
        /// Being 3 units above the segment puts the body 5 above it.
        /// </summary>
        private void ReviveOnPreConfigPoint()
        {
            var safeSegment = owner.safeSegment;
            var totalDistance = CurvySplineHelper.GetDistanceByPositionOnSafePoint(owner.transform.position, safeSegment);
            owner.calculatedDistance += totalDistance;
            var addationalHeight = 0f;
            if (safeSegment.transform.position.y < owner.transform.position.y)
            {
                addationalHeight = owner.transform.position.y - safeSegment.transform.position.y;
            }

            owner.locomotion.InitWithoutRotationReset(safeSegment.Spline, safeSegment.transform.position);

            owner.locomotion.UpdateLocomotion();
            owner.locomotion.UpdateLocomotion();
            owner.MoveSpeed = 0f;
            owner.transform.position = safeSegment.transform.position + new Vector3(0f, 2f + addationalHeight, 0f);
            var laneSegment = owner.safeSegment.GetComponent<LaneSegment>();
            owner.locomotion.UpdateCurrentLaneSegment(laneSegment);
            owner.safeSegment = null;
            RunnerCamera.Instance.SnapToTarget();
        }

        /// <summary>
        /// Searches for a safe segment in reviveDirection, passing 10 as the last argument. With
        /// none found the player is revived where they are; otherwise the distance is added and the
        /// body is placed above the segment as in ReviveOnPreConfigPoint.
        /// </summary>
        private void NormalRevive()
        {
            var distance = 0f;
            var currentSpline = owner.overrideReviveSpline ? owner.overrideReviveSpline : owner.locomotion.CurrentSpline;
            SafeSegment nearestSafeSegment = CurvySplineHelper.GetSafeSegment(currentSpline, owner.transform.position, out distance, owner.reviveDirection, 10);
            if (nearestSafeSegment == null)
            {
                owner.MoveSpeed = 0f;

                owner.locomotion.InitWithoutRotationReset(owner.locomotion.CurrentSpline, owner.transform.position);
                owner.locomotion.UpdateLocomotion();
                owner.locomotion.UpdateLocomotion();

                owner.MoveSpeed = 0f;
            }
            else
            {
                owner.calculatedDistance += distance;
                var addationalHeight = 0f;
                if (nearestSafeSegment.transform.position.y < owner.transform.position.y)
                {
                    addationalHeight = owner.transform.position.y - nearestSafeSegment.transform.position.y;
                }

                CurvySpline spline;
                spline = nearestSafeSegment.GetComponent<CurvySplineSegment>().Spline;
                owner.MoveSpeed = 0f;
                owner.locomotion.InitWithoutRotationReset(spline, nearestSafeSegment.transform.position);
                owner.locomotion.UpdateLocomotion();
                var laneSegment = nearestSafeSegment.GetComponent<LaneSegment>();
                owner.locomotion.UpdateCurrentLaneSegment(laneSegment);
                owner.transform.position = nearestSafeSegment.transform.position + new Vector3(0f, 2f + addationalHeight, 0f);
                RunnerCamera.Instance.SnapToTarget();
            }
        }

        public override void Update()
        {
            timer.Update();
            owner.MoveSpeed = 0f;
            if (timer.IsEnd)
            {
                if (owner.pendingPrepareDizzyBattle)
                {
                    hsm.ChangeState("PrepareDizzyBattleState", true);
                    owner.pendingPrepareDizzyBattle = false;
                    return;
                }

                if (owner.characterController.isGrounded)
                {
                    hsm.ChangeState("IdleState", true);
                }
                else
                {
                    hsm.ChangeState("FallState", true);
                }
            }
        }

        /// <summary>
        /// Finishes the revive. If HP is still zero it is restored here, and either the automatic
        /// revive completes or the pending prop effect and a 5 second magnet are applied. Flags,
        /// input and animation speed are then reset.
        /// </summary>
        public override void OnExit()
        {
            owner.disableLocomotion = false;
            owner.overrideReviveSpline = null;
            owner.isDead = false;
            owner.reviveWithSafePoint = false;
            if (owner.attributeConfig.HP <= 0)
            {
                owner.attributeConfig.Reset();
                ItemEffectManager itemEffectManager = ItemEffectManager.Instance;

                if (owner.hasReviveAbility && owner.autoRevive)
                {
                    var fullOfPetHp = BagManager.Instance.CurrentPetItem != null ? BagManager.Instance.CurrentPetItem.PetSkillModel.CoolDownTime : 1f;
                    owner.attributeConfig.ResetWithHP(fullOfPetHp);
                    owner.petSkillFx.PlayFx(true);
                    owner.DoAutoRevive();
                }
                else if (itemEffectManager != null && owner.pendingProp != null)
                {
                    var baseEffect = ItemEffectManager.Instance.AddEffect(owner.pendingProp.effectName, EffectDisplayType.None, false);
                    if (baseEffect)
                    {
                        baseEffect.ModifyDuration(owner.pendingProp.duration);
                    }
                    var effect = ItemEffectManager.Instance.AddEffect(EffectType.MagnetEffect.ToString(), EffectDisplayType.Collected, true);
                    IParaModifiable iParaModifiable = effect as IParaModifiable;
                    if (iParaModifiable != null)
                    {
                        iParaModifiable.ModifyDuration(5f);
                    }
                }
            }

            owner.ClearInput();
            owner.ResetAnimator();
            owner.MoveSpeed = owner.moveSpeedBackup;
            owner.UpdateRunAnimationSpeed(true);
        }
    }

    /// <summary>
    /// Win sequence: the camera and audio change, the player snaps to the centre, and input is
    /// disabled. The player runs at base speed until passing the goal effect (or at once with
    /// none). After victoryDuration, once not switching lanes, the victory animation plays, the pet
    /// turns to face the camera, and the goal zone is reported.
    /// </summary>
    private class VictoryState : State<PlayerController>
    {
        private Timer timer;
        private bool animationPlayed;
        private bool reachGoal;
        public VictoryState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.victoryDuration, true);
        }

        public override void OnEnter()
        {
            owner.disableLocomotion = false;

            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().ResumeCameraImmediately();
                CameraEffectManager.GetInstance().StartEffect("RotateCameraEffect", owner.victoryCameraArgs);
            }
            animationPlayed = false;
            owner.goalZoneScaleController.EnableTimeScale(true);
            owner.AutoSnapToCenter();
            GameInput.Instance.EnableInput = false;
            var audioManager = GameAudioManager.GetInstance();
            if (audioManager)
            {
                audioManager.FadeAudio(owner.victoryAudioFade, AudioName.Level_BGM, AudioName.Celebrate);
            }

            switch (BagManager.Instance.CurrentCharacterItem.CharacterType)
            {
                case CharacterEnum.None:
                    break;
                case CharacterEnum.RedDragon:
                    audioManager.PlaySingleAudio(AudioName.FireWin);
                    break;
                case CharacterEnum.EarthDragon:
                    audioManager.PlaySingleAudio(AudioName.EarthWin);
                    break;
                case CharacterEnum.GoldDragon:
                    break;
                case CharacterEnum.WoodDragon:
                    break;
                case CharacterEnum.WaterDragon:
                    break;
                case CharacterEnum.LightDragon:
                    audioManager.PlaySingleAudio(AudioName.LightWin);
                    break;
                default:
                    break;
            }


            if (GameGUIInstance.Instance)
            {
                GameGUIInstance.Instance.SetEnableBattleTargets(false);
            }
            owner.MoveSpeed = owner.MoveSpeedBake;
            if (owner.victoryFx)
            {
                reachGoal = false;
            }
            else
            {
                reachGoal = true;
            }
        }

        public override void Update()
        {
            timer.Update();

            if (owner.victoryFx)
            {
                if (owner.victoryFx.transform.position.z <= owner.transform.position.z)
                {
                    reachGoal = true;
                    owner.MoveSpeed = 0f;
                }
            }

            if (timer.IsEnd && !animationPlayed && !owner.locomotion.IsSwitching && reachGoal)
            {
                owner.disableLocomotion = true;
                animationPlayed = true;
                owner.animator.SetTrigger("Victory");
                // Change direction
                if (owner.customization.currentPet != null)
                {
                    owner.customization.currentPet.transform.forward = -owner.transform.forward;
                }
                owner.victoryFx.PlayFx(true);
                TaskViewModel.Instance.EnterGoalZone();
            }
        }

        public override void OnExit()
        {
            owner.disableLocomotion = false;
            GameInput.Instance.EnableInput = true;
        }
    }

    /// <summary>
    /// Lift-off before flying: flying height rises from 0 to flyingMaxHeight and the engine effect
    /// slides between the two fxOffset values over prepareDuration, with input off; then
    /// FlyingState starts.
    /// </summary>
    private class PrepareFlyState : State<PlayerController>
    {
        private Timer timer;
        public PrepareFlyState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.engineConfig.prepareDuration, false);
        }

        public override void OnEnter()
        {
            owner.animator.SetTrigger("StartFly");
            timer.Reset();

            var characterTransform = owner.customization.currentCharacter.transform;
            characterTransform.localPosition = Vector3.zero;
            characterTransform.localRotation = Quaternion.identity;
            characterTransform.localScale = Vector3.one;

            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().StartScreenEffect("Speedline", true);
            }
            owner.ignoreUpdateAnimationSpeed = true;
            GameInput.Instance.EnableInput = false;
        }

        public override void OnExit()
        {
            owner.ignoreUpdateAnimationSpeed = false;
            GameInput.Instance.EnableInput = true;
        }

        public override void Update()
        {
            timer.Update();
            var normalized = timer.NormalizedTime;
            owner.engineConfig.flyingHeight = Mathf.Lerp(0f, owner.engineConfig.flyingMaxHeight, normalized);
            var engineFxPosition = owner.engineFx.localPosition;
            engineFxPosition.z = Mathf.Lerp(owner.engineConfig.fxOffset.x, owner.engineConfig.fxOffset.y, normalized);
            owner.engineFx.localPosition = engineFxPosition;
            if (timer.IsEnd)
            {
                hsm.ChangeState("FlyingState", true);
            }
        }

    }

    /// <summary>
    /// Rocket flight at a fixed speed with speed and animation updates paused; exiting re-parents
    /// the character under the customization root and restores speed.
    /// </summary>
    private class FlyingState : State<PlayerController>
    {
        public FlyingState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.MoveSpeed = owner.engineConfig.flyEngineMoveSpeed;
            owner.ignoreUpdateMoveSpeed = true;
            owner.ignoreUpdateAnimationSpeed = true;
        }

        public override void OnExit()
        {
            owner.ignoreUpdateMoveSpeed = false;
            owner.ignoreUpdateAnimationSpeed = false;
            owner.currentEngineAnimator = null;
            var characterTransform = owner.customization.currentCharacter.transform;
            characterTransform.parent = owner.customization.transform;
            characterTransform.localPosition = Vector3.zero;
            characterTransform.localRotation = Quaternion.identity;
            characterTransform.localScale = Vector3.one;
            owner.MoveSpeed = owner.moveSpeedBackup;
            owner.SetMoveAnimationSpeed(0f);

            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().StartScreenEffect("Speedline", false);
            }
        }
    }

    /// <summary>
    /// Boss counter minigame. Movement is off, and each correct tap from the counter controller
    /// runs Attack. The player and enemy animators are stepped by hand with unscaled time, and with
    /// zero time while the level is paused.
    /// </summary>
    private class BossCounterState : State<PlayerController>
    {
        int perfectExplodeCoin;

        ICounterHurtSupport enemy;
        Timer coinExplodeSpan;

        public BossCounterState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            // Limits coin bursts to one per 0.25 s.
            coinExplodeSpan = new Timer(0.25f, true);
        }

        public override void OnEnter()
        {
            owner.MoveSpeed = owner.moveConfig.counterMoveSpeed;
            owner.disableLocomotion = true;
            owner.ResetAnimator();
            owner.counterController.OnCorrectInput += Attack;
            InputGuiderHint.Instance.EnableSingleTapHint = true;
            var enemyTarget = owner.counterController.target;
            enemy = null;
            if (enemyTarget != null && enemyTarget is ICounterHurtSupport)
            {
                enemy = enemyTarget as ICounterHurtSupport;
            }

            if (CameraEffectManager.GetInstance() && enemy != null && enemy.NeedRotateCamera)
            {
                CameraEffectManager.GetInstance().StartEffect("RotateCameraEffect", owner.counterController.bossCounterArgs);
            }
        }

        public override void Update()
        {
            var levelStateMachine = LevelStateMachine.GetInstance();
            var deltaTime = levelStateMachine && levelStateMachine.IsPaused ? 0f : Time.unscaledDeltaTime;

            owner.animator.Update(deltaTime);
            coinExplodeSpan.Update();
            if (enemy != null)
            {
                enemy.UpdateAnimator(deltaTime);
            }
        }

        public override void OnExit()
        {
            owner.counterController.OnCorrectInput -= Attack;
            owner.disableLocomotion = false;
            owner.MoveSpeed = owner.moveSpeedBackup;

            owner.disableLocomotion = false;

            owner.SetMoveAnimationSpeed(0f);

            owner.animator.Play("Null", 5);

            owner.previousIsCounter = true;
            InputGuiderHint.Instance.EnableSingleTapHint = false;
            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().StartResumeCamera();
            }

            owner.ClearInput();
        }

        // For multiple click menus
        internal void Attack(int correctInput, int maxCount)
        {
            // The first correct tap always bursts coins; later ones only once the 0.25 s span has
            // passed.
            if (enemy != null && (coinExplodeSpan.IsEnd || correctInput == 1))
            {
                enemy.DoCoinExplode();
                coinExplodeSpan.Reset();
            }

            Animator animator = owner.animator;
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(5);

            if (stateInfo.tagHash != BossCounterAttackTagHash)
            {
                animator.SetTrigger("StartDizzyBattle");
            }
            if (enemy != null)
            {
                var audioManager = GameAudioManager.GetInstance();
                if (audioManager)
                {
                }
                enemy.PlayCounterHurtAnimation();
            }
        }
    }

    /// <summary>
    /// Blends speed from the counter speed back to the base speed over the exit delay, then returns
    /// to Idle. With counter speed 5, base 15 and half the time gone, the speed is 10.
    /// </summary>
    private class BossCounterExitState : State<PlayerController>
    {
        Timer timer;
        public BossCounterExitState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.counterController.delayExitBossCounterDuration, true);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.MoveSpeed = owner.moveConfig.counterMoveSpeed;

            owner.ignoreUpdateMoveSpeed = true;
        }

        public override void Update()
        {
            timer.Update();
            owner.MoveSpeed = Mathf.Lerp(owner.moveConfig.counterMoveSpeed, owner.moveSpeedBackup, timer.NormalizedTime);
            if (timer.IsEnd)
            {
                hsm.ChangeState("IdleState", true);
            }
        }

        public override void OnExit()
        {
            owner.MoveSpeed = owner.moveSpeedBackup;
            owner.ignoreUpdateMoveSpeed = false;
            owner.ClearInput();
        }
    }

    /// <summary>
    /// Regular counter. The player holds at counter speed until the exit flag is raised, then
    /// counts down counterAttackDuration while the animation slows from range.y to range.x, and
    /// finally returns to the spline move or Idle. Non-counter-enemy targets take damage on exit.
    /// </summary>
    private class CounterState : State<PlayerController>
    {
        internal bool exitFlag;
        private float timer;

        public CounterState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.MoveSpeed = owner.moveConfig.counterMoveSpeed;
            exitFlag = false;
            owner.disableLocomotion = true;

            timer = owner.counterAttackDuration;

            owner.ResetAnimator();
            if (hsm.PreviousStateName != "PrepareDizzyBattleState")
            {
                owner.animator.Play("Atk_Jump_Down", 5);
            }

            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().StartEffect("RotateCameraEffect", owner.counterController.flyingCounterArgs);
            }

            //Process counter attack
            owner.counterController.OnCorrectInput += Attack;
        }

        public override void OnExit()
        {

            owner.disableLocomotion = false;
            owner.MoveSpeed = owner.moveSpeedBackup;

            owner.disableLocomotion = false;

            owner.SetMoveAnimationSpeed(0f);

            owner.animator.Play("Null", 5);

            owner.previousIsCounter = true;

            if (CameraEffectManager.GetInstance() && !owner.IsDead)
            {
                CameraEffectManager.GetInstance().StartResumeCamera();
            }

            owner.animator.SetFloat("AnimationSpeed", 1f);

            if (!(owner.counterController.target is CounterEnemy))
            {
                owner.counterController.DamageTarget();
            }
            owner.counterController.OnCorrectInput -= Attack;
        }




        public override void Update()
        {
            if (!exitFlag)
            {
                return;
            }

            if (exitFlag)
            {
                timer -= Time.deltaTime;
                // The fraction left falls from 1 to 0, so the speed starts at range.y; with range
                // (0.5, 1) and half the time left it is 0.75.
                var normalized = Mathf.Clamp01(timer / owner.counterAttackDuration);
                Vector2 range = owner.counterController.animationSpeedRange;
                var speed = Mathf.Lerp(range.x, range.y, normalized);

                owner.animator.SetFloat("AnimationSpeed", speed);

                var levelStateMachine = LevelStateMachine.GetInstance();
                var deltaTime = levelStateMachine && levelStateMachine.IsPaused ? 0f : Time.unscaledDeltaTime;

                owner.animator.Update(deltaTime);
                if (timer < 0f)
                {
                    if (hsm.PreviousStateName == "SplineMoveState")
                    {
                        hsm.ChangeState("SplineMoveState", true);
                    }
                    else
                    {
                        hsm.ChangeState("IdleState", true);
                    }
                }
            }
        }

        // For multiple click menus
        internal void Attack(int correctInput, int maxCount)
        {
            if (correctInput < maxCount)
            {
                return;
            }
            owner.animator.SetTrigger("CounterAttack");
        }
    }

    /// <summary>
    /// Spring run with idle and jump children. Entering runs at the base speed with the engine
    /// shown and speed and animation updates paused; exiting restores the base speed and hides the
    /// engine.
    /// </summary>
    private class SpringRunState : CompositeState<PlayerController>
    {
        public SpringRunState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            var childStates = new List<IState>();
            childStates.Add(new SpringIdleState(owner, hsm));
            childStates.Add(new SpringJumpState(owner, hsm));
            Init(childStates, "SpringIdleState");
        }

        public override void OnEnter()
        {
            owner.MoveSpeed = owner.baseMoveSpeed;
            owner.StartSpringRun(true);
            base.OnEnter();
            owner.ignoreUpdateMoveSpeed = true;
            owner.ignoreUpdateAnimationSpeed = true;
        }

        public override void OnExit()
        {
            owner.MoveSpeed = owner.MoveSpeedBake;
            base.OnExit();
            owner.StartSpringRun(false);
            owner.ignoreUpdateMoveSpeed = false;
            owner.ignoreUpdateAnimationSpeed = false;
        }

        public override void Update()
        {
            base.Update();
        }
    }

    /// <summary>
    /// Running on the spring: plays the spring move on the character and engine and resets the
    /// switch count.
    /// </summary>
    private class SpringIdleState : State<PlayerController>
    {
        public SpringIdleState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.animator.SetBool("SpringMove", true);
            owner.animator.Play("SpringMove", 0);
            owner.currentEngineAnimator.Play("Move", 0);
            owner.switchCount = 0;
        }

        public override void OnExit()
        {
            owner.animator.SetBool("SpringMove", false);
        }
    }

    /// <summary>
    /// Death from a failed counter: the body sinks at downSpeed while the camera looks at it, then
    /// Dead() runs after the configured duration.
    /// </summary>
    private class CounterDeadState : State<PlayerController>
    {
        private Timer timer;
        Transform camera;
        public CounterDeadState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.counterDeadConfig.duration, false);
        }

        public override void OnEnter()
        {
            owner.disableLocomotion = true;
            owner.animator.SetTrigger("CounterDead");
            if (camera == null)
            {
                camera = RunnerCamera.Instance.GetComponentInChildren<Camera>().transform;
            }
            timer.Reset();
        }

        public override void Update()
        {

            timer.Update();
            var counterDeadConfig = owner.counterDeadConfig;
            var motion = new Vector3(0, counterDeadConfig.downSpeed * Time.deltaTime, 0);
            owner.characterController.Move(motion);
            camera.LookAt(owner.transform.position);
            if (timer.IsEnd)
            {
                owner.Dead();
            }
        }

        public override void OnExit()
        {
            owner.disableLocomotion = false;
        }
    }

    /// <summary>
    /// Spring jump: same curve-driven height as JumpState at twice the jump height, landing back in
    /// the spring idle child once the foot sensor is armed and the body is grounded, or when the
    /// timer ends.
    /// </summary>
    private class SpringJumpState : State<PlayerController>
    {
        private Timer timer;
        private bool fallFlag;
        float lastHeight;
        public SpringJumpState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.jumpConfig.jumpTime, false);
        }

        public override void OnEnter()
        {
            owner.animator.Play("SpringJump", 1);
            owner.currentEngineAnimator.Play("Jump", 0);
            timer.Reset();
            var jumpConfig = owner.jumpConfig;
            jumpConfig.jumpStartHeight = owner.transform.position.y;
            jumpConfig.jumpMovement = 0f;
            fallFlag = false;
            lastHeight = 0f;
            owner.footSensor.SetEnable(false);

            owner.applyJumpMovement = true;
            if (GameAudioManager.GetInstance())
            {
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Bumper);
            }
        }

        public override void OnExit()
        {
            owner.footSensor.SetEnable(false);
            owner.ResetPendingMove();
            owner.animator.Play("Null", 1);

            owner.applyJumpMovement = false;
            ParticleSystemPlayHelper.PlayFx(owner.springJumplandedFx, true);
        }

        public override void Update()
        {
            timer.Update();
            var normalizedTime = timer.NormalizedTime;
            float height = owner.jumpConfig.curve.Evaluate(normalizedTime) * owner.jumpConfig.height * 2;
            owner.jumpConfig.jumpMovement = height - lastHeight;
            lastHeight = height;


            if (timer.NormalizedExceed(owner.jumpConfig.upPercentage) && !fallFlag)
            {
                owner.footSensor.SetEnable(true);
                owner.touchGround = false;
                fallFlag = true;
            }

            if (fallFlag && owner.characterController.isGrounded)
            {
                hsm.ChangeState("SpringRunState::SpringIdleState", true);
            }

            if (timer.IsEnd)
            {
                hsm.ChangeState("SpringRunState::SpringIdleState", true);
            }
        }
    }
    /// <summary>
    /// Character skill state that lasts the mecha skill's duration. If it is left before the timer
    /// ends, the skill is cancelled on exit; a skill that runs to the end is left to finish on its
    /// own.
    /// </summary>
    public class SkillState : State<PlayerController>
    {
        public Timer timer;
        bool forceCancel;

        public SkillState(PlayerController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(1f, false);
        }

        public override void OnEnter()
        {
            var characterSkill = owner.skillManager.mechaSkill;
            if (characterSkill == null)
            {
                Debug.LogError("Invalid Character Skill");
            }
            timer.Duration = characterSkill.skillDuration;

            timer.Reset();

            owner.ResetAnimator();
            if (owner.customization.customer.mechaSkillContinous)
            {
                owner.animator.SetTrigger("StartSkill");
            }

            forceCancel = true;
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                forceCancel = false;
                owner.HandleJumpEnd();
            }
        }

        public override void OnExit()
        {
            var characterSkill = owner.skillManager.mechaSkill;
            if (characterSkill == null)
            {
                Debug.LogError("Invalid Character Skill");
            }
            owner.animator.SetTrigger("EndSkill");


            if (forceCancel)
            {
                characterSkill.CancelSkill();
            }

        }
    }
    #endregion

    #region Revive
    /// <summary>
    /// Tracks revives for the quick-revive rule. The count goes up on each normal revive and its
    /// window timer restarts. The timer only ticks while alive because Update skips it during death
    /// states.
    /// </summary>
    public class ReviveController
    {
        int maxReviveCount;
        int currentReviveCount;
        Timer timer;

        public ReviveController(int _maxReviveCount, float duration)
        {
            maxReviveCount = _maxReviveCount;
            timer = new Timer(duration, false);
        }

        public void AddReiveCount()
        {
            currentReviveCount++;
            timer.Reset();
        }

        public void Update()
        {
            timer.Update();
        }

        public void ResetTimer()
        {
            timer.Reset();
        }

        public void Reset()
        {
            currentReviveCount = 0;
            timer.Reset();
        }

        /// <summary>
        /// True while fewer than maxReviveCount revives have been used.
        /// </summary>
        public bool CheckReviveCountValid()
        {
            return currentReviveCount < maxReviveCount;
        }

        /// <summary>
        /// Quick revive applies only after at least one earlier revive, under the cap, and before
        /// the window runs out. With max 4 and span 4, the first death never qualifies; dying again
        /// within 4 s of running after a revive does.
        /// </summary>
        public bool CheckCanRevive()
        {
            return currentReviveCount < maxReviveCount && !timer.IsEnd && currentReviveCount > 0;
        }
    }
    #endregion

    #region CharacterFlickerController

    /// <summary>
    /// Drives the animator's flicker triggers for invincibility windows.
    /// </summary>
    public class CharacterFlickerController
    {
        PlayerController owner;
        bool flickerEnabed;
        Timer flickerTimer;

        public CharacterFlickerController(PlayerController p_owner)
        {
            owner = p_owner;
            flickerEnabed = false;
        }

        /// <summary>
        /// A shorter flicker does not cut an active one short: with 1.5 s left, a request for 0.5 s
        /// is ignored, while one for 2 s restarts the flicker.
        /// </summary>
        public void StartFlicker(float duration)
        {
            if (flickerEnabed && flickerTimer.RemainTime > duration)
            {
                return;
            }

            flickerEnabed = true;
            flickerTimer = new Timer(duration, false);
            owner.animator.ResetTrigger("EndFlicker");
            owner.animator.SetTrigger("StartFlicker");
        }

        public void OnUpdate()
        {
            if (!flickerEnabed)
            {
                return;
            }
            flickerTimer.Update();
            if (flickerTimer.IsEnd)
            {
                EndFlicker();
            }
        }

        public void EndFlicker()
        {
            owner.animator.ResetTrigger("StartFlicker");
            owner.animator.SetTrigger("EndFlicker");
            flickerEnabed = false;
        }
    }

    #endregion
}
