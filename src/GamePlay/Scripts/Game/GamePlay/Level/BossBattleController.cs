/*
 * Runs a boss encounter with a hierarchical state machine. Its nested states move a separate
 * camera, send intro signals to the player, time each phase, and start and end the fight. Through
 * data binding the controller also publishes the boss HP fill, the colors, and whether the HP bar
 * and the hint are shown. SetupBoss attaches or detaches a boss and passes on its HP and color
 * notices. StartBossBattle enters BattleHintState, and the chain BattleHint → Prepare → SnapToBoss
 * → FocusEnemy → Idle moves the camera to the boss, lets it move in and taunt, then hands control
 * back and starts the battle clock. Other chains are MutipleViewFocus → FocusPlayer → BattleHint,
 * SnapToPlayer → FocusPlayer, and ExitBossZone → DoVictory → Idle. While the battle runs, Update
 * reports the time spent to TaskViewModel, and DelayExitBossZone ends the fight. Start builds hsm,
 * so the public methods that use the state machine need Start to have run.
 */
using System;
using DevTools;
using DG.Tweening;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;
using Time=UnityEngine.Time;

public class BossBattleController : BindableMonoBehaviour
{
    private const string BindName = "BossBattleController";

    /// <summary>
    /// The current boss, or null when no boss is attached; SetupBoss assigns it.
    /// </summary>
    public IBossBattleElement enemy;

    /// <summary>
    /// Both arrays are read at currentIndex, which Start sets to colors.Length - 1. bgColors
    /// therefore needs at least as many entries as colors, and colors must not be empty.
    /// </summary>
    public Color[] colors;
    public Color[] bgColors;

    public Transform cameraPivot;

    public Transform cameraNode;

    public Transform targetPivot;

    public Camera clearCamera;

    public Camera cameraInstance;

    public Camera mainCamera;

    public Vector3 offsetToEnemy;

    public Vector3 offsetPrepare;

    public Vector3 offsetToPlayer;

    public Vector3 cameraLocalPosition;

    [Rotation] public Quaternion cameraLocalRotation;

    public float hpAmount = 0.2f;

    public AnimationCurve cameraLerpCurve;

    public float delayExitDuration = 10f;

    public float victoryDuration = 4f;

    public float hintDuration = 2f;

    public float prepareDuration = 2f;

    public float snapToBossDuration = 2f;

    public TimeScaleController timeScale;

    [Header("PlayerFocus")] [Rotation] public Quaternion rotation;

    public float fov;

    public Vector3 offset;

    public bool enableDebug;

    /// <summary>
    /// Set to true by SetupBoss when a boss attaches, and cleared when FocusEnemyState exits and
    /// the fight begins.
    /// </summary>
    [NonSerialized] public bool targetInvalid;

    [NonSerialized] public bool bossEnabled;

    private bool bossVisible;

    private bool enableBossHP;

    private bool enableBossHint;

    /// <summary>
    /// The enemy camera's local pose, recorded in Start before any state moves it. FollowEnemyState
    /// puts it back.
    /// </summary>
    private Vector3 enemyCameraLocalPosition;

    private Quaternion enemyCameraLocalRotation;

    private float battleTime;

    private bool battleStarted;

    private int currentIndex;

    public bool BossVisible
    {
        get { return bossVisible; }
        set
        {
            // While the boss is visible, game element spawning is turned off.
            bossVisible = value;
            GameElementController.Instance.disableSpawn = bossVisible;
        }
    }

    public Color BgColor
    {
        get { return bgColors[currentIndex]; }
    }

    public Color HpColor
    {
        get { return colors[currentIndex]; }
    }

    public bool BossBattleStart
    {
        get { return battleStarted; }
    }

    public float HpFillAmount
    {
        get
        {
            // With no boss, the bar reads full.
            if (enemy == null)
            {
                return 1f;
            }

            return enemy.HpFillAmount;
        }
    }

    public bool EnableBossHP
    {
        get { return enableBossHP; }
        set { SetProperty(ref enableBossHP, value, "EnableBossHP"); }
    }

    public bool EnableBossHint
    {
        get { return enableBossHint; }
        set { SetProperty(ref enableBossHint, value, "EnableBossHint"); }
    }

    private HierarchicalStateMachine hsm;

    public HierarchicalStateMachine Hsm
    {
        get { return hsm; }
    }

    private FollowEnemyState cameraFollowState;

    private static BossBattleController instance;

    public static BossBattleController Instance
    {
        get
        {
            // Access is lazy. Awake stores this object, and OnDisable clears the cache so the next
            // access searches the scene again.
            if (!instance)
            {
                instance = FindObjectOfType<BossBattleController>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDisable()
    {
        instance = null;
    }

    private void Start()
    {
        // Every state is built here with a reference to this controller. Timers that take a
        // duration field in their constructor keep the value they had at this moment.
        hsm = new HierarchicalStateMachine(enableDebug, gameObject);
        var states = new System.Collections.Generic.List<IState>();
        states.Add(new IdleState(this, hsm));
        states.Add(new SnapToBossState(this, hsm));
        states.Add(new FocusEnemyState(this, hsm));
        states.Add(new SnapToPlayerState(this, hsm));
        states.Add(new FocusPlayerState(this, hsm));
        states.Add(new MutipleViewFocusState(this, hsm));
        states.Add(new BattleHintState(this, hsm));
        states.Add(new PrepareState(this, hsm));
        states.Add(new ExitBossZoneState(this, hsm));
        states.Add(new DoVictoryState(this, hsm));
        states.Add(cameraFollowState = new FollowEnemyState(this, hsm));
        // The machine starts in IdleState, where nothing runs.
        hsm.Init(states, typeof(IdleState).Name);
        currentIndex = colors.Length - 1;
        BindingManager bindingManager = BindingManager.Instance;
        bindingManager.AddSource(this, BindName);
        enemyCameraLocalPosition = cameraInstance.transform.localPosition;
        enemyCameraLocalRotation = cameraInstance.transform.localRotation;
        cameraInstance.enabled = false;
        LevelManager levelManager = LevelManager.Instance;
        // In a boss level, input, the skill button and bombs start disabled. FocusEnemyState's
        // exit turns input and bombs back on when the fight begins.
        if (levelManager && levelManager.levelType == LevelType.BossLevel)
        {
            GameInput.Instance.EnableInput = false;
            GameGUIInstance gameGui = GameGUIInstance.Instance;
            if (gameGui && gameGui.skillButton)
            {
                gameGui.skillButton.SetActive(false);
            }

            PlayerController.Instance.counterController.disableBomb = true;
        }
    }

    private void OnDestroy()
    {
        BindingManager bindingManager = BindingManager.Instance;
        if (bindingManager != null)
        {
            bindingManager.RemoveSource(this);
        }
    }

    private void Update()
    {
        // The state machine runs before the battle clock, so a state that starts or stops the
        // battle counts from this frame.
        hsm.Update();
        if (battleStarted)
        {
            // Each frame adds at most one second, so a 2.5 s hitch counts as 1 s of battle time.
            float deltaTime = Mathf.Clamp01(Time.deltaTime);
            battleTime += deltaTime;
            TaskViewModel viewModel = TaskViewModel.Instance;
            if (viewModel)
            {
                viewModel.UpdateData(battleTime, KPIType.TimeTicks);
            }
        }
    }

    private void LateUpdate()
    {
        // The follow state moves the camera in LateUpdate, after the enemy has moved during
        // Update, so the pivot matches the enemy's final position for the frame.
        if (hsm.In(typeof(FollowEnemyState).Name))
        {
            cameraFollowState.LateUpdate();
        }
    }

    public bool CheckBossDead()
    {
        // With no boss attached, the boss counts as dead.
        return enemy == null ? true : enemy.EnemyInstance.IsDead;
    }

    public void DisableTicks()
    {
        battleStarted = false;
    }

    public void SetupBoss(IBossBattleElement boss)
    {
        SkillManager skillManager = PlayerController.Instance.skillManager;
        var mechaSkill = skillManager.mechaSkill;
        // A non-null boss is attached: spawning stops, its HP and color notices are passed on, and
        // the mecha skill and item effects are cancelled. Passing null detaches the current enemy,
        // so an enemy must already be attached when null is passed.
        if (boss != null)
        {
            BossVisible = true;
            boss.NotifyPropertyChanged += OnNotifyPropertyChanged;
            targetInvalid = true;
            // Sends an initial HP notice so that bound views refresh.
            OnNotifyPropertyChanged("HpFillAmount");
            if (mechaSkill)
            {
                mechaSkill.DisableSkill = true;
                mechaSkill.CancelSkill();
            }

            ItemEffectManager.Instance.CancelEffect();
        }
        else
        {
            enemy.NotifyPropertyChanged -= OnNotifyPropertyChanged;
            EnableBossHP = false;
            bossEnabled = false;
            if (mechaSkill)
            {
                mechaSkill.DisableSkill = false;
            }
        }

        enemy = boss;
    }

    public void StartBossBattle()
    {
        // Input and skill updates stay off until FocusEnemyState's exit turns them back on.
        hsm.ChangeState(typeof(BattleHintState).Name, true);
        GameInput.Instance.EnableInput = false;
        PlayerController.Instance.skillManager.StartUpdateSkill = false;
    }

    public void CopyTransformTo(Transform source, Transform dest)
    {
        dest.transform.position = source.transform.position;
        dest.transform.rotation = source.transform.rotation;
    }

    public void OnNotifyPropertyChanged(string name)
    {
        // Only HP and color notices from the boss are passed on to this controller's listeners.
        switch (name)
        {
            case "HpFillAmount":
            case "HpColor":
            case "BgColor":
            {
                NotifyPropertyChanged(name);
                break;
            }
        }
    }

    public void DelayExitBossZone()
    {
        // In endless levels there is no victory: spawning resumes, the clock stops, and a style
        // change is queued for ChunkManager.
        if (LevelManager.Instance.levelType == LevelType.EndlessLevel)
        {
            GameElementController.Instance.disableSpawn = false;
            battleStarted = false;
            ChunkManager.Instance.PendingEvent = ChunkManager.ActionEvent.ChangeStyle;
            return;
        }

        // In other levels, one goal-zone KPI is counted and DoVictoryState starts.
        TaskViewModel.Instance.AddData(1f, KPIType.GoalZone);
        battleStarted = false;
        hsm.ChangeState(typeof(DoVictoryState).Name, true);
    }

    public bool InVictoryWaitState()
    {
        var boss = enemy as IEnemy;
        // Also true when the boss is dead before the victory state starts.
        return hsm.In(typeof(DoVictoryState).Name) || (boss != null && boss.IsDead);
    }

    public void ChangeToEnemyCamera()
    {
        hsm.ChangeState(typeof(FollowEnemyState).Name, true);
    }

    public void ChangeToForwardPlayerCamera()
    {
        mainCamera.enabled = true;
        cameraInstance.enabled = false;
        Transform cameraTransform = CameraEffectManager.GetInstance().cameraPivot;
        // Turns the CameraEffectManager pivot's parent around to face the other way, then gives
        // the pivot the local pose stored in cameraLocalPosition and cameraLocalRotation.
        cameraTransform.parent.transform.localRotation = Quaternion.Euler(0f, -180f, 0f);
        cameraTransform.localPosition = cameraLocalPosition;
        cameraTransform.localRotation = cameraLocalRotation;
    }

    public void ResumePlayerCamera()
    {
        CameraEffectManager.GetInstance().ResumeCameraImmediately();
        hsm.ChangeState(typeof(IdleState).Name, true);
    }

    public bool CheckBossIsInvincible()
    {
        // The boss can be hit only in IdleState, so it is invincible in every camera or intro
        // state.
        return !hsm.In(typeof(IdleState).Name);
    }

    public void ClearBullet()
    {
        if (enemy == null || !(enemy is BossEnemy))
        {
            return;
        }

        (enemy as BossEnemy).ClearBackShootBullet();
    }

    public void ResetBossAI()
    {
        if (enemy == null)
        {
            return;
        }

        enemy.ResetBossAI();
    }

    #region States

    /// <summary>
    /// Has no behavior of its own. It is the resting state the other sequences return to, and the
    /// only one in which the boss can take hits.
    /// </summary>
    private class IdleState : State<BossBattleController>
    {
        public IdleState(BossBattleController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }
    }

    /// <summary>
    /// Moves the camera pivot through each of enemy.CameraPoints, holding each one for
    /// CameraHoldTime, then goes to FocusPlayerState. With three points and a 1.5 s hold, the tour
    /// lasts 4.5 s. CameraPoints must not be empty.
    /// </summary>
    private class MutipleViewFocusState : State<BossBattleController>
    {
        private Timer timer;
        private int currentIndex;
        private Transform currentTrackingTarget;

        public MutipleViewFocusState(BossBattleController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(1f, false);
        }

        public override void OnEnter()
        {
            timer.Duration = owner.enemy.CameraHoldTime;
            currentIndex = 0;
            var cameraPoints = owner.enemy.CameraPoints;
            currentTrackingTarget = cameraPoints[currentIndex];
            owner.CopyTransformTo(currentTrackingTarget, owner.cameraPivot);
            PlayerController player = PlayerController.Instance;
            if (player == null)
            {
                // Without a player, the pivot is still placed, but no intro signal or taunt
                // starts.
                return;
            }

            player.OnSignal(IntroMessage.BossIntroStart);
            owner.enemy.StartTaunt(true);
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                var cameraPoints = owner.enemy.CameraPoints;
                timer.Reset();
                currentIndex++;
                if (currentIndex >= cameraPoints.Length)
                {
                    hsm.ChangeState(typeof(FocusPlayerState).Name, true);
                    return;
                }

                currentTrackingTarget = cameraPoints[currentIndex];
                owner.CopyTransformTo(currentTrackingTarget, owner.cameraPivot);
            }
        }
    }

    /// <summary>
    /// Switches from the main camera to the enemy camera and keeps the pivot on the enemy's
    /// CameraFollowPoint. Its LateUpdate is called by the controller, not by the state machine.
    /// </summary>
    private class FollowEnemyState : State<BossBattleController>
    {
        public FollowEnemyState(BossBattleController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
        }

        public override void OnEnter()
        {
            owner.CopyTransformTo(owner.enemy.CameraFollowPoint, owner.cameraPivot);
            owner.mainCamera.enabled = false;
            owner.cameraInstance.enabled = true;
            owner.cameraInstance.transform.localPosition = owner.enemyCameraLocalPosition;
            owner.cameraInstance.transform.localRotation = owner.enemyCameraLocalRotation;
        }

        public void LateUpdate()
        {
            owner.CopyTransformTo(owner.enemy.CameraFollowPoint, owner.cameraPivot);
        }
    }

    /// <summary>
    /// Lets the boss move in while the time-scale effect is on. After prepareDuration it goes to
    /// SnapToBossState, and it always turns the effect off on exit.
    /// </summary>
    private class PrepareState : State<BossBattleController>
    {
        private Timer timer;

        public PrepareState(BossBattleController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.prepareDuration, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.enemy.MoveIn();
            owner.timeScale.EnableTimeScale(true);
        }

        /// <summary>
        /// The state changes first and the player's animator is reset afterwards in the same frame.
        /// </summary>
        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState(typeof(SnapToBossState).Name, true);
                PlayerController.Instance.ResetAnimator(false);
            }
        }

        public override void OnExit()
        {
            owner.timeScale.EnableTimeScale(false);
        }
    }

    /// <summary>
    /// Over snapToBossDuration, moves the pivot from where it started to the enemy's position plus
    /// offsetToEnemy. The camera node moves toward targetPivot's local pose, following
    /// cameraLerpCurve.
    /// </summary>
    private class SnapToBossState : State<BossBattleController>
    {
        private Timer timer;

        private Vector3 cameraStartPosition;

        private Vector3 localPosition;

        private Quaternion localRotation;

        public SnapToBossState(BossBattleController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.snapToBossDuration, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.cameraInstance.enabled = true;
            cameraStartPosition = owner.cameraPivot.position;
            localPosition = owner.cameraNode.localPosition;
            localRotation = owner.cameraNode.localRotation;
        }

        public override void Update()
        {
            timer.Update();
            float rate = timer.NormalizedTime;
            float lerp = owner.cameraLerpCurve.Evaluate(rate);
            // The target is computed again each frame, so the camera keeps up with a boss that is
            // still moving.
            Vector3 position = owner.enemy.EnemyTransform.position + owner.offsetToEnemy;
            owner.cameraPivot.position = Vector3.Lerp(cameraStartPosition, position, lerp);
            owner.cameraNode.localPosition = Vector3.Lerp(localPosition, owner.targetPivot.localPosition, lerp);
            owner.cameraNode.localRotation = Quaternion.Lerp(localRotation, owner.targetPivot.localRotation, lerp);
            if (timer.IsEnd)
            {
                hsm.ChangeState(typeof(FocusEnemyState).Name, true);
            }
        }
    }

    /// <summary>
    /// Waits for the boss's TauntDuration, then returns to Idle. Its exit starts the fight.
    /// </summary>
    private class FocusEnemyState : State<BossBattleController>
    {
        private Timer timer;

        public FocusEnemyState(BossBattleController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(1f, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
            timer.Duration = owner.enemy.TauntDuration;
            owner.enemy.StartTaunt(true);
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState(typeof(IdleState).Name, true);
            }
        }

        public override void OnExit()
        {
            owner.mainCamera.enabled = true;
            owner.cameraInstance.enabled = false;
            PlayerController player = PlayerController.Instance;
            // Without a player, the steps that start the fight below are skipped.
            if (player == null)
            {
                return;
            }

            player.OnSignal(IntroMessage.BossIntroEnd);
            owner.enemy.ChangeToMoveState();
            owner.enemy.Attack();
            owner.EnableBossHP = true;
            GameInput.Instance.EnableInput = true;
            if (GameGUIInstance.Instance)
            {
                GameGUIInstance.Instance.SetEnableBattleTargets(true);
                PlayerController.Instance.counterController.disableBomb = false;
            }

            // The battle clock restarts from zero here.
            owner.battleStarted = true;
            owner.battleTime = 0f;
            owner.targetInvalid = false;
            PlayerController.Instance.skillManager.StartUpdateSkill = true;
        }
    }

    /// <summary>
    /// Turns the pivot around on the Y axis, then over 1 s blends the pivot position, field of view
    /// and camera pose linearly from their current values to the player-focus settings, then goes
    /// to FocusPlayerState.
    /// </summary>
    private class SnapToPlayerState : State<BossBattleController>
    {
        private Timer timer;

        private Vector3 cameraStartPosition;

        private float startFOV;

        private Quaternion startRotation;

        private Vector3 offsetStart;

        public SnapToPlayerState(BossBattleController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(1f, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
            owner.cameraPivot.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            cameraStartPosition = owner.cameraPivot.transform.position;
            startFOV = owner.cameraInstance.fieldOfView;
            startRotation = owner.cameraInstance.transform.localRotation;
            offsetStart = owner.cameraInstance.transform.localPosition;
        }

        public override void Update()
        {
            timer.Update();
            float rate = timer.NormalizedTime;

            Vector3 position = PlayerController.Instance.transform.position + owner.offsetToPlayer;
            owner.cameraPivot.position = Vector3.Lerp(cameraStartPosition, position, rate);
            owner.cameraInstance.fieldOfView = Mathf.Lerp(startFOV, owner.fov, rate);
            owner.cameraInstance.transform.localRotation = Quaternion.Lerp(startRotation, owner.rotation, rate);
            owner.cameraInstance.transform.localPosition = Vector3.Lerp(offsetStart, owner.offset, rate);
            if (timer.IsEnd)
            {
                hsm.ChangeState(typeof(FocusPlayerState).Name, true);
            }
        }
    }

    /// <summary>
    /// Snaps the camera at once to the player-focus pose and has the player taunt. After
    /// dizzyBattleConfig.tauntDuration it goes to BattleHintState.
    /// </summary>
    private class FocusPlayerState : State<BossBattleController>
    {
        private Timer timer;

        public FocusPlayerState(BossBattleController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(1000f, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
            // This replaces the 1000 s placeholder duration set in the constructor.
            timer.Duration = PlayerController.Instance.dizzyBattleConfig.tauntDuration;
            PlayerController.Instance.TauntEnemy();
            Vector3 position = PlayerController.Instance.transform.position + owner.offsetToPlayer;
            owner.cameraPivot.position = position;
            owner.cameraPivot.forward = -PlayerController.Instance.transform.forward;
            owner.cameraInstance.fieldOfView = owner.fov;
            owner.cameraInstance.transform.localRotation = owner.rotation;
            owner.cameraInstance.transform.localPosition = owner.offset;
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState(typeof(BattleHintState).Name, true);
            }
        }

        public override void OnExit()
        {
            owner.mainCamera.enabled = true;
            owner.cameraInstance.enabled = false;
            PlayerController player = PlayerController.Instance;
            if (player == null)
            {
                return;
            }

            player.OnSignal(IntroMessage.BossIntroEnd);
            owner.enemy.ChangeToMoveState();
        }
    }

    /// <summary>
    /// Shows the boss hint, takes over from Camera.main starting at the runner camera's position,
    /// and over hintDuration blends toward the enemy plus offsetPrepare before going to
    /// PrepareState.
    /// </summary>
    private class BattleHintState : State<BossBattleController>
    {
        private Timer timer;

        private Vector3 cameraStartPosition;

        private Vector3 localPosition;

        private Quaternion localRotation;

        public BattleHintState(BossBattleController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.hintDuration, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
            PlayerController.Instance.HintViewModel.EnableBossBattleHint = true;
            owner.EnableBossHint = true;
            PlayerController player = PlayerController.Instance;
            if (player == null)
            {
                return;
            }

            player.OnSignal(IntroMessage.BossIntroStart);
            // Camera.main is stored in mainCamera here so that later states turn back on the
            // camera that was active when the battle started.
            owner.mainCamera = Camera.main;
            Camera.main.enabled = false;
            owner.cameraInstance.enabled = true;
            Transform runnerCameraTransform = RunnerCamera.Instance.transform;
            owner.cameraPivot.position = runnerCameraTransform.position;
            cameraStartPosition = owner.cameraPivot.position;
            localPosition = owner.cameraNode.localPosition;
            localRotation = owner.cameraNode.localRotation;

            // The boss music changes only in endless levels or the tutorial boss level, and only
            // for a PanzerBoss. It fades over 3 s to one of two tracks, picked by isWaterBoss.
            bool isInBossEndless = LevelManager.Instance.levelType == LevelType.EndlessLevel ||
                                   ChunkManager.Instance.tutorialBossLevel;
            if (GameAudioManager.GetInstance())
            {
                GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Warming);
                var bossEnemy = owner.enemy as PanzerBoss;
                if (isInBossEndless && bossEnemy && !bossEnemy.isWaterBoss)
                {
                    GameAudioManager.GetInstance().FadeAudio(3f, AudioName.Level_BGM, AudioName.BOSS_BGM);
                }
                else if (isInBossEndless && bossEnemy && bossEnemy.isWaterBoss)
                {
                    GameAudioManager.GetInstance().FadeAudio(3f, AudioName.Level_BGM, AudioName.BOSS_BGM_1);
                }
            }
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                // Nothing returns after the state change, so the pivot is still placed once more
                // below in this frame.
                hsm.ChangeState(typeof(PrepareState).Name, true);
            }

            float rate = timer.NormalizedTime;
            float lerp = owner.cameraLerpCurve.Evaluate(rate);
            Vector3 position = owner.enemy.EnemyTransform.position + owner.offsetPrepare;
            owner.cameraPivot.position = Vector3.Lerp(cameraStartPosition, position, lerp);
        }

        public override void OnExit()
        {
            owner.EnableBossHint = false;
        }
    }

    /// <summary>
    /// Waits delayExitDuration, then goes to DoVictoryState.
    /// </summary>
    private class ExitBossZoneState : State<BossBattleController>
    {
        private Timer timer;

        public ExitBossZoneState(BossBattleController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.delayExitDuration, false);
        }

        public override void OnEnter()
        {
            timer.Reset();
        }

        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState(typeof(DoVictoryState).Name, true);
            }
        }
    }

    private class DoVictoryState : State<BossBattleController>
    {
        private Timer timer;

        public DoVictoryState(BossBattleController owner, HierarchicalStateMachine hsm) : base(owner, hsm)
        {
            timer = new Timer(owner.victoryDuration, false);
        }

        public override void OnEnter()
        {
            TaskViewModel.Instance.EnterGoalZone();
            // Resets the time scale to normal speed before the player's victory plays.
            Time.timeScale = 1.0f;
            PlayerController.Instance.DoVictory(null);
        }

        /// <summary>
        /// After victoryDuration the machine goes back to Idle, and the exit then loads the
        /// statistics level.
        /// </summary>
        public override void Update()
        {
            timer.Update();
            if (timer.IsEnd)
            {
                hsm.ChangeState(typeof(IdleState).Name, true);
            }
        }

        public override void OnExit()
        {
            TaskViewModel.Instance.LoadStatisticLevel();
        }
    }

    #endregion
}
