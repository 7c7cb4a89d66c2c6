/*
 * Counts consecutive hits into a combo, and separately counts hits on multi-element obstacles,
 * exposing combo state through data binding. Start registers the binding source, creates two
 * timers of spanTime, and routes damage from the player's rolling and impact attack boxes and from
 * the player's target list into DamagedTarget. Each non-obstacle hit raises the combo and rewinds
 * the hit timer, while obstacle hits feed the weapon skill's DamageObstacleCombo counter instead.
 * Update ends a combo when its timer runs out, banking the combo score. It also publishes a
 * pending step score once comboScoreShowTime has passed since the last hit.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class ComboController : BindableMonoBehaviour
{
    public int baseScore;
    public int increaseScore;
    /// <summary>
    /// Longest gap between hits before the combo or the obstacle chain lapses; both timers use this
    /// value.
    /// </summary>
    public float spanTime = 1f;
    /// <summary>
    /// Time after the last hit before the pending step score is shown.
    /// </summary>
    public float comboScoreShowTime = 0.5f;
    public readonly string BindName = "ComboModel";

    private Timer timer;
    private int comboNumber;
    private int maxComboNumber;
    private bool enableStepComboScore;
    private int stepComboScore;
    private int comboScore;
    private bool enableComboDisplay;

    /// <summary>
    /// Obstacle chain length. It is kept apart from ComboNumber and reset by obstacleComboTimer.
    /// </summary>
    private int currentObstacleComboNumber;
    private Timer obstacleComboTimer;

    private BooleanEvent comboAnimation = new BooleanEvent();

    #region DataBinding
    public int ComboNumber
    {
        get { return comboNumber; }
        set
        {
            SetProperty(ref comboNumber, value);
        }
    }

    public int MaxComboNumber
    {
        get { return maxComboNumber; }
        set
        {
            // When SetProperty reports no change, the task model is not updated.
            if (!SetProperty(ref maxComboNumber, value))
            {
                return;
            }
            UpdateDataToTask();
        }
    }

    public bool EnableStepComboScore
    {
        get { return enableStepComboScore; }
        set
        {
            SetProperty(ref enableStepComboScore, value);
        }
    }

    public int StepComboScore
    {
        get { return stepComboScore; }
        set
        {
            SetProperty(ref stepComboScore, value);
        }
    }

    public int ComboScore
    {
        get { return comboScore; }
        set
        {
            SetProperty(ref comboScore, value);
        }
    }

    public bool EnableComboDisplay
    {
        get { return enableComboDisplay; }
        set
        {
            SetProperty(ref enableComboDisplay, value);
        }
    }

    public BooleanEvent ComboAnimation
    {
        get { return comboAnimation; }
        set
        {
            SetProperty(ref comboAnimation, value);
        }
    }
    #endregion


    void Start()
    {
        var bindManager = BindingManager.Instance;
        bindManager.AddSource(this, BindName);

        var player = PlayerController.Instance;
        timer = new Timer(spanTime, false);
        obstacleComboTimer = new Timer(spanTime, false);

        BindAttackBox(player.rollingConfig.attackBox, player.impactConfig.attackBox);
        PlayerController.Instance.availableTargets.OnDamageEvent += DamagedTarget;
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
        timer.Update();
        obstacleComboTimer.Update();
        // The nonzero check makes InterrupteCombo run only once after the timer expires, not on
        // every frame.
        if (timer.IsEnd && ComboNumber != 0)
        {
            InterrupteCombo();
        }

        // Likewise ends the obstacle chain once, writing 0 to the weapon skill counter.
        if(obstacleComboTimer.IsEnd && currentObstacleComboNumber != 0)
        {
            currentObstacleComboNumber = 0;
            PowerUpItemCreator.Instance.UpdateConditionNumber(0, PowerUpItemCreator.ConditionType.DamageObstacleCombo);
        }

        // Between comboScoreShowTime and spanTime after the last hit, the pending combo score is
        // published once. With spanTime 1 and comboScoreShowTime 0.5, it shows from 0.5s to 1s.
        // DamagedTarget clears the guard flag, so the score can reappear after the next hit.
        if (!timer.IsEnd && timer.Exceed(comboScoreShowTime) && !EnableStepComboScore)
        {
            EnableStepComboScore = true;
            StepComboScore = CalculateComboScore(ComboNumber);
        }
    }

    /// <summary>
    /// Banks the current combo into ComboScore and the game score, then clears the display state.
    /// Combos of 0 or 1 bank 0.
    /// </summary>
    public void InterrupteCombo()
    {
        var modifyScore = CalculateComboScore(ComboNumber);
        ComboScore += modifyScore;
        var gameData = GameData.Instance;
        if(gameData!= null)
        {
            gameData.Score += GameData.CalculateFloatScore(modifyScore);
        }

        ComboNumber = 0;
        EnableComboDisplay = false;
        EnableStepComboScore = false;
        StepComboScore = 0;
    }

    /// <summary>
    /// A combo below 2 scores nothing. Otherwise the score is base + (n - 2) * increase: with base
    /// 100 and increase 20, a combo of 4 gives 140.
    /// </summary>
    int CalculateComboScore(int comboNumber)
    {
        if (ComboNumber < 2)
        {
            return 0;
        }
        return baseScore + (comboNumber - 2) * increaseScore;
    }

    /// <summary>
    /// Subscribes DamagedTarget to each box passed; UnBindAttackBox removes the same handler.
    /// </summary>
    public void BindAttackBox(params AttackBox[] attackBoxs)
    {
        foreach (var attackBox in attackBoxs)
        {
            attackBox.DamageEvent += DamagedTarget;
        }
    }

    public void UnBindAttackBox(params AttackBox[] attackBoxs)
    {
        foreach (var attackBox in attackBoxs)
        {
            attackBox.DamageEvent -= DamagedTarget;
        }
    }

    /// <summary>
    /// Enemies are ignored. Multi-element targets extend the obstacle chain exactly as in
    /// DamagedTarget, and any other target changes nothing.
    /// </summary>
    public void DamagedGameElements(IDamageable target)
    {
        if (target is IEnemy)
        {
            return;
        }
        
        if(target is IMultipleElement)
        {
            var blockTarget = target as IMultipleElement;
            if (obstacleComboTimer.IsEnd)
            {
                currentObstacleComboNumber = 1;
                PowerUpItemCreator.Instance.UpdateConditionNumber(1, PowerUpItemCreator.ConditionType.DamageObstacleCombo);
            }
            else
            {
                currentObstacleComboNumber += blockTarget.ElementCount;
                PowerUpItemCreator.Instance.AddConditionNumber(blockTarget.ElementCount, PowerUpItemCreator.ConditionType.DamageObstacleCombo);
            }
            obstacleComboTimer.Reset();
        }
    }

    public void DamagedTarget(GameObject obj)
    {
        var enemy = obj.GetComponent<IEnemy>();
        var blockTarget = obj.GetComponent<IMultipleElement>();
        if (blockTarget != null)
        {
            // A hit after the chain lapsed restarts it at 1 regardless of ElementCount; later hits
            // add ElementCount. Two 3-element blocks within spanTime give 1, then 4.
            if (obstacleComboTimer.IsEnd)
            {
                currentObstacleComboNumber = 1;
                PowerUpItemCreator.Instance.UpdateConditionNumber(1, PowerUpItemCreator.ConditionType.DamageObstacleCombo);
            }
            else
            {
                currentObstacleComboNumber += blockTarget.ElementCount;
                PowerUpItemCreator.Instance.AddConditionNumber(blockTarget.ElementCount, PowerUpItemCreator.ConditionType.DamageObstacleCombo);
            }
            obstacleComboTimer.Reset();
            // Obstacle hits return here, so they never change the hit combo or its timer.
            return;
        }

        // Once the timer has ended, a combo above 1 is not extended and Update banks it. A combo
        // of 0 or 1 still counts the hit.
        if (timer.IsEnd && ComboNumber > 1)
        {
            return;
        }

        // The check runs before the increment, so display and animation start on the third hit (2
        // to 3).
        if (ComboNumber > 1)
        {
            EnableComboDisplay = true;
            ComboAnimation.Invoke(true);
        }

        ComboNumber++;
        EnableStepComboScore = false;
        StepComboScore = 0;
        // Only combos above 1 can raise the maximum. For example, ComboNumber 2 with a maximum of
        // 0 sets it to 2, and the setter reports that to the task model.
        MaxComboNumber = MaxComboNumber < ComboNumber && ComboNumber > 1 ? ComboNumber : MaxComboNumber;
        timer.Reset();
    }

   
    private void UpdateDataToTask()
    {
        var taskModle = TaskViewModel.Instance;
        if (!taskModle)
        {
            return;
        }

        taskModle.UpdateData(maxComboNumber, KPIType.ComboNumber);
    }

    void ApplyComboExtraScore()
    {
        var dataSource = GameData.Instance ? GameData.Instance.dataSource : null;
        // The check includes 0. The score gets the rounded bonus while the popup gets the
        // truncated one, so 7.6 adds 8 and shows 7.
        if (ComboNumber % 5 == 0)
        {
            var extraScore = dataSource.GetFloatParameter(ModifyDataType.ComboExtraScore);
            GameData.Instance.Score += Mathf.RoundToInt(extraScore);
            if (ScoreAddController.Instance)
            {
                ScoreAddController.Instance.AddScoreItem((int)extraScore);
            }
        }
    }

    void ApplyObstacleCombo()
    {

    }
}
