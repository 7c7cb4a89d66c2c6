/*
 * Drives a basic HP-based enemy through a hierarchical state machine with Idle, Move, Back and
 * Dead states. Damage subtracts HP. While HP stays above zero the enemy is knocked back for
 * backDuration seconds. At zero or below it adds score to GameData and enters Dead, which pushes
 * the body away from the attacker and hands it to the spawner. Every state moves the
 * CharacterController with gravitySpeed on y each frame. A TextMesh child, when present, shows the
 * remaining HP, and Init must run on each reuse.
 */
using DevTools;
using Gravity.IxvoVia;
using UnityEngine;

public class Enemy : MonoBehaviour, IEnemy
{
    /// <summary>
    /// Bound to animator layer 1 in Start.
    /// </summary>
    private static readonly int DeathTagHash = Animator.StringToHash("Death");
    public AttackBox attackBox;
    public DeathConfig deathConfig;
    public ParticleSystem hitFx;
    public bool enableDebug;

    private TextMesh infoDisplay;
    private Vector3 damageDirection;
    private Animator animator;
    private bool isDead;
    private bool isPreparingAttack;

    private CharacterController characterController;
    private HierarchicalStateMachine hsm;
    private AnimatorStateController animatorStateController;

    /// <summary>
    /// Setting HP through this property refreshes the text; Damage writes the field directly and
    /// refreshes it itself.
    /// </summary>
    public float HP
    {
        get { return hp; }
        set
        {
            hp = value;
            UpdateInfoDisplay();
        }
    }

    public float Score
    {
        get { return score; }
        set { score = value; }
    }

    public bool IsDead
    {
        get { return isDead; }
    }

    /// <summary>
    /// Converted with GameData.CalculateFloatScore and added to the game score on a kill.
    /// </summary>
    public float score = 10f;

    [System.Serializable]
    public class DeathConfig
    {
        public DeathConfig()
        {
            duration = 1f;
            scaleY = 1f;
            speedCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        }

        public AnimationCurve speedCurve; // 移动曲线/力度
        public float duration; // 持续时间
        public float scaleY;
        public ParticleSystem deadFx; // 死亡特效
    }

    public float hp = 10f;
    /// <summary>
    /// Vertical speed in units per second, applied in every state; a negative value pulls down.
    /// </summary>
    public float gravitySpeed = -10f;
    /// <summary>
    /// Move drives toward world -z at moveSpeed, and Back drives toward +z at backSpeed for
    /// backDuration seconds.
    /// </summary>
    public float moveSpeed = 2f;
    public float backSpeed = 2f;
    public float backDuration = 1f;

    /// <summary>
    /// Readies a pooled instance: marks it alive, re-enables the attack box, refreshes the HP text,
    /// stops and hides both effects, and returns to Idle.
    /// </summary>
    public void Init(InitConfig config)
    {
        isDead = false;
        attackBox.SetEnable(true);
        UpdateInfoDisplay();
        deathConfig.deadFx.Stop();
        deathConfig.deadFx.gameObject.SetActive(false);
        hitFx.Stop();
        hitFx.gameObject.SetActive(false);

        hsm.ChangeState("IdleState", true);
    }

    public AttackBox CurrentAttackBox
    {
        get { return attackBox; }
    }

    public bool IsPreparingAttack
    {
        get { return isPreparingAttack; }
    }

    /// <summary>
    /// Builds the state machine before Init or Damage can call ChangeState, and starts it in
    /// IdleState.
    /// </summary>
    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        infoDisplay = GetComponentInChildren<TextMesh>();
        animatorStateController = GetComponentInChildren<AnimatorStateController>();
        characterController = GetComponent<CharacterController>();
        hsm = new HierarchicalStateMachine(enableDebug, gameObject);
        var states = new System.Collections.Generic.List<IState>();
        states.Add(new IdleState(this, hsm));
        states.Add(new MoveState(this, hsm));
        states.Add(new BackState(this, hsm));
        states.Add(new DeadState(this, hsm));
        hsm.Init(states, "IdleState");
    }

    private void Start()
    {
        animatorStateController.BindTagLayer(DeathTagHash, 1);
    }

    private void Update()
    {
        hsm.Update();
    }

    /// <summary>
    /// Refuses hits while dead or while in BackState, which gives a short window where the enemy
    /// cannot be hit. Every accepted hit returns true, whether or not it kills.
    /// </summary>
    public bool Damage(DamageArgs args)
    {
        var isBacking = hsm.CurrentStateName == "BackState";
        if (isDead || isBacking)
        {
            return false;
        }

        if (enableDebug)
        {
            Debug.Log("Damage", gameObject);
        }

        // For example, hp 10 hit for 4 leaves 6 and starts Back; a later 6-point hit reaches
        // exactly 0, which counts as a kill.
        hp -= args.damagePoint;
        UpdateInfoDisplay();
        if (hp <= 0)
        {
            if (GameData.Instance)
            {
                GameData.Instance.Score += GameData.CalculateFloatScore(score);
            }

            isDead = true;
            // Points from the attacker to this enemy. y is dropped after normalizing, so the flat
            // vector can be shorter than 1.
            var dir = (transform.position - args.sender.transform.position).normalized;
            damageDirection = new Vector3(dir.x, 0f, dir.z);
            hsm.ChangeState("DeadState", true);
        }
        else
        {
            hitFx.gameObject.SetActive(true);
            hitFx.Play();
            hsm.ChangeState("BackState", true);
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
    /// Shows HP as plain text while it is positive and clears the text at zero or below; does
    /// nothing when there is no TextMesh child.
    /// </summary>
    private void UpdateInfoDisplay()
    {
        if (infoDisplay == null)
        {
            return;
        }

        if (hp > 0)
        {
            infoDisplay.text = string.Format("{0}", hp);
        }
        else
        {
            infoDisplay.text = string.Empty;
        }
    }

    private void Kill()
    {
        EnemySpawner.Instance.RecycleEnemy(gameObject);
    }

    class IdleState : State<Enemy>
    {
        public IdleState(Enemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.animator.SetInteger("Speed", 0);
        }

        /// <summary>
        /// Idle keeps applying gravity so the body stays pressed to the ground.
        /// </summary>
        public override void Update()
        {
            var current = new Vector3(0f, owner.gravitySpeed, 0f);
            var delta = current * Time.deltaTime;
            owner.characterController.Move(delta);
        }
    }

    class MoveState : State<Enemy>
    {
        public MoveState(Enemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.animator.SetInteger("Speed", 1);
        }

        public override void OnExit()
        {
            owner.animator.SetInteger("Speed", 0);
        }

        public override void Update()
        {
            var current = new Vector3(0f, owner.gravitySpeed, -owner.moveSpeed);
            var delta = current * Time.deltaTime;
            owner.characterController.Move(delta);
        }
    }

    class BackState : State<Enemy>
    {
        private Timer timer;

        public BackState(Enemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.backDuration, false);
        }

        /// <summary>
        /// Speed -1 selects the backward move animation, and OnExit sets it back to 0.
        /// </summary>
        public override void OnEnter()
        {
            timer.Reset();
            owner.animator.SetInteger("Speed", -1);
        }

        public override void OnExit()
        {
            owner.animator.SetInteger("Speed", 0);
        }

        public override void Update()
        {
            timer.Update();
            // Pushes toward world +z, opposite to Move, until the timer ends and Idle resumes.
            var current = new Vector3(0f, owner.gravitySpeed, owner.backSpeed);
            var delta = current * Time.deltaTime;
            owner.characterController.Move(delta);
            if (timer.IsEnd)
            {
                hsm.ChangeState("IdleState", true);
            }
        }
    }

    class DeadState : State<Enemy>
    {
        private Timer timer;

        public DeadState(Enemy owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.deathConfig.duration, false);
        }

        /// <summary>
        /// Disables the attack box first so a dying enemy cannot deal damage, then plays the death
        /// effect and animation.
        /// </summary>
        public override void OnEnter()
        {
            timer.Reset();
            owner.attackBox.SetEnable(false);
            owner.deathConfig.deadFx.gameObject.SetActive(true);
            owner.deathConfig.deadFx.Play();
            owner.animator.SetTrigger("Die");
        }

        public override void Update()
        {
            timer.Update();
            var normalized = timer.NormalizedTime;
            // For example, at half time with the default curve (0.5), scaleY 1 and damage
            // direction (1,0,0), the velocity is (0.5, gravitySpeed, 0).
            var speed = owner.deathConfig.speedCurve.Evaluate(normalized) * owner.deathConfig.scaleY;
            var d1 = owner.damageDirection * speed;
            var current = new Vector3(0f, owner.gravitySpeed, 0f) + d1;
            var delta = current * Time.deltaTime;
            owner.characterController.Move(delta);
            if (timer.IsEnd)
            {
                owner.Kill();
            }
        }
    }

    /// <summary>
    /// These IEnemy values have no backing data here: they always read 0 and ignore writes.
    /// </summary>
    public float FeverEnergy { get { return 0f; } set { } }

    public float Exp { get { return 0f; } set { } }

    public Vector3 CurrentPosition { get { return transform.position; } }
}
