/*
 * Runs a timed counter sequence against one enemy in one of four input modes: a queue of random
 * directional swipes (Slide), taps counted against a countdown (Click), taps under frozen time
 * with a camera swap (ClickAndCounterZone), or on-screen random buttons (MultipleTouch). A
 * sequence starts in OnCounterTargetEnter or OnMultipleCounterTargetEnter, which set
 * enabledBattle, target and the timing values. Update then calls every mode handler each frame,
 * and each handler returns early unless the target uses its mode. A sequence ends through
 * OnCounterEnd: on a perfect or missed Slide result, on a countdown timeout, or through
 * ForceCancelCounter. Hint and countdown properties go through SetProperty or forward to
 * InputGuiderHint, and the component registers itself as a binding source under BindName in Start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Gravity.DataBinding;
using UnityEngine;
using Random = UnityEngine.Random;

public class CounterController : BindableMonoBehaviour
{
    #region Private Fields

    /// <summary>
    /// Used both as the binding source name and as the key for TimeController.SetTimeScale, so the
    /// time scale set when a counter zone opens is the same entry reset to 1 when it closes.
    /// </summary>
    private const string BindName = "CounterController";
    /// <summary>
    /// Seconds of disabled double tap after a Click sequence times out.
    /// </summary>
    public const float BossDisableTapTime = 1f;
    /// <summary>
    /// Seconds of disabled double tap after a ClickAndCounterZone sequence ends, whether by timeout
    /// or by cancel.
    /// </summary>
    public const float ThiefDisableTapTime = 0.25f;

    #endregion


    #region Inspector Settings

    public float baseScore;
    public float increaseScore;

    public int bossCounterCoinNumber;
    /// <summary>
    /// Overwritten from the target's CounterMaxCount whenever a sequence starts; the inspector
    /// value only matters before the first one.
    /// </summary>
    public int maxCount = 10;
    /// <summary>
    /// Overwritten per target; in Slide mode it becomes the total time for the whole sequence
    /// rather than the time for one input.
    /// </summary>
    public float inputValidTime = 0.2f;
    /// <summary>
    /// Delay after a wrong swipe before the miss is applied.
    /// </summary>
    public float inputWaitTime = 1f;
    /// <summary>
    /// Seconds a miss or perfect hint stays up before UpdateMissHintTimer clears both.
    /// </summary>
    public float missDuration = 1f;
    public float coolDownTime = 10f;

    public float delayExitBossCounterDuration = 4f;

    //Multiple touch
    public float multipleTouchDuration = 4f;

    /// <summary>
    /// Damage dealt to the target by DamageTarget when a Click or ClickAndCounterZone countdown
    /// runs out.
    /// </summary>
    public DamageArgs args;

    /// <summary>
    /// Damage applied to every damageable found by DamageRange.
    /// </summary>
    public DamageArgs furyArgs;
    public CameraRotateEffect.RotateCameraArgs flyingCounterArgs;
    public CameraRotateEffect.RotateCameraArgs bossCounterArgs;

    public Vector2 animationSpeedRange = new Vector2(1.0f, 2.0f);

    /// <summary>
    /// Raised after every correct input with the running correct count and maxCount, e.g. (2, 5)
    /// after the second of five.
    /// </summary>
    public event Action<int, int> OnCorrectInput;

    public TimeScaleController counterPerfectTimeScale;
    public TimeScaleController counterTimeScale;
    public TimeScaleController multipleTouchTimeScale;

    public SensorController counterTargetSensor;

    /// <summary>
    /// Screen-space point that SetTargetPosition turns into a world position through the trail
    /// camera.
    /// </summary>
    public Vector2 counterZoneTargetPosition = Vector2.zero;
    public LayerMask layerMask;

    public float damageRadius = 10f;
    public float counterBoostSpeed = 30f;
    public bool enableDebug;

    #endregion


    #region Runtime Settings

    internal PlayerController owner;
    internal ISupportCounter target;
    internal GameObject targetGameObject;
    internal IEnemy targetEnemyInstance;

    /// <summary>
    /// When set, InMutipleClickCounter reports true even with no sequence running.
    /// </summary>
    internal bool disableBomb;

    //Hints.
    private float missHintTimer;
    /// <summary>
    /// Remaining seconds of the current sequence; it counts down in unscaled time.
    /// </summary>
    private float detectInputTimer;

    /// <summary>
    /// Set on sensor entry and cleared by OnCounterEnd, so it is true for the length of a
    /// sensor-started sequence.
    /// </summary>
    internal bool disableSingleTap;

    private bool enableDownCount;
    private GameObject mainCamera;

    public bool InMutipleClickCounter
    {
        get
        {
            // && binds tighter than ||, so this is true either during a running multiple-touch
            // sequence or whenever disableBomb is set.
            return enabledBattle && target != null && target.InputType == CounterInputType.MultipleTouch
                || disableBomb;
        }
    }

    #endregion


    #region Logic

    private bool enabledBattle;
    private InputDetectState inputDetectState;
    private GameInput.VirtualButton currentWantedUserInput;
    /// <summary>
    /// Candidate swipe directions for RandomWantedInput, filled in Start.
    /// </summary>
    GameInput.VirtualButton[] allWantedInput;

    public GameInput.VirtualButton CurrentWantedUserInput
    {
        get { return currentWantedUserInput; }
        set
        {
            // The early return keeps the hint setters and the GUI call from running again when the
            // same direction is assigned each frame.
            if (currentWantedUserInput == value) return;

            currentWantedUserInput = value;
            // At most one arrow hint is on at a time; assigning None turns all four off.
            EnableDownHint = currentWantedUserInput == GameInput.VirtualButton.Down;
            EnableUpHint = currentWantedUserInput == GameInput.VirtualButton.Up;
            EnableLeftHint = currentWantedUserInput == GameInput.VirtualButton.Left;
            EnableRightHint = currentWantedUserInput == GameInput.VirtualButton.Right;

            GameGUIInstance.Instance.SetEnableEnemyCounterTargets(false);
        }
    }

    private GameInput.VirtualButton currentUserInput;

    private bool enableLeftHint;
    private bool enableRightHint;
    #region HintProperty

    private bool enableUpHint;
    private bool enableDownHint;

    private bool enableMissHint;

    private bool enablePerfectHint;
    private bool disableInputDetect;

    public bool EnablePerfectHint
    {
        get { return enablePerfectHint; }
        set
        {
            // SetProperty returns false when the value is unchanged, so the side effects below run
            // only on a change, and only a change to true ends the sequence.
            if (!SetProperty(ref enablePerfectHint, value)) return;
            if (enablePerfectHint)
            {
                if (GameElementSplineMove.Instance)
                {
                    GameElementSplineMove.Instance.ApplyCoinExplode(Vector3.zero, PlayerController.Instance.transform,
                        false, true);
                }
                if (CounterHintController.Instance)
                {
                    CounterHintController.Instance.SetEnablePerfect(true);
                }
                // Restarts the display timer so the perfect hint stays for the full missDuration.
                missHintTimer = 0;
                // Passing false keeps the enemy counter targets GUI hidden; UpdateMissHintTimer
                // shows it again once the hint expires.
                OnCounterEnd(false);
            }
        }
    }

    public bool EnableDownHint
    {
        get { return enableDownHint; }
        set
        {
            if (enableDownHint == value) return;
            enableDownHint = value;
            // Each arrow setter forwards its value to InputGuiderHint only on a change.
            InputGuiderHint.Instance.EnableDownHint = value;
        }
    }

    public bool EnableUpHint
    {
        get { return enableUpHint; }
        set
        {
            if (enableUpHint == value) return;
            enableUpHint = value;
            InputGuiderHint.Instance.EnableUpHint = value;
        }
    }

    public bool EnableRightHint
    {
        get { return enableRightHint; }
        set
        {
            if (enableRightHint == value) return;
            enableRightHint = value;
            InputGuiderHint.Instance.EnableRightHint = value;
        }
    }

    public bool EnableLeftHint
    {
        get { return enableLeftHint; }
        set
        {
            if (enableLeftHint == value) return;
            enableLeftHint = value;
            InputGuiderHint.Instance.EnableLeftHint = value;
        }
    }

    public bool EnableMissHint
    {
        get { return enableMissHint; }
        set
        {
            if (!SetProperty(ref enableMissHint, value)) return;

            // As with the perfect hint, only a change to true ends the sequence; setting false
            // only clears the flag.
            if (enableMissHint)
            {
                missHintTimer = 0;
                OnCounterEnd(false);
                // A miss costs the player the damage of the enemy's current attack box.
                var targetDamageArgs = targetEnemyInstance.CurrentAttackBox.damage;
                owner.Damage(targetDamageArgs);
            }
        }
    }

    #endregion

    /// <summary>
    /// Reset on sensor entry and increased by ApplyCorrectInput; OnCounterEnd reports a failure to
    /// the target when it is below maxCount.
    /// </summary>
    private int correctInputCount;

    public float DetectInputTimer
    {
        get { return detectInputTimer; }
        set
        {
            if (detectInputTimer == value) return;
            detectInputTimer = value;

            // Invariant culture guarantees a '.' separator, so the split always yields two parts;
            // e.g. 1.5 becomes "1.50" and then "1'50".
            var stringFloat = string.Format(CultureInfo.InvariantCulture, "{0:F2}", detectInputTimer);
            var floatPart = stringFloat.Split('.');
            DownCountString = string.Format("{0}'{1}", floatPart[0], floatPart[1]);
        }
    }

    public bool EnableDownCount
    {
        get { return enableDownCount; }
        set { SetProperty(ref enableDownCount, value); }
    }

    private string downCountString;

    public string DownCountString
    {
        get { return downCountString; }
        set { SetProperty(ref downCountString, value); }
    }

    /// <summary>
    /// Holds exactly CounterMaxCount directions per Slide sequence, and one is dequeued each time
    /// detection re-enters BeginDetect.
    /// </summary>
    private Queue<GameInput.VirtualButton> inputContainer;
    /// <summary>
    /// Index last returned by RandomWantedInput, with -1 meaning none yet; it carries over between
    /// sequences, so a new queue also avoids repeating the previous one's last direction.
    /// </summary>
    private int lastButtonIndex = -1;
    /// <summary>
    /// Counts down the pause after a wrong swipe.
    /// </summary>
    private float waitTimer;

    #endregion

    #region MonoBehaviour

    private void Start()
    {
        // RandomWantedInput picks by index into this array.
        allWantedInput = new[]
        {
            GameInput.VirtualButton.Down,
            GameInput.VirtualButton.Left,
            GameInput.VirtualButton.Right,
            GameInput.VirtualButton.Up
        };

        BindingManager.Instance.AddSource(this, BindName);
        owner = PlayerController.Instance;
        // Sensor entries are the only automatic way a sequence starts;
        // OnMultipleCounterTargetEnter is called from outside.
        counterTargetSensor.TriggerEnter += OnCounterTargetEnter;
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        // The multiple-touch slowdown lasts the inspector duration, independent of the target's
        // timing.
        multipleTouchTimeScale.Duration = multipleTouchDuration;
        inputContainer = new Queue<GameInput.VirtualButton>();
    }

    private void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
    }

    private void OnCounterTargetEnter(Collider other)
    {
        // Ignores entries while the player is switching or dead, or while a sequence is already
        // running.
        if (PlayerController.Instance.locomotion.IsSwitching || PlayerController.Instance.IsDead) return;
        if (enabledBattle) return;

        var counterTarget = other.GetComponent<ISupportCounter>();
        // A PanzerBoss never starts a counter through the sensor.
        if (counterTarget == null || counterTarget is PanzerBoss) return;
        if (counterTarget.IsCountered) return;
        // The target is marked before the dead check, so a target is claimed on its first entry,
        // and any later entry returns at the IsCountered check.
        counterTarget.IsCountered = true;
        targetGameObject = other.gameObject;
        targetEnemyInstance = other.GetComponent<IEnemy>();
        if (targetEnemyInstance.IsDead) return;
        if (enableDebug)
            Debug.Log("QTE target " + targetGameObject);

        correctInputCount = 0;
        // Single taps stay blocked until OnCounterEnd.
        disableSingleTap = true;
        PrepareCounter(counterTarget);
        BeginInputDetect();
    }


    /// <summary>
    /// Copies the target's timing into this controller and starts the counter on both the target
    /// and the player. E.g. CounterMaxCount 4 and CounterTimeSpan 0.5 give a counterTimeScale
    /// duration of 2 seconds. For Slide it also builds the direction queue and the hint items.
    /// </summary>
    public void PrepareCounter(ISupportCounter counterTarget)
    {
        enabledBattle = true;
        inputDetectState = InputDetectState.Prepare;
        target = counterTarget;
        maxCount = counterTarget.CounterMaxCount;
        inputValidTime = counterTarget.CounterTimeSpan;

        counterTimeScale.Duration = inputValidTime * maxCount;

        counterTarget.OnCounterStart();

        owner.OnCounterEnter();
        if (target.InputType == CounterInputType.Slide)
        {
            inputContainer.Clear();
            for (var i = 0; i < target.CounterMaxCount; i++)
            {
                //随机且不和前一个相同
                inputContainer.Enqueue(RandomWantedInput());
            }
            // Slide shares one budget across all inputs: with 4 inputs at 0.5 s each, all four
            // swipes must land within 2 seconds.
            inputValidTime = counterTarget.CounterMaxCount * counterTarget.CounterTimeSpan;
            // The field is set directly, bypassing the DetectInputTimer setter, so DownCountString
            // is not updated here; Slide progress is shown through OnFillProgress instead.
            detectInputTimer = inputValidTime;
            if (GameGUIInstance.Instance)
                GameGUIInstance.Instance.SetEnableEnemyCounterTargets(false);
            if (CounterHintController.Instance)
            {
                CounterHintController.Instance.EnableCounterHint(true, true);
                CounterHintController.Instance.CreateHintItems(inputContainer);
            }
        }
    }

    /// <summary>
    /// Slide only arms the state machine; the tap modes start their slowdown or freeze and show the
    /// countdown.
    /// </summary>
    private void BeginInputDetect()
    {
        if (target.InputType == CounterInputType.Slide)
        {
            inputDetectState = InputDetectState.BeginDetect;
            disableInputDetect = false;
        }
        else
        {
            // Click slows time through counterTimeScale, while ClickAndCounterZone sets the time
            // scale to 0. The countdown still runs in both because UpdateClickInput subtracts
            // unscaled time.
            if (counterTimeScale && target.InputType == CounterInputType.Click)
            {
                counterTimeScale.EnableTimeScale(true);
            }
            else if (target.InputType == CounterInputType.ClickAndCounterZone)
            {
                var timeController = TimeController.GetInstance();
                timeController.SetTimeScale(BindName, 0f);
                SetTargetPosition();
            }

            // Tap modes count down the full inputValidTime * maxCount.
            detectInputTimer = counterTimeScale.Duration;
            EnableDownCount = true;
        }
    }

    /// <summary>
    /// Starts a multiple-touch sequence without PrepareCounter, so it does not call the target's or
    /// the player's counter start hooks.
    /// </summary>
    public void OnMultipleCounterTargetEnter(ISupportCounter counterTarget)
    {
        enabledBattle = true;
        inputDetectState = InputDetectState.Prepare;
        target = counterTarget;
        maxCount = counterTarget.CounterMaxCount;
        inputValidTime = counterTarget.CounterTimeSpan;
        counterTimeScale.Duration = inputValidTime * maxCount;
        detectInputTimer = counterTimeScale.Duration;

        var gui = GameGUIInstance.Instance;
        // Clearing the delegate first leaves exactly one subscription to
        // DamageMultipleTouchCounterTarget.
        gui.randomButtonController.OnButtonClickDone = null;
        gui.randomButtonController.OnButtonClickDone += DamageMultipleTouchCounterTarget;

        EnableDownCount = true;
        multipleTouchTimeScale.EnableTimeScale(true);
        gui.randomButtonController.CreateRandomButtonInPositionList(maxCount);
    }

    /// <summary>
    /// Does nothing unless a sequence is running; otherwise it undoes the mode's effects, ends the
    /// sequence, restores the time scale and drops the target.
    /// </summary>
    public void ForceCancelCounter()
    {
        if (!enabledBattle) return;

        switch (target.InputType)
        {
            case CounterInputType.Slide:
                // Setting hints to false never ends the sequence, because the setters act only on
                // a change to true.
                EnablePerfectHint = false;
                EnableMissHint = false;
                EnableLeftHint = false;
                EnableRightHint = false;
                EnableUpHint = false;
                EnableDownHint = false;
                break;

            case CounterInputType.Click:
                break;

            case CounterInputType.ClickAndCounterZone:
                if (mainCamera)
                    mainCamera.SetActive(true);
                var clearCamera = BossBattleController.Instance ? BossBattleController.Instance.clearCamera : null;
                if (clearCamera)
                    clearCamera.gameObject.SetActive(false);
                // A cancelled counter zone deals the same area damage as a timed-out one.
                DamageRange();

                var inputExtention = PlayerController.Instance.InputExtention;
                inputExtention.DisableDoubleTap(ThiefDisableTapTime);
                break;

            case CounterInputType.MultipleTouch:
                var gui = GameGUIInstance.Instance;
                multipleTouchTimeScale.EnableTimeScale(false);
                gui.randomButtonController.OnButtonClickDone -= DamageMultipleTouchCounterTarget;
                gui.randomButtonController.DestroyAllButton();
                break;
            default:
                break;
        }

        OnCounterEnd(true);

        // Resets the BindName time scale for every mode, not only the one that set it to 0.
        var timeController = TimeController.GetInstance();
        timeController.SetTimeScale(BindName, 1f);
        // The target is cleared only after OnCounterEnd, which calls methods on it.
        target = null;
    }

    /// <summary>
    /// Requires a non-null target, since target.OnCounterEnd runs unconditionally. Because target
    /// is not cleared here, Update relies on enabledBattle being false to stop the handlers.
    /// </summary>
    private void OnCounterEnd(bool enableUI = true)
    {
        disableSingleTap = false;
        EnableDownCount = false;
        enabledBattle = false;
        disableInputDetect = true;
        inputDetectState = InputDetectState.None;
        CurrentWantedUserInput = GameInput.VirtualButton.None;
        // Passes true when fewer correct inputs than maxCount were made, e.g. 3 of 5.
        target.OnCounterEnd(correctInputCount < maxCount);
        owner.OnCounterExit(target);
        if (counterTimeScale)
            counterTimeScale.EnableTimeScale(false);

        if (GameGUIInstance.Instance && enableUI)
            GameGUIInstance.Instance.SetEnableEnemyCounterTargets(true);
        if (CounterHintController.Instance && target != null && target.InputType == CounterInputType.Slide)
            CounterHintController.Instance.EnableCounterHint(false, false);
    }

    private void Update()
    {
        // Runs before the guard because miss and perfect hints outlive the sequence that set them.
        UpdateMissHintTimer();

        if (!enabledBattle || target == null) return;

        UpdateClickInput();
        CheckSlideInputEnd();
        UpdateSlideInputDetectState();
        UpdateMultipleTouch();
    }

    /// <summary>
    /// Runs before the state machine, so on the frame after the final correct swipe it ends the
    /// sequence with a perfect result.
    /// </summary>
    private void CheckSlideInputEnd()
    {
        if (!enabledBattle || target.InputType != CounterInputType.Slide) return;
        if (correctInputCount >= maxCount)
        {
            //Perfect
            EnablePerfectHint = true;
            enabledBattle = false;
            return;
        }
    }

    /// <summary>
    /// Slide flow: BeginDetect dequeues the next direction, and Detecting waits for it. A correct
    /// swipe returns to BeginDetect, or goes to PerfectEnd after the last one. A timeout or wrong
    /// swipe goes to WaitState, then EndDetect, which applies the miss.
    /// </summary>
    private void UpdateSlideInputDetectState()
    {
        if (disableInputDetect || target == null || target.InputType != CounterInputType.Slide) return;

        switch (inputDetectState)
        {
            case InputDetectState.BeginDetect:
                inputDetectState = InputDetectState.Detecting;
                // Cannot run dry: the queue holds maxCount entries, and BeginDetect is re-entered
                // only while correctInputCount < maxCount.
                CurrentWantedUserInput = inputContainer.Dequeue();
                break;

            case InputDetectState.Detecting:
                var level = LevelStateMachine.GetInstance();
                var paused = level != null ? level.IsPaused : false;
                // A pause freezes the countdown; unscaled time keeps the slowdown from stretching
                // the window.
                detectInputTimer -= paused ? 0 : Time.unscaledDeltaTime;

                if (detectInputTimer < 0)
                {
                    if (enableDebug)
                        Debug.Log("Input Time Out" + detectInputTimer);
                    detectInputTimer = 0;
                    inputDetectState = InputDetectState.WaitState;
                    if (CounterHintController.Instance)
                    {
                        CounterHintController.Instance.SetHintItemState(CounterHintController.HintState.Error);
                        CounterHintController.Instance.SetEnablePerfect(false);
                    }
                    break;
                }
                else
                {
                    if (CounterHintController.Instance)
                    {
                        // Shows the remaining share of the budget, e.g. 1 s left of 2 s gives 0.5.
                        CounterHintController.Instance.OnFillProgress(Mathf.Clamp01(detectInputTimer / inputValidTime));
                    }
                }

                // Input is read only after the timeout check, so a swipe on the frame the time
                // runs out is not counted.
                UpdateGameInput();
                if (currentUserInput == GameInput.VirtualButton.None)
                    break;
                if (currentWantedUserInput == GameInput.VirtualButton.None)
                {
                    if (enableDebug)
                        Debug.Log("currentWantedUserInput == GameInput.Button.None");
                    break;
                }

                // Any arrow other than the wanted one fails the whole sequence after
                // inputWaitTime.
                if (currentUserInput != currentWantedUserInput)
                {
                    inputDetectState = InputDetectState.WaitState;
                    waitTimer = inputWaitTime;

                    if (enableDebug)
                        Debug.LogFormat("Incorrect Input {0},{1}", currentUserInput, currentWantedUserInput);

                    if (CounterHintController.Instance)
                    {
                        CounterHintController.Instance.SetHintItemState(CounterHintController.HintState.Error);
                        CounterHintController.Instance.SetEnablePerfect(false);
                    }
                }
                else
                    if (currentWantedUserInput == currentUserInput)
                    {
                        ApplyCorrectInput();
                        if (correctInputCount < maxCount)
                        {
                            inputDetectState = InputDetectState.BeginDetect;
                        }
                        else
                        {
                            inputDetectState = InputDetectState.PerfectEnd;
                        }
                    }

                break;

            case InputDetectState.WaitState:
                // Unlike the detection countdown, this wait uses scaled time.
                waitTimer -= Time.deltaTime;
                if (waitTimer < 0)
                {
                    inputDetectState = InputDetectState.EndDetect;
                }
                break;

            case InputDetectState.EndDetect:
                // The setter ends the sequence and damages the player; OnCounterEnd resets the
                // state to None, so this case runs once.
                EnableMissHint = true;
                break;

            case InputDetectState.PerfectEnd:
                EnablePerfectHint = true;
                break;
        }
    }

    /// <summary>
    /// Rerolls up to ten times to avoid repeating the previous direction; if all ten repeat, the
    /// repeat is kept. E.g. last index 2 and a roll of 2 trigger a reroll.
    /// </summary>
    private GameInput.VirtualButton RandomWantedInput()
    {
        var i = Random.Range(0, allWantedInput.Length);
        for (var j = 0; lastButtonIndex == i && j < 10; ++j)
            i = UnityEngine.Random.Range(0, allWantedInput.Length);
        lastButtonIndex = i;
        return allWantedInput[i];
    }

    /// <summary>
    /// Shared by Slide and the tap modes; only Slide shows hint and coin feedback, but every mode
    /// increments the count and raises OnCorrectInput.
    /// </summary>
    private void ApplyCorrectInput()
    {
        if (enableDebug)
            Debug.LogFormat("<color=yellow>Correct User Input {0}</color>", currentUserInput);
        if (target != null && target.InputType == CounterInputType.Slide)
        {
            if (CounterHintController.Instance)
            {
                CounterHintController.Instance.SetHintItemState(CounterHintController.HintState.Correct);
            }
            if (GameElementSplineMove.Instance)
            {
                GameElementSplineMove.Instance.ApplyCoinExplode(Vector3.zero, PlayerController.Instance.transform, true,
                    true);
            }
        }
        correctInputCount++;
        if (OnCorrectInput != null)
            OnCorrectInput(correctInputCount, maxCount);
    }

    /// <summary>
    /// When several arrows are pressed on one frame, Down wins over Up, Up over Left and Left over
    /// Right; with none pressed the result is None.
    /// </summary>
    private void UpdateGameInput()
    {
        currentUserInput = GameInput.VirtualButton.None;
        if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Down))
        {
            currentUserInput = GameInput.VirtualButton.Down;
        }
        else if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Up))
        {
            currentUserInput = GameInput.VirtualButton.Up;
        }
        else if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Left))
        {
            currentUserInput = GameInput.VirtualButton.Left;
        }
        else if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.Right))
        {
            currentUserInput = GameInput.VirtualButton.Right;
        }
    }

    /// <summary>
    /// Once the hint has been up longer than missDuration, it clears both hints and shows the
    /// counter targets GUI that OnCounterEnd(false) left hidden.
    /// </summary>
    private void UpdateMissHintTimer()
    {
        if (EnableMissHint || EnablePerfectHint)
        {
            missHintTimer += Time.deltaTime;
            if (missHintTimer > missDuration)
            {
                EnableMissHint = false;
                EnablePerfectHint = false;
                if (GameGUIInstance.Instance)
                    GameGUIInstance.Instance.SetEnableEnemyCounterTargets(true);
            }
        }
    }

    /// <summary>
    /// In tap modes every SingleTap counts as correct and there is no wrong input. The sequence
    /// always runs to the countdown's end and then damages the target.
    /// </summary>
    private void UpdateClickInput()
    {
        if (target == null || !enabledBattle) return;
        if (target.InputType != CounterInputType.Click && target.InputType != CounterInputType.ClickAndCounterZone)
            return;

        var level = LevelStateMachine.GetInstance();
        var paused = level != null ? level.IsPaused : false;
        // Goes through the property so DownCountString follows the countdown.
        DetectInputTimer -= paused ? 0 : Time.unscaledDeltaTime;

        if (GameInput.Instance.IsButtonDown(GameInput.VirtualButton.SingleTap))
        {
            ApplyCorrectInput();
        }

        if (DetectInputTimer < 0)
        {
            //Input time out

            enabledBattle = false;
            EnableDownCount = false;
            // A counter zone ends by restoring time and the main camera, dealing area damage and
            // blocking double tap for 0.25 s; Click only blocks it for 1 s.
            if (target.InputType == CounterInputType.ClickAndCounterZone)
            {
                var timeController = TimeController.GetInstance();
                timeController.SetTimeScale(BindName, 1f);
                if (mainCamera)
                    mainCamera.SetActive(true);
                var clearCamera = BossBattleController.Instance ? BossBattleController.Instance.clearCamera : null;
                if (clearCamera)
                    clearCamera.gameObject.SetActive(false);
                DamageRange();

                var inputExtention = PlayerController.Instance.InputExtention;
                inputExtention.DisableDoubleTap(ThiefDisableTapTime);
            }
            else
            {
                var inputExtention = PlayerController.Instance.InputExtention;
                inputExtention.DisableDoubleTap(BossDisableTapTime);
            }

            DamageTarget();
            OnCounterEnd(true);
        }
    }

    /// <summary>
    /// Returns before touching the timer while paused. On timeout it removes the buttons and ends
    /// the sequence without damaging anyone.
    /// </summary>
    private void UpdateMultipleTouch()
    {
        if (target == null || target.InputType != CounterInputType.MultipleTouch) return;

        var level = LevelStateMachine.GetInstance();
        var paused = level != null ? level.IsPaused : false;

        if (paused)return;

        DetectInputTimer -= Time.unscaledDeltaTime;

        if (DetectInputTimer < 0)
        {
            //Input time out
            var gui = GameGUIInstance.Instance;
            multipleTouchTimeScale.EnableTimeScale(false);
            gui.randomButtonController.OnButtonClickDone -= DamageMultipleTouchCounterTarget;
            gui.randomButtonController.DestroyAllButton();
            OnCounterEnd(true);
        }
    }

    private void SetTargetPosition()
    {
        // Targets without ICounterZoneSupport get no camera swap or zone placement, but time stays
        // frozen.
        var counterZoneSupport = target as ICounterZoneSupport;
        if (counterZoneSupport == null || GameElementSplineMove.Instance == null)
            return;

        if (mainCamera)
            mainCamera.SetActive(false);
        var clearCamera = BossBattleController.Instance ? BossBattleController.Instance.clearCamera : null;
        if (clearCamera)
            clearCamera.gameObject.SetActive(true);
        var trailCamera = GameElementSplineMove.Instance.trailCamera;
        // The Vector2 converts to a Vector3 with z = 0 before projection.
        Vector3 screenPosition = trailCamera.ScreenToWorldPoint(counterZoneTargetPosition);
        screenPosition += GameElementSplineMove.Instance.screenPositionOffset;
        counterZoneSupport.SetTarget2CounterZone(screenPosition);
    }

    /// <summary>
    /// Damages each collider in range through its rigidbody's IDamageable when it has a rigidbody,
    /// or through its own otherwise; one body with several colliders in range is damaged once per
    /// collider.
    /// </summary>
    private void DamageRange()
    {
        Collider[] objects = Physics.OverlapSphere(transform.position, damageRadius, layerMask);
        foreach (var item in objects)
        {
            IDamageable damageable;
            if (item.attachedRigidbody)
            {
                var id = item.attachedRigidbody.GetComponent<IDamageable>();
                damageable = id;
            }
            else
            {
                damageable = item.GetComponent<IDamageable>();
            }
            if (damageable != null)
            {
                damageable.Damage(furyArgs);
            }
        }
    }

    /// <summary>
    /// Called when the random buttons report done; it ends the slowdown and boosts the player, but
    /// the sequence itself stays open until UpdateMultipleTouch times out.
    /// </summary>
    public void DamageMultipleTouchCounterTarget()
    {
        multipleTouchTimeScale.EnableTimeScale(false);
        PlayerController.Instance.StartSpeedUp(counterBoostSpeed, true, true, GenericAttackType.PlayerQTE);
    }

    public void DamageTarget()
    {
        var damageable = target.DamageInstance;
        damageable.Damage(args);

        // Starts the perfect slowdown after the hit, even when no tap was made.
        if (counterPerfectTimeScale)
            counterPerfectTimeScale.EnableTimeScale(true);
    }

    #endregion

    /// <summary>
    /// The numbers do not follow the flow order; states are only compared for equality.
    /// </summary>
    public enum InputDetectState
    {
        None = 0,
        Prepare = 1,
        BeginDetect = 2,
        EndDetect = 3,
        Detecting = 4,
        PerfectEnd = 5,
        WaitState = 6,
    }
}
