/*
 * Tracks perfect attacks and their combo, and publishes banner, score popup, combo count and
 * animation triggers through data binding. A caller marks a hit as perfect with SetPerfectAttack,
 * reads and clears that mark with PerfectAttackCheck, and then reports the outcome to
 * ApplyPerfectAttack. That method awards score and gold, advances the combo, feeds the weapon
 * skill's PerfectCombo counter, enables slow motion, and updates task and statistics data. Update
 * counts down two timers that hide the banner and the score popup. Whenever the time scale
 * controller raises ScaleEnd, a coin explosion is spawned around the player.
 */
using System;
using UnityEngine;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class PerfectAttackController : BindableMonoBehaviour,IDataModifier
{
    [Range(0,10)]
    public float detectRatio = 0.5f;

    public int baseScore;
    public int increaseScore;
    public float displayDuration = 1f;
    public int perfectAttackNumber;
    public float scoreDisplayDuration;
    public float perfectCoinNumber;
    public TimeScaleController timeController;
    public Vector3 wreckOffset;
    public bool enableDebug;

    /// <summary>
    /// While set, every attack counts as perfect: PerfectAttackCheck returns true without clearing
    /// anything, and ApplyPerfectAttack ignores its isPerfect argument.
    /// </summary>
    internal bool mustPerfect;

    private BooleanEvent animationTrigger = new BooleanEvent();

    private Timer timer;
    private Timer scoreDisplayTimer;
    private int attackAdded;
    private float playerAttackBackup;
    private int comboNumber;
    private float perfectScore;
    private int perfectAnimation;
    private bool perfectDisplayActive;
    private bool perfectComboEnabled;
    private bool displayScore;
    /// <summary>
    /// One-shot mark set by SetPerfectAttack and cleared by the first PerfectAttackCheck that reads
    /// it.
    /// </summary>
    private bool perfectAttack;
    /// <summary>
    /// Name under which Start registers this object as a binding source.
    /// </summary>
    public readonly string BindName = "PerfectAttackModel";

    #region Observable
    public BooleanEvent AnimationTrigger
    {
        get { return animationTrigger; }
        set
        {
            SetProperty(ref animationTrigger, value);
        }
    }

    public bool PerfectDisplayActive
    {
        get { return perfectDisplayActive; }
        set
        {
            SetProperty(ref perfectDisplayActive, value);
        }
    }

    public bool PerfectComboEnabled
    {
        get { return perfectComboEnabled; }
        set
        {
            SetProperty(ref perfectComboEnabled, value);
        }
    }

    public int ComboNumber
    {
        get { return comboNumber; }
        set
        {
            SetProperty(ref comboNumber, value);
        }
    }

    public float PerfectScore
    {
        get { return perfectScore; }
        set
        {
            SetProperty(ref perfectScore, value);
        }
    }

    public bool DisplayScore
    {
        get { return displayScore; }
        set
        {
            SetProperty(ref displayScore, value);
        }
    }

    public int PerfectAnimation
    {
        get { return perfectAnimation; }
        set
        {
            SetProperty(ref perfectAnimation, value); ;
        }
    }
    #endregion

    void Start()
    {
        // Both timers take the inspector durations once, so changing displayDuration or
        // scoreDisplayDuration after Start does not affect them.
        timer = new Timer(displayDuration, false);
        scoreDisplayTimer = new Timer(scoreDisplayDuration, false);
        attackAdded = 0;
        playerAttackBackup = PlayerController.Instance.attributeConfig.AttackPoint;
        // ApplyCoinExplode runs each time the time scale controller raises ScaleEnd.
        timeController.ScaleEnd += ApplyCoinExplode;
        var bindManager = BindingManager.Instance;
        bindManager.AddSource(this, BindName);
    }

    void ApplyCoinExplode()
    {
        // With no spline mover in the scene, no coins are spawned.
        if (GameElementSplineMove.Instance == null)
        {
            return;
        }

        GameElementSplineMove.Instance.ApplyCoinExplode(wreckOffset, PlayerController.Instance.transform, false, false);
    }

    void OnDestroy()
    {
        var bindManager = BindingManager.Instance;
        if (bindManager != null)
        {
            bindManager.RemoveSource(this);
        }
    }

    void Update()
    {
        // The banner timer advances only while the banner is shown. When it runs out, the banner
        // and the combo display are both hidden, and the timer is rewound for the next perfect
        // hit.
        if (PerfectDisplayActive)
        {
            timer.Update();
            if (timer.IsEnd)
            {
                PerfectDisplayActive = false;
                PerfectComboEnabled = false;
                timer.Reset();
            }
        }

        // The score popup has its own timer, so it can end before or after the banner.
        if (DisplayScore)
        {
            scoreDisplayTimer.Update();
            if (scoreDisplayTimer.IsEnd)
            {
                DisplayScore = false;
                scoreDisplayTimer.Reset();
            }
        }
    }

    public void SetPerfectAttack()
    {
        perfectAttack = true;
    }

    /// <summary>
    /// Reads and clears the mark. After one SetPerfectAttack, the first call returns true and the
    /// next returns false unless the mark is set again.
    /// </summary>
    public bool PerfectAttackCheck()
    {
        if (mustPerfect)
        {
            return true;
        }

        if (!perfectAttack)
        {
            return false;
        }
        perfectAttack = false;
        
        return true;
    }

    public void ApplyPerfectAttack(bool isPerfect, bool targetIsDead)
    {
        if (mustPerfect || isPerfect)
        {
            // Rewinding the timer restarts the banner countdown, so perfect hits in quick
            // succession keep the banner visible.
            timer.Reset();
            perfectAttackNumber++;
            PerfectDisplayActive = true;
            PerfectAnimation = 2;
            // A new combo refreshes the attack point snapshot.
            if (ComboNumber == 0)
            {
                playerAttackBackup = PlayerController.Instance.attributeConfig.AttackPoint;
            }

            var gameData = GameData.Instance;
            if (gameData)
            {
                var modifyScore = 0;
                // This equals baseScore + ComboNumber * increaseScore, using the count before the
                // increment below. With base 10 and increase 5, the first perfect hit (ComboNumber
                // 0) gives 10, and the third (ComboNumber 2) gives 20.
                modifyScore = baseScore + increaseScore + (ComboNumber - 1) * increaseScore;
                // The raw amount is published for the popup, while the game score receives the
                // amount converted by CalculateFloatScore.
                PerfectScore = modifyScore;
                gameData.Score += GameData.CalculateFloatScore(modifyScore);
                gameData.GoldNumber += GameData.CalculateFloatGold(perfectCoinNumber);
                DisplayScore = true;
            }
            // The increment comes after scoring, so the formula sees the previous count, while
            // ApplyComboEffect and the task update see the new one.
            ComboNumber++;

            var hasPerfectEffect = ItemEffectManager.Instance.HasEffect("PerfectPlayerStateEffect");
            // When the perfect player state effect is active and the weapon skill is itself
            // PerfectAttackItem, AddConditionNumber does not count this hit.
            PowerUpItemCreator.Instance.AddConditionNumber(1, PowerUpItemCreator.ConditionType.PerfectCombo, hasPerfectEffect);
            PerfectComboEnabled = true;
            AnimationTrigger.Invoke(true);
            // ComboNumber is at least 1 here, so slow motion is enabled on every perfect hit when
            // timeController is assigned.
            ApplyComboEffect();
            UpdateDataToTask(targetIsDead);
            UpdateStatisticData(targetIsDead);
        }
        else
        {
            // A non-perfect hit hides the banner at once and resets the combo.
            PerfectDisplayActive = false;
            PerfectComboEnabled = false;
            InterruptePerfectCombo();
        }
    }

    /// <summary>
    /// Zeroes the combo and writes 0 to the weapon skill counter; PowerUpItemCreator applies that
    /// write only when the weapon's condition type is PerfectCombo.
    /// </summary>
    public void InterruptePerfectCombo()
    {
        ComboNumber = 0;
        PowerUpItemCreator.Instance.UpdateConditionNumber(0, PowerUpItemCreator.ConditionType.PerfectCombo);
    }

    void ApplyComboEffect()
    {
        if (ComboNumber >= 1)
        {
            if (timeController != null)
            {
                timeController.EnableTimeScale(true);
            }
        }
    }

    void UpdateDataToTask(bool targetIsDead)
    {
        var taskModle = TaskViewModel.Instance;
        if (!taskModle)
        {
            return;
        }

        if (targetIsDead)
        {
            taskModle.AddData(1, KPIType.PerfectKillEnemy);
        }

        // The current combo is sent on every perfect hit, whether or not the target died.
        taskModle.UpdateDataWithMax(ComboNumber, KPIType.PerfectComboKillEnemy);
    }

    /// <summary>
    /// Adds extra score only on a kill and extra gold on every perfect hit, both read from data
    /// source parameters. The popups truncate to int, so a 2.7 gold bonus adds 2.7 but shows 2, and
    /// a hit on a living target shows a score item of 0.
    /// </summary>
    void UpdateStatisticData(bool targetIsDead)
    {
        var gameData = GameData.Instance;
        var goldNumber = 0.0f;
        var scoreNumber = 0.0f;
        if (targetIsDead)
        {
            scoreNumber = gameData.dataSource.GetFloatParameter(ModifyDataType.PerfectKillExtraScore);
            gameData.Score += scoreNumber;
        }
        goldNumber = gameData.dataSource.GetFloatParameter(ModifyDataType.PerfectAttackExtraCoin);
        gameData.GoldNumber += goldNumber;

        if (ScoreAddController.Instance)
        {
            ScoreAddController.Instance.AddCoinItem((int)goldNumber);
            ScoreAddController.Instance.AddScoreItem((int)scoreNumber);
        }
    }

    public void Modify(GameDataSourceModel sourceModel)
    {
    }
}
