/*
 * Runs a lane-following boss enemy through a hierarchical state machine that covers idling,
 * drop-in, chasing, three attack families, hurt and escape, and death. Awake registers the states
 * and starts in IdleState, and each Update ticks the machine, the invincibility timer and the lane
 * transform. The caller sets HP and then calls Init (which creates the invincibility timer that
 * Update ticks) and SetupBossEnemy (which fills the per-pattern attack table) before the fight
 * begins. Attack states read tuning values that are copied onto the shared config objects just
 * before each attack, and they all finish through HandleAttackEnd. Damage lowers HP, which
 * refreshes HpFillAmount and raises NotifyPropertyChanged; a fatal hit leads to DeadState, which
 * calls Kill after a timer to recycle the object.
 */
using Gravity.IxvoVia;

using System.Collections.Generic;

using UnityEngine;

using Curvy = FluffyUnderware.Curvy;



/// <summary>
/// The slicing, boss-battle, counter and boss-enemy interfaces all resolve to this one component,
/// which DamageInstance and EnemyInstance return as itself.
/// </summary>
public class PanzerBoss : MonoBehaviour, ISlicableTarget, IBossBattleElement, ISupportCounter, IBossEnemy
{
	// KPI
	public KPIType[] connectTaskType;

	// Game Play
	public LaneLocomotion locomotion;
	public SensorController moveSensor;
	/// <summary>
	/// Optional: DeadState calls Drop only when one is assigned.
	/// </summary>
	public DropController dropController;
	/// <summary>
	/// Only damagePoint is read, and it is copied onto every bullet this boss fires.
	/// </summary>
	public DamageArgs damage;

    // Camera Point
    public Transform[] cameraPoints;
    /// <summary>
    /// Exposed unchanged through CameraFollowPoint, together with cameraPoints through
    /// CameraPoints.
    /// </summary>
    public Transform cameraFollowPoint;

    // Time Scale 
    public TimeScaleController attackTimeScale;
    /// <summary>
    /// PreDeadState enables this on entry and disables it on exit, so it covers only the
    /// preDeadDuration window.
    /// </summary>
    public TimeScaleController deadTimeScale;

    // CameraResearch
    public float cameraHoldTime;
    /// <summary>
    /// SetupBossEnemy overwrites this default with the config's escapeDuration. EscapeState
    /// rebuilds its timer on every entry, so the new value takes effect.
    /// </summary>
    public float escapeTime = 2f;
    /// <summary>
    /// Set once as the locomotion speed when EscapeState is entered.
    /// </summary>
    public float escapeSpeed = 60f;
	/// <summary>
	/// Only reported through TauntDuration; TauntState keeps no timer and does not read it.
	/// </summary>
	public float tauntDuration;

    // Model
    public GameObject bossRoot;
    /// <summary>
    /// Init hides this child while bossRoot stays active, and MoveInState shows it again when the
    /// drop-in starts.
    /// </summary>
    public GameObject modelRoot;

    // Attack
    public JumpAttackConfig jumpAttackConfig;
    /// <summary>
    /// Pattern-specific wave counts, wait time and prefabs are copied in here by
    /// ChooseAttackPattern before SummonState is entered.
    /// </summary>
    public SummonAttackConfig summonAttackConfig;
	public CannonAttackConfig cannonAttackConfig;

	/// <summary>
	/// Hurt handling escapes when hurtCount % escapeCount == 0, and a value of zero turns escaping
	/// off. With 3, the 3rd, 6th and 9th counted hits lead to EscapeState.
	/// </summary>
	public int escapeCount = 3;

	// Recover State
	public Vector2 relaxTime = new Vector2(10f, 20f);

	// Counter Config
	public int counterMaxCount = 10;
	/// <summary>
	/// Reported through CounterTimeSpan, alongside CounterMaxCount and a fixed MultipleTouch input
	/// type.
	/// </summary>
	public float counterTimeSpan = 0.25f;
	
	// Debug
	public bool enableDebug;

	// Enemy
	public float gravitySpeed = -11f;
	/// <summary>
	/// Init builds invincibleTimer from this value, and Damage rejects hits until that timer ends.
	/// With 0.25, a second hit in the same quarter second returns false.
	/// </summary>
	public float invincibleTime = 0.25f;
	/// <summary>
	/// The cooldown timer is built from this value once, in Awake, so later changes to the field
	/// are not picked up.
	/// </summary>
	public float attackCoolDownTime = 1f;
	/// <summary>
	/// Init takes this as a snapshot of HP, so HP has to be set before Init for the health bar
	/// ratio to start at full.
	/// </summary>
	internal float hpTotal;
    /// <summary>
    /// Locomotion speed while in HurtState.
    /// </summary>
    public float slowMoveSpeed = 5f;
    /// <summary>
    /// Read by the PreDeadState constructor during Awake, so the timer length is fixed from then
    /// on.
    /// </summary>
    public float preDeadDuration = 2f;
    /// <summary>
    /// Read by the DeadState constructor during Awake; when that timer ends, Kill runs.
    /// </summary>
    public float deadDuration = 2f;

    // Counter
    private bool isCountered;

    // Boss Fx
    public ParticleSystem hurtFx;
    /// <summary>
    /// Init stops it. It plays when a fatal counter hit lands and again in DeadState, and
    /// CounterHurtState stops it on exit.
    /// </summary>
    public ParticleSystem deadFx;
    public ParticleSystem tauntFx;
    /// <summary>
    /// Radius of the random offset that Damage adds to the hurt effect's cached local position.
    /// </summary>
    public float hurtFxRange = 1f;

    // Map Level
    public float moveInHeight;
    /// <summary>
    /// MoveInState adds this to the vertical velocity every frame, so a negative value is what
    /// brings the boss down.
    /// </summary>
    public float downGravity;
    /// <summary>
    /// Starting vertical velocity of the drop-in, applied after the boss is lifted by moveInHeight.
    /// </summary>
    public float initVelocity;
    /// <summary>
    /// BackState and CounterHurtState add this to the player's current speed, so the boss outpaces
    /// the player by exactly this amount.
    /// </summary>
    public float backForwardSpeed;
    public float boostSpeed;

    // Prefab Fx
    private readonly string JumpAttackFxMsg = "JumpAttack";
    /// <summary>
    /// PlayFx compares its message argument against these three strings.
    /// </summary>
    private readonly string DeadFxMsg = "Dead";
    private readonly string TauntMsg = "Taunt";
    /// <summary>
    /// Created in Awake. States are addressed by class name, and substates by "Parent::Child".
    /// </summary>
    private HierarchicalStateMachine hsm;
	private CharacterController characterController;
	/// <summary>
	/// Created in Init rather than Awake, because Init reads invincibleTime each time the boss is
	/// reused.
	/// </summary>
	private Timer invincibleTimer;
	private float hp;
	private float score;
	private float feverEnergy;
	private float exp;
	private bool isDead;
	/// <summary>
	/// Health bar ratio in the range 0 to 1. It changes only through the HpFillAmount setter, which
	/// raises the change event.
	/// </summary>
	private float hpFillAmount;
	/// <summary>
	/// Seeded by SetupBossEnemy from the first configured pattern. ChooseAttackPattern avoids
	/// repeating it when another pattern exists.
	/// </summary>
	private BossAttackPattern currentAttackPattern;
    /// <summary>
    /// Counts only hits that do not kill; both hurt states test it against escapeCount.
    /// </summary>
    private int hurtCount;
    private AnimatorStateController animatorStateController;
    private Animator animator;
    private Vector3 jumpAttackFxPosition;
    private Vector3 hurtFxPosition;
    private Vector3 jumpAttackFxLocalPosition;

	/// <summary>
	/// Used as the exclusive upper bound of an integer Random.Range, so each summon row gets 1 or 2
	/// points.
	/// </summary>
	private static readonly int MaxVerticalShootCount = 3;
	
	// Cached Animator's Hash
	private static readonly int DeathTagHash = Animator.StringToHash("Death");
	/// <summary>
	/// Start binds these tags to animator layers, so animatorStateController can report when a
	/// tagged animation exits.
	/// </summary>
	private static readonly int AttackTagHash = Animator.StringToHash("Attack");
	private static readonly int HurtTagHash = Animator.StringToHash("Hurt");
	private static readonly int CounterHurtTagHash = Animator.StringToHash("CounterHurt");
	private Timer attackCoolDownTimer;
    /// <summary>
    /// Scratch list that GetSummonPoint refills for each row, so that no spline is picked twice
    /// within a row.
    /// </summary>
    private List<Curvy.CurvySpline> runningTimeSplineContainer;
    /// <summary>
    /// Null until SetupBossEnemy runs. ChooseAttackPattern and Attack index it by
    /// currentAttackPattern, so that pattern must be a key.
    /// </summary>
    private Dictionary<BossAttackPattern, BossEnemyConfig. AttackConfig> attackConfigContainer;
    /// <summary>
    /// Passed to EnemyHelper every frame. IdleState and MoveInState set it, and their exits and
    /// MoveState clear it.
    /// </summary>
    private bool disableLocomotion;
    /// <summary>
    /// Pattern keys that ChooseAttackPattern picks from. SetupBossEnemy rebuilds it, and a pattern
    /// listed twice there makes Dictionary.Add throw.
    /// </summary>
    public List<BossAttackPattern> attackConfig;
    /// <summary>
    /// Spline distance threshold that decides between attacking, closing in (ForwardState) and
    /// backing off (BackState).
    /// </summary>
    public float battleDitance;
    /// <summary>
    /// Chooses which boss music track DeadState fades out in endless or tutorial boss levels.
    /// </summary>
    public bool isWaterBoss = false;

    /// <summary>
    /// Builds the state machine once per component. The state constructors read timer durations
    /// here, so the config values they use must already be set in the inspector.
    /// </summary>
    private void Awake()
    {
	    // Replaces whatever the inspector holds; DeadState reports these KPI types when the boss
	    // dies.
	    connectTaskType = new[]
	    {
		    KPIType.KillBossEnemy,
		    KPIType.KillEnemy
	    };
        attackCoolDownTimer = new Timer(attackCoolDownTime);
        animatorStateController = GetComponentInChildren<AnimatorStateController>();
        animator = GetComponentInChildren<Animator>();
        characterController = GetComponent<CharacterController>();
        hsm = new HierarchicalStateMachine(enableDebug, gameObject);
        var states = new List<IState>();
        states.Add(new IdleState(this, hsm));
        states.Add(new MoveState(this, hsm));
        states.Add(new JumpAttackState(this, hsm));
        states.Add(new SummonState(this, hsm));
        states.Add(new BackState(this, hsm));
        states.Add(new ForwardState(this, hsm));
        states.Add(new HurtState(this, hsm));
        states.Add(new DeadState(this, hsm));
        states.Add(new CounterHurtState(this, hsm));
        states.Add(new TauntState(this, hsm));
        states.Add(new PreDeadState(this, hsm));
        states.Add(new EscapeState(this, hsm));
        states.Add(new RelaxState(this, hsm));
        states.Add(new MoveInState(this, hsm));
        states.Add(new WaterCannonState(this, hsm));
        // IdleState is the starting state; Init also forces it on each reuse.
        hsm.Init(states, nameof(IdleState));

        // The first trigger on the move sensor starts the boss battle through StartMove.
        moveSensor.TriggerEnter += StartMove;
        runningTimeSplineContainer = new List<Curvy.CurvySpline>();
	}


	/// <summary>
	/// Death is bound to layer 2, and attack, hurt and counter-hurt to layer 1. HurtState polls the
	/// hurt tag through this binding to know when the hurt animation is done.
	/// </summary>
	private void Start()
	{
		if (animatorStateController != null)
		{
			animatorStateController.BindTagLayer(DeathTagHash, 2);
			animatorStateController.BindTagLayer(AttackTagHash, 1);
			animatorStateController.BindTagLayer(HurtTagHash, 1);
			animatorStateController.BindTagLayer(CounterHurtTagHash, 1);
		}

		// Caches the base offset so each hit's random jitter is applied to the original spot
		// instead of adding onto the previous jitter.
		hurtFxPosition = hurtFx.transform.localPosition;
	}

	private void Update()
    {
        // The state machine runs first, so the locomotion speed it sets is used by the transform
        // update in the same frame.
        hsm.Update();
        invincibleTimer.Update();
        // Hands the locomotion, the disable flag, the controller and gravity to EnemyHelper every
        // frame, whatever the state.
        EnemyHelper.EnemyUpdateTransform(locomotion, disableLocomotion, characterController, gravitySpeed);
        // If the player dies during a jump or summon attack, the attack is ended at once through
        // the normal HandleAttackEnd route.
        if(PlayerController.Instance.IsDead && hsm.In("JumpAttackState", "SummonState"))
        {
            HandleAttackEnd();
        }
	}




	/// <summary>
	/// DeadState calls this when its timer ends. It does nothing while relaxing or escaping;
	/// otherwise it leaves the boss zone, returns the object to the spawner, clears the
	/// controller's boss reference and drops every change subscriber, so a reused instance starts
	/// with no listeners.
	/// </summary>
	private void Kill()
    {
        if(hsm.In("RelaxState", "EscapeState"))
        {
            return;
        }

        BossBattleController.Instance.DelayExitBossZone();
        EnemySpawner.Instance.RecycleEnemy(gameObject);
        BossBattleController.Instance.SetupBoss(null);
        NotifyPropertyChanged = null;
    }

	
	public void UpdateSlideTask()
    {

    }



	/// <summary>
	/// Routes on the message string. JumpAttack spawns the configured effect at the boss and shakes
	/// the camera when a CameraEffectManager exists, Taunt plays tauntFx, and Dead does nothing.
	/// </summary>
	private void PlayFx(string message)
    {
        if (message == JumpAttackFxMsg)
        {
            ParticlePool.Instance.CreateFx(jumpAttackConfig.jumpAttackFx, transform.position, Quaternion.identity);
            if(CameraEffectManager.GetInstance())CameraEffectManager.GetInstance().StartEffect("ShakeCameraEffect", null);
        }
        else if (message == DeadFxMsg)
        {
        }
        else if(message == TauntMsg)
        {
            ParticleSystemPlayHelper.PlayFx(tauntFx, true);
        }

    }



    /// <summary>
    /// Chosen by MoveState once the cooldown ends and the player is in range. Picks a random
    /// pattern other than the current one, copies that pattern's settings onto the shared config
    /// object, and enters the matching attack state. Example: patterns [A, B, C] with current B
    /// gives a choice between A and C. With a single pattern the list empties and the current one
    /// is kept.
    /// </summary>
    private void ChooseAttackPattern()
    {
        // Does nothing while the player is dead; MoveState keeps asking on later frames because
        // its cooldown stays ended.
        if (PlayerController.Instance.IsDead)
        {
            return;
        }
        var container = new List<BossAttackPattern>();

        container.AddRange(this.attackConfig);

        // List.Remove takes out only the first match, so a repeated pattern can still be chosen
        // twice in a row.
        container.Remove(currentAttackPattern);

        if (container.Count > 0)
        {
            var randomIndex = UnityEngine.Random.Range(0, container.Count);
            var pattern = container[randomIndex];
            currentAttackPattern = pattern;
        }

        var attackConfig = attackConfigContainer[currentAttackPattern];
		// SmallFireBall attacks skip the boss skill sound; every other pattern plays it.
		if (currentAttackPattern != BossAttackPattern.SmallFireBall)
		{
			GameAudioManager.GetInstance().PlaySingleAudio(AudioName.BossSkill);
		}
		// A pattern outside these cases changes no state, so MoveState keeps running and calls
		// this again on the next frame.
		switch (currentAttackPattern)
        {
	        // All four projectile patterns share JumpAttackState. JumpAttackWaitState reads
	        // jumpAttackWaitTime when it is entered, so copying the values before ChangeState is
	        // what makes them apply.
	        case BossAttackPattern.BigFireBallAttack:
	        case BossAttackPattern.BigCycloneAttack:
	        case BossAttackPattern.SmallFireBall:
	        case BossAttackPattern.SmallCycloneAttack:
		        jumpAttackConfig.attackWaveMax = attackConfig.attackWaveMax;
		        jumpAttackConfig.attackWaveMin = attackConfig.attackWaveMin;
		        jumpAttackConfig.jumpAttackWaitTime = attackConfig.bossWaveWaitTime;
		        jumpAttackConfig.bulletPrefab = attackConfig.bulletPrefab;
		        hsm.ChangeState(nameof(JumpAttackState), true);
		        break;
	        // Spike attacks feed SummonState; the summon prefabs become the element pool for this
	        // attack.
	        case BossAttackPattern.SpikeAttack:
		        summonAttackConfig.attackWaveMax = attackConfig.attackWaveMax;
		        summonAttackConfig.attackWaveMin = attackConfig.attackWaveMin;
		        summonAttackConfig.summonAttackWaitTime = attackConfig.bossWaveWaitTime;
		        summonAttackConfig.elementPrefabs = attackConfig.summonPrefab;
		        hsm.ChangeState(nameof(SummonState), true);
		        break;
	        // Only wave counts are copied; timings and rotations for the cannon come from the
	        // inspector values.
	        case BossAttackPattern.WaterCannon:
		        cannonAttackConfig.attackWaveMin = attackConfig.attackWaveMin;
		        cannonAttackConfig.attackWaveMax = attackConfig.attackWaveMax;
		        hsm.ChangeState(nameof(WaterCannonState), true);
		        break;
        }
    }


    /// <summary>
    /// Fires on the first sensor trigger. It starts the battle when a BossBattleController exists
    /// and turns the sensor off, and Init turns it back on.
    /// </summary>
    private void StartMove(Collider other)
    {

        var battle = BossBattleController.Instance;
        if(battle == null)
        {
            return;
        }

        BossBattleController.Instance.StartBossBattle();
        moveSensor.SetEnable(false);
    }

    /// <summary>
    /// Takes a pooled object for the prefab and places it at the summon point's position and
    /// rotation with unit scale.
    /// </summary>
    private void SummonGameElement(SummonPoint point, GameObject prefab)
    {
        var freeObj = GameElementController.Instance.GetFreeObject(prefab);
        freeObj.transform.position = point.position;
        freeObj.transform.rotation = point.rotation;
        freeObj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Starts the drop-in. MoveInState has no exit transition of its own, so a later call such as
    /// StartTaunt or ChangeToMoveState must move the boss on.
    /// </summary>
    public void MoveIn()
    {
        hsm.ChangeState(nameof(MoveInState), true);
    }

	public void UpdateSliceDeadTask()
	{
		
	}

	/// <summary>
	/// Forces a jump attack with the current pattern, whatever family that pattern belongs to. It
	/// restarts the cooldown and enables the attack time scale first.
	/// </summary>
	public void Attack()
    {
        attackCoolDownTimer.Reset();
        attackTimeScale.EnableTimeScale(true);
        var attackConfig = attackConfigContainer[currentAttackPattern];
		if (currentAttackPattern != BossAttackPattern.SmallFireBall)
		{
			GameAudioManager.GetInstance().PlaySingleAudio(AudioName.BossSkill);
		}
		jumpAttackConfig.attackWaveMax = attackConfig.attackWaveMax;
        jumpAttackConfig.attackWaveMin = attackConfig.attackWaveMin;
        jumpAttackConfig.jumpAttackWaitTime = attackConfig.bossWaveWaitTime;
        jumpAttackConfig.bulletPrefab = attackConfig.bulletPrefab;
        hsm.ChangeState(nameof(JumpAttackState), true);
    }

	public void ChangeToMoveState()
	{
		hsm.ChangeState(nameof(MoveState), true);
    }

    /// <summary>
    /// True enters TauntState and false returns to IdleState; neither leaves on its own, so the
    /// caller drives what follows.
    /// </summary>
    public void StartTaunt(bool enableTaunt)
    {
        if (enableTaunt)
        {
            hsm.ChangeState(nameof(TauntState), true);
        }
        else
        {
            hsm.ChangeState(nameof(IdleState), true);
        }


    }

    /// <summary>
    /// Prepares a spawned or reused boss: stops the dead effect, registers with the battle
    /// controller, re-arms the sensor, takes HP as the full value, places the boss on the given
    /// spline, hides the model until MoveIn, and clears every animator layer above the base one.
    /// </summary>
    public void Init(InitConfig config)
    {
	    ParticleSystemPlayHelper.PlayFx(deadFx, false);
		BossBattleController.Instance.SetupBoss(this);
		moveSensor.SetEnable(true);
        // Whatever HP was set before this call becomes 100%. Until then hpTotal stays 0, and the
        // HP setter reports a full bar.
        hpTotal = HP;
        hpFillAmount = 1f;
        locomotion.Init(config.curvySpline, config.position);
        locomotion.UpdateLocomotion();
        transform.position = config.position;
        // Set before the rotation is read, so the boss faces along the spline no matter which way
        // it moves.
        locomotion.ignoreDirection = true;
        transform.rotation = locomotion.GetCurrentRotationWithoutSmooth();
        // Rebuilt here so that a changed invincibleTime applies on each reuse.
        invincibleTimer = new Timer(invincibleTime);

        isDead = false;
        bossRoot.SetActive(true);
        modelRoot.SetActive(false);
        hsm.ChangeState(nameof(IdleState), true);
        // Starts at 1, which leaves the base layer alone and sends the overlay layers to their
        // "Null" state.
        for(var i = 1; i < animator.layerCount; i++)
        {
            animator.Play("Null", i);
        }

    }

    public void OnCounterStart()
    {
        
    }

    public void OnCounterEnd(bool success)
    {
        
    }


	/// <summary>
	/// Returns false without changing anything when the boss is dead, relaxing or escaping, when
	/// the battle has not started, or while still invincible. Otherwise it lowers HP through the
	/// setter, so the bar and its subscribers update. Example: HP 100 of 100 with damagePoint 30
	/// gives HP 70 and a fill of 0.7.
	/// </summary>
	public bool Damage(DamageArgs args)
	{
		if (isDead)
		{
			return false;
		}

        if(hsm.In(nameof(RelaxState), nameof(EscapeState)))
        {
            return false;
        }

        if (!BossBattleController.Instance.BossBattleStart)
        {
            return false;
        }

        if (!invincibleTimer.IsEnd)
        {
            return false;
        }
        // Each accepted hit restarts the invincibility window, so hits arriving every frame land
        // only once per invincibleTime.
        invincibleTimer.Reset();
		HP -= args.damagePoint;
        // Player QTE and acceleration attacks also burst coins from the boss.
        if(args.attackType == GenericAttackType.PlayerQTE || args.attackType == GenericAttackType.AccelerationAttack)
        {
            DoCoinExplode();
        }
        // The jitter is a point in a circle of radius hurtFxRange, applied on local x and y only.
        var offset = UnityEngine.Random.insideUnitCircle * hurtFxRange;
        hurtFx.transform.localPosition = hurtFxPosition + new Vector3(offset.x, offset.y, 0f);
        ParticleSystemPlayHelper.PlayFx(hurtFx, true);
        // The hurt flash plays on animator layer 3, which Start does not bind to any tag.
        animator.Play("EnemyHurt", 3);
        
		// isDead is set before the state change so the next state can already read it.
		// Counter-type kills go through CounterHurtState, which sees isDead and plays the death
		// effect; any other kill goes through the slow-motion PreDeadState.
		if (HP <= 0f)
		{
			isDead = true;
            if (args.attackType == GenericAttackType.PlayerQTE || args.attackType == GenericAttackType.AccelerationAttack)
            {
                hsm.ChangeState(nameof(CounterHurtState), false);
            }else{
                hsm.ChangeState(nameof(PreDeadState), false);
            }
			
		}
		else
		{
            // A non-fatal hit only counts toward escaping here; this method changes no state for
            // it.
            hurtCount++;
            var audio = GameAudioManager.GetInstance();
        }

		return true;
	}

    /// <summary>
    /// Bursts coins at this transform with wreckOffset when a GameElementSplineMove instance
    /// exists.
    /// </summary>
    public void DoCoinExplode()
    {
        GameElementSplineMove coin = GameElementSplineMove.Instance;
        if(coin)
        {
            coin.ApplyBigCoinExplode(wreckOffset, transform, true);
        }
    }

	/// <summary>
	/// Builds the spawn data for one bullet. The list order left, center, right matches the
	/// BulletPosition values 0, 1, 2, which is what the integer cast relies on. Big bullets always
	/// use the center spline, and every shot starts from verticalShootPoint.
	/// </summary>
	public BulletItem GetShootPoint(BulletPosition bulletPosition)
    {
        var list = new List<BulletItem>();
        var config = jumpAttackConfig;
        var splineContainer = new List<Curvy.CurvySpline>()
        {
            locomotion.CurrentLane.leftSpline,
            locomotion.CurrentSpline,
            locomotion.CurrentLane.rightSpline,
        };
        var isBigBullet = currentAttackPattern == BossAttackPattern.BigFireBallAttack || currentAttackPattern == BossAttackPattern.BigCycloneAttack;
        var targetSpline = isBigBullet ? locomotion.CurrentSpline : splineContainer[(int)bulletPosition];
        var rota = Quaternion.Euler(new Vector3(0, 0, 90));
        var point = config.verticalShootPoint.position;
        // The shoot point is searched against the chosen lane spline, and BulletItem then snaps it
        // onto the spline that comes back.
        var spline = CurvySplineHelper.SearchSplineLoop(targetSpline, point, 1);
        var item = new BulletItem(spline, point, rota, false);
        return item;
    }

    /// <summary>
    /// Plans one summon wave as rows of points ahead of the boss. rowCount is Random.Range(1,
    /// maxSummonCount), and the loop runs rowCount + 1 times, so the default of 3 gives 2 or 3
    /// rows. Each row holds 1 or 2 points on different lanes.
    /// </summary>
    public Queue<SummonPoint> GetSummonPoint()
    {
        var summonPoints = new Queue<SummonPoint>();
        var config = summonAttackConfig;
        var splineContainer = new List<Curvy.CurvySpline>()
        {
            locomotion.CurrentLane.leftSpline,
            locomotion.CurrentSpline,
            locomotion.CurrentLane.rightSpline,
        };
        var rowCount = UnityEngine.Random.Range(1, config.maxSummonCount);
        var rowIndex = 0;
        runningTimeSplineContainer.Clear();
        runningTimeSplineContainer.AddRange(splineContainer);
        // The test is >= 0 with the decrement at the top of the body, which is why one more row is
        // produced than rowCount.
        while (rowCount >= 0)
        {
            rowCount--;
            var pointCount = UnityEngine.Random.Range(1, MaxVerticalShootCount);
            for (var i = 0; i < pointCount; i++)
            {
                // A lane picked here is removed from the scratch list, so two points in the same
                // row never share a lane.
                var spline = runningTimeSplineContainer[UnityEngine.Random.Range(0, runningTimeSplineContainer.Count)];
                // Each row is pushed step units further out. Example: range (20, 30) with step 4
                // puts row 2 between 28 and 38.
                var distance = UnityEngine.Random.Range(config.summonDistanceRange.x, config.summonDistanceRange.y) + config.step * rowIndex;
                var point = new SummonPoint(spline, transform.position, distance);
                summonPoints.Enqueue(point);
                runningTimeSplineContainer.Remove(spline);
            }
            // The full lane set is restored so the next row can use every lane again.
            runningTimeSplineContainer.Clear();
            runningTimeSplineContainer.AddRange(splineContainer);
            rowIndex++;
        }
        return summonPoints;
    }

    /// <summary>
    /// Setting an equal value does nothing. Any change raises NotifyPropertyChanged with the
    /// property name, which the HP setter relies on to push health bar updates.
    /// </summary>
    public float HpFillAmount
	{
		get => hpFillAmount;
		set
		{
			if (hpFillAmount == value)
			{
				return;
			}

			hpFillAmount = value;
            NotifyPropertyChanged?.Invoke(nameof(HpFillAmount));
		}
	}

    /// <summary>
    /// This boss never reports a prepared attack.
    /// </summary>
    public bool IsPreparingAttack => false;
    /// <summary>
    /// The counter system's attack box is the water cannon's hit box, which only
    /// CannonAttackingState switches on.
    /// </summary>
    public AttackBox CurrentAttackBox => cannonAttackConfig.attackBox;

    public IDamageable DamageInstance => this;

    public float MoveSpeed
    {
        get => locomotion.Speed;
        set => locomotion.Speed = value;
    }

    /// <summary>
    /// The setter skips equal values and recomputes the fill as hp / hpTotal clamped to 0–1.
    /// Overkill therefore shows 0, and a zero hpTotal shows a full bar.
    /// </summary>
    public float HP
	{
		get => hp;
		set
		{
			if (hp == value)
			{
				return;
			}

			hp = value;
			HpFillAmount = hpTotal == 0 ? 1f : Mathf.Clamp01(hp / hpTotal);
		}
	}
	/// <summary>
	/// Score, FeverEnergy and Exp only store their values; none of them raise the change event.
	/// </summary>
	public float Score
	{
		get => score;
		set
		{
			if (score == value)
			{
				return;
			}

			score = value;
		}
	}

	public float FeverEnergy
	{
		get => feverEnergy;
		set
		{
			if (feverEnergy == value)
			{
				return;
			}

			feverEnergy = value;
		}
	}
	public float Exp
	{
		get => exp;
		set
		{
			if (exp == value)
			{
				return;
			}

			exp = value;
		}
	}

    public bool IsDead => isDead;

    public int CounterMaxCount => counterMaxCount;

    public float CounterTimeSpan => counterTimeSpan;

    public CounterInputType InputType => CounterInputType.MultipleTouch;

    /// <summary>
    /// Only stored here; nothing in this class reads it back.
    /// </summary>
    public bool IsCountered
    {
        get => isCountered;
        set
        {
            if(isCountered == value)
            {
                return;
            }
            isCountered = value;
        }
    }

	public float CameraHoldTime => cameraHoldTime;

	public float TauntDuration => tauntDuration;

	public IEnemy EnemyInstance => this;

	public Transform CameraFollowPoint => cameraFollowPoint;
	public Transform[] CameraPoints => cameraPoints;
	public Transform EnemyTransform => transform;

    /// <summary>
    /// Returns the centre of the character controller's capsule in world space rather than the
    /// transform's origin.
    /// </summary>
    public Vector3 CurrentPosition => transform.position + characterController.center;

    /// <summary>
    /// Offset from the boss transform passed to the coin burst.
    /// </summary>
    public Vector3 wreckOffset = new Vector3(0f, 4f, 0f);

    /// <summary>
    /// Mirrors the first two checks in Damage, except that it does not check whether the battle has
    /// started or whether the boss is invincible.
    /// </summary>
    public bool IsValidTarget
    {
        get
        {
            return !hsm.In(nameof(RelaxState), nameof(EscapeState)) && !isDead;
        }
    }

    public LaneLocomotion Locomotion => locomotion;

    /// <summary>
    /// The controller and the root are toggled together, so a hidden boss also stops taking part in
    /// collisions.
    /// </summary>
    public void SetBossVisible(bool visible)
    {
        characterController.enabled = visible;
        bossRoot.SetActive(visible);
    }

    /// <summary>
    /// Returns early when config is missing. Otherwise it rebuilds the pattern list and lookup
    /// table, copies the escape and relax tuning, and registers the boss with the player's attack
    /// controller. Init and this method must both run before MoveState can pick an attack.
    /// </summary>
    public void SetupBossEnemy(BossEnemyConfig config)
    {
        if(!config)
        {
            return;
        }

        if(attackConfigContainer == null)
        {
            attackConfigContainer = new Dictionary<BossAttackPattern, BossEnemyConfig.AttackConfig>();
        }else{
            attackConfigContainer.Clear();
        }

        // The first configured pattern becomes the current one, so config.attackPatterns needs at
        // least one entry.
        currentAttackPattern = config.attackPatterns[0].attackPattern;
        escapeCount = config.escapeCount;
        escapeTime = config.escapeDuration;
        relaxTime = config.relaxTimeRange;
        attackConfig.Clear();
        foreach (var attack in config.attackPatterns)
        {
            attackConfig.Add(attack.attackPattern);
            attackConfigContainer.Add(attack.attackPattern, attack);
        }
        PlayerController.Instance.attackController.RegisterBossEnemy(gameObject);
    }

	#region Boss AI
    /// <summary>
    /// Shared exit of every attack family, and also of the player-death check in Update. It
    /// restarts the cooldown, so MoveState waits attackCoolDownTime before the next attack, then
    /// closes in through ForwardState if the player is beyond battleDitance and otherwise returns
    /// to MoveState.
    /// </summary>
    public void HandleAttackEnd()
    {
        attackCoolDownTimer.Reset();
        var distance = CurvySplineHelper.DistanceBetweenTarget(locomotion, PlayerController.Instance.locomotion);
        if (distance > battleDitance)
        {
            hsm.ChangeState(nameof(ForwardState), true);
        }
        else
        {
            hsm.ChangeState(nameof(MoveState), true);
        }
    }

    /// <summary>
    /// Sends a living boss back into the chase and attack loop; a dead one is left alone.
    /// </summary>
    public void ResetBossAI()
    {
        if(IsDead)
        {
            return;
        }
        HandleAttackEnd();
    }

    #endregion

    #region INotifyPropertyChanged

    internal event System.Action<string> NotifyPropertyChanged;

    /// <summary>
    /// Explicit interface property that exposes the event's delegate as a field, so the battle
    /// controller can assign it, and Kill can set it to null to drop all subscribers.
    /// </summary>
    System.Action<string> IBossBattleElement.NotifyPropertyChanged { get => NotifyPropertyChanged; set => NotifyPropertyChanged = value; }

    #endregion

    /// <summary>
    /// Spawn data for one bullet. The constructor projects the given world position onto the spline
    /// in the spline's local space, converts it back to world space, and then restores the original
    /// height, so only the horizontal placement snaps to the lane.
    /// </summary>
    public class BulletItem
    {
        public Curvy.CurvySpline spline;
        public Vector3 position;
        public Quaternion rotation;
        public bool isCenterItem;

        /// <summary>
        /// Private so that each instance goes through the projecting constructor.
        /// </summary>
        private BulletItem()
        {
        }

        public BulletItem(Curvy.CurvySpline pSpline, Vector3 pPosition, Quaternion pRotation, bool centerItem = true)
        {
            isCenterItem = centerItem;
            rotation = pRotation;
            var localPosition = pSpline.transform.InverseTransformPoint(pPosition);
            var tf = pSpline.GetNearestPointTF(localPosition, out position);
            position = pSpline.transform.TransformPoint(position);
            spline = pSpline;
            position.y = pPosition.y;
        }
    }


    /// <summary>
    /// Spawn data for one summoned element. The position is measured a given distance along the
    /// spline from a start point and may land on a different spline, which is returned through out.
    /// The rotation faces along that spline's tangent, with world up as the up axis.
    /// </summary>
    public class SummonPoint
    {
        public Curvy.CurvySpline spline;
        public Vector3 position;
        public Quaternion rotation;
        public bool isPowerUp;
        public GameObject prefab;

        private SummonPoint()
        {
        }

        public SummonPoint(Curvy.CurvySpline _spline, Vector3 _position, float distance)
        {
            // From here on the constructor works with the spline returned by the distance search,
            // not the one passed in.
            position = CurvySplineHelper.GetTargetPositionByDistance(_spline, _position, distance, out spline);
            var localPosition = spline.transform.InverseTransformPoint(position);
            var tf = spline.GetNearestPointTF(localPosition);
            var tangent = spline.GetTangentFast(tf);
            tangent = spline.transform.TransformDirection(tangent);
            tangent.Normalize();
            rotation = Quaternion.LookRotation(tangent, Vector3.up);
        }
    }

    #region Jump Attack State
    /// <summary>
    /// Inspector tuning for the projectile attacks. The two internal counters hold the wave
    /// progress shared between JumpAttackState and DoJumpAttackState.
    /// </summary>
    [System.Serializable]
    public class JumpAttackConfig
    {
        public AnimationCurve jumpCurve;
        public float heightScale;
        public float jumpAttackWaitTime;
        public float attackInterval = 0.25f;
        public float horizontalShootProbability = 0.5f;
        /// <summary>
        /// Delay before each shot. DoJumpAttackState reads it in its constructor during Awake, so
        /// later edits are not picked up.
        /// </summary>
        public float delayAttackTime = 0.25f;
        /// <summary>
        /// Random.Range with integers excludes the maximum, so min 2 and max 4 give 2 or 3 shots.
        /// </summary>
        public int attackWaveMin;
        public int attackWaveMax;
        public GameObject bulletPrefab;
        public GameObject jumpAttackFx;
        public Transform horizontalShootPoint;
        public Transform verticalShootPoint;

        internal int currentWaveCount;
        internal int runningTimeWaveMax;
    }

    /// <summary>
    /// Starts directly in DoJumpAttackState, so the first shot waits only for delayAttackTime.
    /// After that, each shot is followed by JumpAttackWaitState until the rolled wave count is
    /// reached.
    /// </summary>
    private class JumpAttackState : CompositeState<PanzerBoss>
    {
        public JumpAttackState(PanzerBoss owner, HierarchicalStateMachine hsm)
            :base(owner, hsm)
        {
            var substats = new List<IState>();
            substats.Add(new JumpAttackWaitState(owner, hsm));
            substats.Add(new DoJumpAttackState(owner, hsm));
            Init(substats, nameof(DoJumpAttackState));
        }

        public override void OnEnter()
        {
            var config = owner.jumpAttackConfig;
            config.currentWaveCount = 0;
            // A new shot count is rolled on every entry, from the values ChooseAttackPattern or
            // Attack just copied in.
            var runningTimeWaveMax = UnityEngine.Random.Range(config.attackWaveMin, config.attackWaveMax);
            config.runningTimeWaveMax = runningTimeWaveMax;
            base.OnEnter();
        }

        public override void Update()
        {
			// The boss moves at the player's speed clamped between zero and MoveSpeedBake, so the
			// gap stays the same while it attacks. Setting this before base.Update lets the
			// substates see the new speed.
			var speed = PlayerController.Instance.MoveSpeed;
			var value = Mathf.Clamp(speed, 0, PlayerController.Instance.MoveSpeedBake);
			owner.locomotion.Speed = value;
            base.Update();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

    }

    /// <summary>
    /// Pause between two shots of the same attack.
    /// </summary>
    private class JumpAttackWaitState : State<PanzerBoss>
    {
        private Timer timer;
        public JumpAttackWaitState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.jumpAttackConfig.jumpAttackWaitTime);
        }


        public override void OnEnter()
        {
            // Rebuilt on entry because jumpAttackWaitTime is rewritten for each pattern; a timer
            // built in the constructor would keep the value from Awake.
            timer = new Timer(owner.jumpAttackConfig.jumpAttackWaitTime);
            timer.Reset();
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                // "Parent::Child" addresses a substate of the composite state.
                hsm.ChangeState(nameof(JumpAttackState) + "::" + nameof(DoJumpAttackState), true);
            }
        }

    }

    /// <summary>
    /// Fires one bullet per entry after delayAttackTime, then either ends the attack or hands over
    /// to the wait state.
    /// </summary>
    private class DoJumpAttackState : State<PanzerBoss>
    {
        private Timer timer;
        private int bulletShooted;
        private bool markExitAttack;
        private List<BulletEx> bullets;
        private Timer delayTimer;
        private BulletPosition bulletPosition;
        private List<BulletPosition> positionContainer;
        private List<BulletPosition> runningTimeContainer;
        public DoJumpAttackState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.jumpAttackConfig.attackInterval);
            bullets = new List<BulletEx>();
            delayTimer = new Timer(owner.jumpAttackConfig.delayAttackTime);
            positionContainer = new List<BulletPosition>()
            {
                BulletPosition.Left,
                BulletPosition.Center,
                BulletPosition.Right,
            };
            runningTimeContainer = new List<BulletPosition>();
        }

        public override void OnEnter()
        {
            delayTimer.Reset();
            bulletShooted = 0;
            bullets.Clear();

            // Works like a shuffle bag. The list is not cleared on entry, so left, center and
            // right are each used once, across attacks too, before it refills. Example: after Left
            // then Right, the next shot is Center.
            if (runningTimeContainer.Count == 0)
            {
                runningTimeContainer.AddRange(positionContainer);
            }

            bulletPosition = runningTimeContainer[UnityEngine.Random.Range(0, runningTimeContainer.Count)];
            runningTimeContainer.Remove(bulletPosition);

            // Side shots play the animation of their own side, and a center shot picks a side at
            // random.
            if (bulletPosition == BulletPosition.Right)
            {
                owner.animator.Play("Attack_R", 1, 0f);
            }
            else if (bulletPosition == BulletPosition.Left)
            {
                owner.animator.Play("Attack_L", 1, 0f);
            }
            else
            {
                var random = Random.Range(0f, 1f);
                if (random < 0.5f)
                {
                    owner.animator.Play("Attack_R", 1, 0f);
                }
                else
                {
                    owner.animator.Play("Attack_L", 1, 0f);
                }
            }

            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.BossAttack);

        }

        /// <summary>
        /// The frame the delay ends, it counts the wave, fires, and switches state at once, so each
        /// visit fires exactly one bullet.
        /// </summary>
        public override void Update()
        {
            delayTimer.Update();
            if (delayTimer.IsEnd)
            {
                var config = owner.jumpAttackConfig;
                config.currentWaveCount++;
                Shoot();

                // bullets is cleared on entry and gets one bullet per visit, so this index is
                // always 0 at this point.
                bullets[bulletShooted].FollowOwner = false;
                bulletShooted++;
                // Example: a rolled maximum of 3 ends the attack on the third shot.
                if (config.currentWaveCount >= config.runningTimeWaveMax)
                {
                    markExitAttack = true;
                }
                else
                {
                    markExitAttack = false;
                }
                SwitchState();
            }

        }

        private void SwitchState()
        {
            if (markExitAttack)
            {
                owner.HandleAttackEnd();
            }
            else
            {
                hsm.ChangeState(nameof(JumpAttackState) + "::" + nameof(JumpAttackWaitState), true);
            }
        }


        private void Shoot()
        {
            var bulletItem = owner.GetShootPoint(bulletPosition);
            Shoot(bulletItem, true, bulletPosition);
        }

        /// <summary>
        /// Creates a new bullet from the prefab. Left shots get a big-bullet offset of -1.5 on x,
        /// while center and right shots get +1.5. The boss's damage is copied onto the bullet.
        /// </summary>
        private void Shoot(BulletItem bulletItem, bool followOwner, BulletPosition bulletPosition)
        {
            var config = owner.jumpAttackConfig;
            var go = GameObject.Instantiate(config.bulletPrefab);
            var bullet = go.GetComponent<BulletEx>();
            bullet.ownerLocomotion = owner.locomotion;
            bullet.FollowOwner = followOwner;
            var isBigBullet = owner.currentAttackPattern == BossAttackPattern.BigFireBallAttack || owner.currentAttackPattern == BossAttackPattern.BigCycloneAttack;
            bullet.isBigBullet = isBigBullet;
            bullet.bigBulletOffset = bulletPosition == BulletPosition.Left ? new Vector3(-1.5f, 0, 0) : new Vector3(1.5f, 0, 0);
            bullet.Init(bulletItem.spline, bulletItem.position, Quaternion.identity);
            bullet.damage.damagePoint = owner.damage.damagePoint;
            bullets.Add(bullet);
        }
    }

	#endregion

	#region Summon state

    /// <summary>
    /// Inspector tuning for spike summons. The internal counters are reset each time SummonState is
    /// entered.
    /// </summary>
    [System.Serializable]
    public class SummonAttackConfig
    {
        public GameObject[] elementPrefabs;
        /// <summary>
        /// Exclusive upper bound for the rolled row count in GetSummonPoint.
        /// </summary>
        public int maxSummonCount = 3;
        public float step = 4f;
        public float summonAttackWaitTime;
        /// <summary>
        /// Time between showing the markers and spawning the elements. DoSummonState reads it in
        /// its constructor, so only the value at Awake counts.
        /// </summary>
        public float doSummonDuration;
        public int attackWaveMin;
        public int attackWaveMax;
        public float bombPropbability;
        public Vector2 summonDistanceRange;
        public GameObject summonPointFx;
        public ParticleSystem attackFx;

        internal int currentWaveCount;
        internal int runningTimeWaveMax;
        internal int currentAccelerationCount;
    }

    /// <summary>
    /// Starts directly in DoSummonState. attackFx plays for the whole attack and stops on exit.
    /// </summary>
    private class SummonState : CompositeState<PanzerBoss>
    {
        public SummonState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            var substats = new List<IState>();
            substats.Add(new SummonWaitState(owner, hsm));
            substats.Add(new DoSummonState(owner, hsm));
            Init(substats, nameof(DoSummonState));
        }

        public override void OnEnter()
        {
            var config = owner.summonAttackConfig;
            config.currentWaveCount = 0;
            config.currentAccelerationCount = 0;
            // As with jump attacks, the integer Random.Range excludes attackWaveMax.
            var runningTimeWaveMax = UnityEngine.Random.Range(config.attackWaveMin, config.attackWaveMax);
            config.runningTimeWaveMax = runningTimeWaveMax;
            ParticleSystemPlayHelper.PlayFx(config.attackFx, true);
            base.OnEnter();

         
        }

        public override void Update()
        {
			// Matches the player's speed, clamped, the same way the jump attack does.
			var speed = PlayerController.Instance.MoveSpeed;
			var value = Mathf.Clamp(speed, 0, PlayerController.Instance.MoveSpeedBake);
			owner.locomotion.Speed = value;
            base.Update();
        }

        public override void OnExit()
        {
            var config = owner.summonAttackConfig;
            ParticleSystemPlayHelper.PlayFx(config.attackFx, false);
            base.OnExit();
        }
    }

    private class SummonWaitState : State<PanzerBoss>
    {
        private Timer timer;
        public SummonWaitState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.summonAttackConfig.summonAttackWaitTime);
        }

        public override void OnEnter()
        {
            // Rebuilt on entry because summonAttackWaitTime is rewritten for each pattern.
            timer = new Timer(owner.summonAttackConfig.summonAttackWaitTime);
            timer.Reset();
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState(nameof(SummonState) + "::" + nameof(DoSummonState), true);
            }
        }
    }

    /// <summary>
    /// On entry it plans the points and marks each one with an effect. After doSummonDuration it
    /// spawns a random element at every point and either ends the attack or waits for the next
    /// wave.
    /// </summary>
    private class DoSummonState : State<PanzerBoss>
    {
        private Timer timer;
        private Queue<SummonPoint> summonPoints;
        public DoSummonState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.summonAttackConfig.doSummonDuration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            var config = owner.summonAttackConfig;
            summonPoints = owner.GetSummonPoint();
            PlayFx();
            owner.animator.Play("Attack", 1);
        }

        private void PlayFx()
        {
            var config = owner.summonAttackConfig;
            foreach (var point in summonPoints)
            {
                // Each marker is raised 0.1 units above its summon point.
                var fx = ParticlePool.Instance.CreateFxWithoutDynamicGroup(config.summonPointFx, point.position + new Vector3(0f, 0.1f, 0f), Quaternion.identity);
                ParticleSystemPlayHelper.PlayFx(fx, true);
            }
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                var config = owner.summonAttackConfig;
                config.currentWaveCount++;
                foreach (var point in summonPoints)
                {
                    // elementPrefabs must not be empty; a random entry is picked for each point.
                    var index = Random.Range(0, config.elementPrefabs.Length);
                    owner.SummonGameElement(point, config.elementPrefabs[index]);
                }

                if (config.currentWaveCount >= config.runningTimeWaveMax)
                {
                    owner.HandleAttackEnd();
                }
                else
                {
                    hsm.ChangeState(nameof(SummonState) + "::" + nameof(SummonWaitState), true);
                }
            }
        }

        public override void OnExit()
        {
            // Drops the planned points so the next entry plans a new set.
            summonPoints = null;
        }
    }

	#endregion


	#region Water Cannon

    /// <summary>
    /// Inspector tuning for the sweeping water jet. leftRotation and rightRotation are the local
    /// rotations of the attack box at the two ends of a sweep, and attckCount is the number of
    /// sweeps still to run.
    /// </summary>
    [System.Serializable]
    public class CannonAttackConfig
    {
        public float attackDuration;
		public float prepareDuration;
        public float endDuration;
        public int attackWaveMin;
        public int attackWaveMax;

		public ParticleSystem attackFx;
		public ParticleSystem prepareFx;

        public Animator attackFxAnimator;

        public AttackBox attackBox;

		[Rotation]
        public Quaternion leftRotation;
        [Rotation]
        public Quaternion rightRotation;

        internal int attckCount;
    }

    /// <summary>
    /// The flow runs Prepare, then Attacking, then Exit. The list order does not decide anything,
    /// because the starting substate is named explicitly.
    /// </summary>
    private class WaterCannonState : CompositeState<PanzerBoss>
    {
        public WaterCannonState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            var states = new List<IState>();
            states.Add(new PrepareCannonAttackState(owner, hsm));
            states.Add(new CannonAttackExitState(owner, hsm));
            states.Add(new CannonAttackingState(owner, hsm));
            Init(states, nameof(PrepareCannonAttackState));
        }

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void Update()
        {
			// Matches the player's speed, clamped, during the whole cannon attack.
			var speed = PlayerController.Instance.MoveSpeed;
			var value = Mathf.Clamp(speed, 0, PlayerController.Instance.MoveSpeedBake);
			owner.locomotion.Speed = value;
            base.Update();
        }
        
    }

    /// <summary>
    /// Fires the StartAttack trigger and starts the prepare effect, then moves to the sweep after
    /// prepareDuration. The prepare effect keeps playing until CannonAttackingState stops it on
    /// exit.
    /// </summary>
    private class PrepareCannonAttackState : State<PanzerBoss>
    {
        private Timer timer;
        public PrepareCannonAttackState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.cannonAttackConfig.prepareDuration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.animator.SetTrigger("StartAttack");
            ParticleSystemPlayHelper.PlayFx(owner.cannonAttackConfig.prepareFx, true);
        }

        public override void Update()
        {
            timer.Update();
            if(timer.IsEnd)
            {
                hsm.ChangeState(nameof(WaterCannonState) + "::" + nameof(CannonAttackingState), true);
            }
        }

    }

    /// <summary>
    /// Sweeps the attack box back and forth between the two configured rotations, one sweep per
    /// attackDuration.
    /// </summary>
    private class CannonAttackingState : State<PanzerBoss>
    {
        private Timer timer;
		private Quaternion startRotation;
		private Quaternion endRotation;
        public CannonAttackingState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.cannonAttackConfig.attackDuration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            var attackConfig = owner.cannonAttackConfig;
			// The first sweep uses up one count right away. Tracing a roll of 3: 2 is left after
			// entry, 1 after the first swap, 0 after the second, and the attack exits at the end
			// of the third sweep. A roll of 0 or 1 gives a single sweep.
			attackConfig.attckCount = Random.Range(attackConfig.attackWaveMin, attackConfig.attackWaveMax);
            attackConfig.attackBox.SetEnable(true);
            ParticleSystemPlayHelper.PlayFx(attackConfig.attackFx, true);

			// When the player's lane has no left neighbour the sweep starts on the left side,
			// otherwise on the right.
			if(PlayerController.Instance.locomotion.CurrentLane.leftSpline == null)
			{
                startRotation = attackConfig.leftRotation;
                endRotation = attackConfig.rightRotation;
			}
			else
			{
                startRotation = attackConfig.rightRotation;
                endRotation = attackConfig.leftRotation;
			}

			attackConfig.attackBox.transform.localRotation = startRotation;
            attackConfig.attckCount--;

			if (GameAudioManager.GetInstance())
			{
				GameAudioManager.GetInstance().PlaySingleAudio(AudioName.BossWater);
			}
		}

        public override void Update()
        {
            timer.Update();
            var attackConfig = owner.cannonAttackConfig;
            if (timer.IsEnd)
            {
				
                if (attackConfig.attckCount > 0)
                {
					// Swapping the two ends makes the next sweep run back over the path of the
					// last one.
					var temp = startRotation;
                    startRotation = endRotation;
                    endRotation = temp;
                    attackConfig.attckCount--;
                    timer.Reset();
                }
                else
                {
                    hsm.ChangeState(nameof(WaterCannonState) + "::" + nameof(CannonAttackExitState), true);
                }
            }

            // Runs every frame, including the frame the timer ends, so the box follows the sweep
            // up to its end.
            var normalizedTime = timer.NormalizedTime;
            attackConfig.attackBox.transform.localRotation = Quaternion.Lerp(startRotation, endRotation, normalizedTime);
        }

        /// <summary>
        /// Switches off the hit box, both effects and the water sound together, so nothing of the
        /// cannon outlives the state.
        /// </summary>
        public override void OnExit()
        {
            owner.cannonAttackConfig.attackBox.SetEnable(false);
			ParticleSystemPlayHelper.PlayFx(owner.cannonAttackConfig.attackFx, false);
            ParticleSystemPlayHelper.PlayFx(owner.cannonAttackConfig.prepareFx, false);
			if (GameAudioManager.GetInstance())
			{
				GameAudioManager.GetInstance().StopSingleAudio(AudioName.BossWater);
			}
		}
    }

    /// <summary>
    /// Fires the EndAttack trigger and, after endDuration, returns to the chase through
    /// HandleAttackEnd.
    /// </summary>
    private class CannonAttackExitState : State<PanzerBoss>
    {
        private Timer timer;
        public CannonAttackExitState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.cannonAttackConfig.endDuration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.animator.SetTrigger("EndAttack");
        }

        public override void Update()
        {
            timer.Update();
            if(timer.IsEnd)
            {
                owner.HandleAttackEnd();
            }
        }
    }

    #endregion

    #region Hurt Relax State

    /// <summary>
    /// The boss runs at escapeSpeed for escapeTime and then goes into RelaxState. Damage and
    /// IsValidTarget both reject the boss meanwhile.
    /// </summary>
    private class EscapeState : State<PanzerBoss>
    {
        private Timer timer;
        public EscapeState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.escapeTime);
        }

        public override void OnEnter()
        {
            timer = new Timer(owner.escapeTime);
            timer.Reset();
            owner.locomotion.Speed = owner.escapeSpeed;
        }


        public override void Update()
        {
            timer.Update();
            if(timer.IsEnd)
            {
                hsm.ChangeState(nameof(RelaxState), true);
            }
        }
    }

    /// <summary>
    /// Hides the boss and its health bar and stops it for a random time within relaxTime. It then
    /// brings the boss back visibleDistance ahead of the player on the player's center spline.
    /// </summary>
    private class RelaxState : State<PanzerBoss>
    {
        private Timer timer;
        public RelaxState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            
        }

        public override void OnEnter()
        {
            // Float Random.Range, so the default (10, 20) can give any duration from 10 to 20
            // seconds.
            var relaxTime = UnityEngine.Random.Range(owner.relaxTime.x, owner.relaxTime.y);
            timer = new Timer(relaxTime);
            BossBattleController.Instance.BossVisible = false;
            BossBattleController.Instance.EnableBossHP = false;
            timer.Reset();
            owner.locomotion.Speed = 0f;
            owner.SetBossVisible(false);
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                var centerSpline = PlayerController.Instance.GetCenterSpline();
                Vector3 position = PlayerController.Instance.transform.position;
                Curvy.CurvySpline beginSpline = null;
                position = CurvySplineHelper.GetTargetPositionByDistance(
                    centerSpline,
                    position,
                    GameElementController.Instance.visibleDistance,
					out beginSpline
                    
                );
                // The transform is moved before locomotion.Init so the locomotion starts from the
                // new spot.
                owner.transform.position = position;
                owner.locomotion.Init(beginSpline, position);
                hsm.ChangeState(nameof(MoveState), true);
            }
        }

        /// <summary>
        /// Visibility and the health bar come back however the state is left.
        /// </summary>
        public override void OnExit()
        {
            owner.SetBossVisible(true);
            BossBattleController.Instance.EnableBossHP = true;
            BossBattleController.Instance.BossVisible = true;
        }
    }

    #endregion

    #region Movement State

    /// <summary>
    /// Holds the boss still by turning off lane locomotion until another state takes over.
    /// </summary>
    private class IdleState : State<PanzerBoss>
    {
        public IdleState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {

        }

        public override void OnEnter()
        {
            owner.disableLocomotion = true;
        }

		public override void OnExit()
		{
            owner.disableLocomotion = false;
		}
	}

    /// <summary>
    /// The values 0, 1, 2 index the left, center, right spline list in GetShootPoint, so the order
    /// matters.
    /// </summary>
    public enum BulletPosition
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// Lifts the boss by moveInHeight and lets it fall with constant acceleration. Each frame the
    /// old velocity moves it before gravity is added. Example: initVelocity 10, downGravity -30 and
    /// a 0.02 s frame move it 0.2 up and leave a velocity of 9.4.
    /// </summary>
    private class MoveInState : State<PanzerBoss>
    {
        public MoveInState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            
        }

        private float velocity;

        public override void OnEnter()
        {
            owner.modelRoot.SetActive(true);
            owner.disableLocomotion = true;
            velocity = owner.initVelocity;
            owner.transform.position += new Vector3(0f, owner.moveInHeight, 0f);
            owner.animator.Play("Attack", 1);
        }

        public override void Update()
        {
            var offset = new Vector3(0f, velocity, 0f) * Time.deltaTime;
            velocity += owner.downGravity * Time.deltaTime;
            owner.transform.position += offset;
            // World height zero is the floor; the boss is held there once it lands.
            if (owner.transform.position.y < 0)
            {
                owner.transform.position = new Vector3(owner.transform.position.x, 0f, owner.transform.position.z);
            }
        }

        public override void OnExit()
        {
            owner.disableLocomotion = false;
        }
	}

    /// <summary>
    /// Chases at the player's clamped speed and ticks the attack cooldown. Once the cooldown has
    /// ended it closes in if the player is beyond battleDitance and otherwise picks an attack. Only
    /// the attack exits and Attack restart the cooldown.
    /// </summary>
    private class MoveState : State<PanzerBoss>
    {
        public MoveState(PanzerBoss owner, HierarchicalStateMachine hsm)
           : base(owner, hsm)
        {

        }

        public override void OnEnter()
        {
            owner.disableLocomotion = false;
        	owner.MoveSpeed = PlayerController.Instance.MoveSpeedBake;
            owner.animator.SetInteger("Speed", 1);

        }

        public override void Update()
        {
			var speed = PlayerController.Instance.MoveSpeed;
			var value = Mathf.Clamp(speed, 0, PlayerController.Instance.MoveSpeedBake);
			owner.locomotion.Speed = value;

			owner.attackCoolDownTimer.Update();
            if(owner.attackCoolDownTimer.IsEnd)
            {
                var distance = CurvySplineHelper.DistanceBetweenTarget(owner.locomotion, PlayerController.Instance.locomotion);
                if(distance > owner.battleDitance)
                {
                    hsm.ChangeState(nameof(ForwardState), true);
                }else
                {
                    owner.ChooseAttackPattern();
                }
            }
        }

    }

    /// <summary>
    /// Stops the boss, fires the StartTaunt trigger, and plays the taunt sound one second later.
    /// The coroutine runs on the owner, so the sound still plays if the state is left before then.
    /// </summary>
    private class TauntState : State<PanzerBoss>
    {
        public TauntState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {

        }


        public override void OnEnter()
        {
            owner.animator.SetTrigger("StartTaunt");
            owner.locomotion.Speed = 0f;
            owner.StartCoroutine(PlayAudio());
        }

        private System.Collections.IEnumerator PlayAudio()
        {
            yield return new WaitForSeconds(1f);
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.BossTaunt);
        }
    }

    /// <summary>
    /// Backs off at backForwardSpeed faster than the player until the gap passes battleDitance.
    /// Example: a player at 20 and backForwardSpeed 5 give 25, which gains 5 units per second.
    /// </summary>
    private class BackState:State<PanzerBoss>
    {
        public BackState(PanzerBoss owner, HierarchicalStateMachine hsm)
            :base(owner,hsm)
        {
            
        }

        public override void OnEnter()
        {
            owner.animator.SetInteger("Speed", 1);
            owner.locomotion.Speed = owner.backForwardSpeed;
        }

        public override void Update()
        {
            owner.locomotion.Speed = owner.backForwardSpeed + PlayerController.Instance.MoveSpeed;
            var distance = CurvySplineHelper.DistanceBetweenTarget(owner.locomotion, PlayerController.Instance.locomotion);
            if(distance > owner.battleDitance)
            {
                hsm.ChangeState(nameof(MoveState), true);
            }
        }
    }

    /// <summary>
    /// Stops in place with the Speed parameter at -1 until the distance falls below battleDitance.
    /// At exactly battleDitance it keeps waiting.
    /// </summary>
    private class ForwardState : State<PanzerBoss>
    {
        public ForwardState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {

        }

        public override void OnEnter()
        {
            owner.animator.SetInteger("Speed", -1);
            owner.locomotion.Speed = 0f;
        }

        public override void OnExit()
        {
            owner.animator.SetInteger("Speed", 1);
            
        }

        public override void Update()
        {
            var distance = CurvySplineHelper.DistanceBetweenTarget(owner.locomotion, PlayerController.Instance.locomotion);
            if (distance < owner.battleDitance)
            {
                hsm.ChangeState(nameof(MoveState), true);
            }
        }
    }

    #endregion


	#region Spec State

    /// <summary>
    /// Pulls away at backForwardSpeed above the player's speed until the gap passes battleDitance,
    /// then picks dead, escape or chase. A dead boss also plays the death effect and stops the
    /// battle controller's ticks on entry.
    /// </summary>
    private class CounterHurtState : State<PanzerBoss>
    {
        public CounterHurtState(PanzerBoss owner, HierarchicalStateMachine hsm)
			: base(owner, hsm)
		{
		}

		public override void OnEnter()
		{
            owner.animator.SetTrigger("Hurt");
            owner.locomotion.Speed = owner.backForwardSpeed + PlayerController.Instance.MoveSpeed;
            ParticleSystemPlayHelper.PlayFx(owner.hurtFx, true);
            if(CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().StartEffect("ShakeCameraEffect", null);
            }
            if (owner.isDead)
            {
                ParticleSystemPlayHelper.PlayFx(owner.deadFx, true);
                BossBattleController.Instance.DisableTicks();
            }


        }

		public override void OnExit()
		{
            // DeadState starts the death effect again on its own entry.
            ParticleSystemPlayHelper.PlayFx(owner.deadFx, false);
        }

		public override void Update()
        {
            owner.locomotion.Speed = owner.backForwardSpeed + PlayerController.Instance.MoveSpeed;
            var distance = CurvySplineHelper.DistanceBetweenTarget(owner.locomotion, PlayerController.Instance.locomotion);
            if(distance > owner.battleDitance)
            {
                if (owner.IsDead)
                {
                    hsm.ChangeState(nameof(DeadState), true);
                }
                else if (owner.escapeCount != 0 && owner.hurtCount % owner.escapeCount == 0)
                {
                    hsm.ChangeState(nameof(EscapeState), true);
                }
                else
                {
                    hsm.ChangeState(nameof(MoveState), true);
                }
            }
		}
	}

    /// <summary>
    /// Slows the boss and plays the hurt reaction. When the Hurt-tagged animation exits, the boss
    /// escapes on every escapeCount-th hit, backs off if it is closer than battleDitance, and
    /// otherwise closes in. Example: escapeCount 3 and hurtCount 6 lead to escape.
    /// </summary>
    private class HurtState : State<PanzerBoss>
    {
        public HurtState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.locomotion.Speed = owner.slowMoveSpeed;
            owner.animator.SetTrigger("Hurt");
            ParticleSystemPlayHelper.PlayFx(owner.hurtFx, true);
            if (CameraEffectManager.GetInstance())
            {
                CameraEffectManager.GetInstance().StartEffect("ShakeCameraEffect", null);
            }
        }

        public override void Update()
        {
            // The cooldown keeps running during the hurt reaction, so MoveState may attack as soon
            // as it is entered again.
            owner.attackCoolDownTimer.Update();
            if (owner.animatorStateController.IsExit(HurtTagHash))
            {
                var distance = CurvySplineHelper.DistanceBetweenTarget(owner.locomotion, PlayerController.Instance.locomotion);

                if (owner.escapeCount != 0 && owner.hurtCount % owner.escapeCount == 0)
                {
                    hsm.ChangeState(nameof(EscapeState), true);
                }
                else if (distance < owner.battleDitance)
                {
                    hsm.ChangeState(nameof(BackState), true);
                }
                else
                {
                    hsm.ChangeState(nameof(ForwardState), true);
                }
            }
        }
    }

    /// <summary>
    /// Stops the boss, fires the Die trigger and turns on the death slow motion for
    /// preDeadDuration, then goes to DeadState.
    /// </summary>
    private class PreDeadState:State<PanzerBoss>
    {
        private Timer timer;
        public PreDeadState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.preDeadDuration);
        }


        public override void OnEnter()
        {
            owner.locomotion.Speed = 0f;
            owner.animator.SetTrigger("Die");
            owner.deadTimeScale.EnableTimeScale(true);
            timer.Reset();
        }

        public override void OnExit()
        {
            owner.deadTimeScale.EnableTimeScale(false);
        }


        public override void Update()
        {
            timer.Update();
            if(timer.IsEnd)
            {
                hsm.ChangeState(nameof(DeadState), true);
            }
        }
    }

    /// <summary>
    /// Records the kill statistics, plays the death effect, hides the health bar and the boss root,
    /// drops loot when there is a drop controller, fades the music, and calls Kill once
    /// deadDuration ends.
    /// </summary>
    private class DeadState : State<PanzerBoss>
    {
        private Timer timer;
        public DeadState(PanzerBoss owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
            timer = new Timer(owner.deadDuration);
        }


        public override void OnEnter()
        {
            owner.locomotion.Speed = 0f;
			EnemyHelper.EnemyStatistic(owner, owner.connectTaskType);
		
            ParticleSystemPlayHelper.PlayFx(owner.deadFx, true);
            BossBattleController.Instance.EnableBossHP = false;
            BossBattleController.Instance.DisableTicks();
            owner.bossRoot.SetActive(false);
            timer.Reset();
            if (owner.dropController)
            {
                owner.dropController.Drop();
            }

            // Tutorial boss levels count as endless here, so the boss music also fades back to the
            // level music in them.
            var isEndless = LevelManager.Instance.levelType == LevelType.EndlessLevel || ChunkManager.Instance.tutorialBossLevel;
            if (GameAudioManager.GetInstance()) 
            {
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.BossDead);
                if (isEndless && !owner.isWaterBoss)
                {
                    GameAudioManager.GetInstance().FadeAudio(3.0f, AudioName.BOSS_BGM, AudioName.Level_BGM);
                }
                else if(isEndless && owner.isWaterBoss)
                {
                    // The water boss fades out its own boss track instead of the default one.
                    GameAudioManager.GetInstance().FadeAudio(3.0f, AudioName.BOSS_BGM_1, AudioName.Level_BGM);
                }
            }
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                owner.Kill();
            }
        }
    }

	#endregion
}
