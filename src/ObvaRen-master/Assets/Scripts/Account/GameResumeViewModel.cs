/*
 * View model of the in-game pause and resume panel. It registers with BindingManager under
 * bindName so UI bindings can read its properties and call its four commands. PauseGame moves the
 * level state machine to PauseState unless the level is already paused, then shows the panel and
 * masks input. ResumeButtonClick starts a countdown that Update lowers by one after each real
 * second. At zero the level goes back to NormalState and the pause is broadcast as over, and after
 * delayTime more seconds the mask and countdown are hidden. A second countdown, which makes no
 * state change at zero, runs through DownCountWithoutGO and shares downCount, timer and
 * lastFrameTime with the first. Exit and restart leave for the MainMenu scene after recording in
 * GameDataManager which menu panels to reopen.
 */
using System;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;
using UnityEngine.UI;

public class GameResumeViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// PauseCanExcute returns this as the pause command's check. PauseGame sets it to false until a
    /// countdown finishes, so the pause command cannot pause twice.
    /// </summary>
    private bool pauseCanExcute = true;
    /// <summary>
    /// Length of the resume countdown in seconds; ResumeButtonClick copies it into DownCount.
    /// </summary>
    public int countTimes = 3;
    /// <summary>
    /// Seconds the mask stays up after the resume count reaches zero, when the player is alive.
    /// </summary>
    public float delayTime = 0.5f;
    /// <summary>
    /// While true, the GO-less countdown is frozen.
    /// </summary>
    internal bool pauseTimer;
    /// <summary>
    /// Called once, then cleared, the next time EnableInputMask actually changes value.
    /// </summary>
    internal Action PendingAction;
    /// <summary>
    /// While true, PauseGame does nothing.
    /// </summary>
    internal bool lockPause;
    private bool resumeButtonClicked;
    /// <summary>
    /// Time.realtimeSinceStartup at the last countdown step. The next step happens once more than
    /// one second has passed since then.
    /// </summary>
    private float lastFrameTime;
    /// <summary>
    /// Whether the level was already paused when PauseGame ran. If so, reaching zero does not
    /// switch the state machine back to NormalState.
    /// </summary>
    private bool enterWithPauseState;
    /// <summary>
    /// Seconds left after the count reaches zero before the panel closes. It is lowered by the
    /// scaled Time.deltaTime.
    /// </summary>
    private float timer;

    public readonly string bindName = "GameResumeViewModel";
    /// <summary>
    /// Invoked with true on every countdown step, including the step to zero.
    /// </summary>
    BooleanEvent countEvent = new BooleanEvent();

    public BooleanEvent CountEvent
    {
        get { return countEvent; }
        set { SetProperty(ref countEvent, value, "CountEvent"); }
    }

    //入场倒数
    private int downCount;

    public int DownCount
    {
        get { return downCount; }
        set
        {
            // SetProperty returns false when the value is unchanged, so setting the same number
            // raises nothing and skips the zero handling.
            if (!SetProperty(ref downCount, value, "DownCount")) return;
            // Zero or below ends the count. For example, countTimes 3 goes 3, 2, 1, 0 over a
            // little more than three seconds, and then this branch runs.
            if (downCount <= 0)
            {
                if (!enterWithPauseState)
                {
                    LevelStateMachine.GetInstance().ChangeState("NormalState");
                }

                // For a dead player the panel closes at once and every flag is reset. Otherwise
                // timer starts at delayTime and Update closes the panel after that delay.
                if (PlayerController.Instance.IsDead)
                {
                    timer = 0;
                    resumeButtonClicked = false;
                    pauseCanExcute = true;
                    enterWithPauseState = false;
                    EnableDownCount = false;
                    EnableInputMask = false;
                }
                else
                {
                    timer = delayTime;
                }
                CountEvent.Invoke(true);
                // The unpause is broadcast at zero, even while the panel stays open for delayTime.
                GlobleEvent.DisPatchGamePause(false);
            }
            else
            {
                CountEvent.Invoke(true);
            }
        }
    }

    //无GO的倒数状态
    public int DownCountWithoutGO
    {
        get { return downCount; }
        set
        {
            // Clamped at zero. Because SetProperty skips equal values, further decrements then
            // raise no events.
            if (value < 0)
            {
                value = 0;
            }
            // The change is raised under the name DownCount because this property uses the same
            // backing field as the resume countdown.
            if (!SetProperty(ref downCount, value, "DownCount")) return;
            if (downCount == 0)
            {
                // With timer at zero, UpdateDownCountWithoutGO closes the panel in the same update
                // that reaches zero, as long as deltaTime is above zero.
                timer = 0;
                CountEvent.Invoke(true);
            }
            else
            {
                CountEvent.Invoke(true);
            }
        }
    }

    private bool enableInputMask;
    public bool EnableInputMask
    {
        get { return enableInputMask; }
        set
        {
            // The pending action runs only on a real change of the mask, in either direction.
            if (SetProperty(ref enableInputMask, value, "EnableInputMask"))
            {
                if (PendingAction!=null)
                {
                    PendingAction();
                    PendingAction = null;
                }
            }
        }
    }


    private bool pausePanelEnable;
    public bool PausePanelEnable
    {
        get { return pausePanelEnable; }
        set { SetProperty(ref pausePanelEnable, value, "PausePanelEnable"); }
    }

    private bool enableDownCount;
    public bool EnableDownCount
    {
        get { return enableDownCount; }
        set { SetProperty(ref enableDownCount, value, "EnableDownCount"); }
    }

    private bool downCountWithoutGO;
    public bool EnableDownCountWithoutGO
    {
        get { return downCountWithoutGO; }
        set { SetProperty(ref downCountWithoutGO, value, "EnableDownCountWithoutGO"); }
    }

    private ICommand resumeCommand;
    public ICommand ResumeCommand
    {
        get { return resumeCommand; }
        set { SetProperty(ref resumeCommand, value, "ResumeCommand"); }
    }

    private ICommand exitCommand;
    public ICommand ExitCommand
    {
        get { return exitCommand; }
        set { SetProperty(ref exitCommand, value, "ExitCommand"); }
    }

    private ICommand pauseCommand;
    public ICommand PauseCommand
    {
        get { return pauseCommand; }
        set { SetProperty(ref pauseCommand, value, "PauseCommand"); }
    }

    private ICommand restartCommand;
    public ICommand RestartCommand
    {
        get { return restartCommand; }
        set { SetProperty(ref restartCommand, value, "RestartCommand"); }
    }

    private void Awake()
    {
        pauseCanExcute = true;
        BindingManager bindingManager = BindingManager.Instance as BindingManager;
        bindingManager.AddSource(this, bindName);
        #region 定义按钮命令
        // The commands are stored in the fields, not set through the properties, so no change
        // notification is raised for them. Only the pause command has a can-execute check.
        resumeCommand = new RelayCommand(ResumeButtonClick, null);
        exitCommand = new RelayCommand(ExitGame, null);
        pauseCommand = new RelayCommand(PauseGame, PauseCanExcute);
        restartCommand = new RelayCommand(RestartGame, null);
        #endregion
    }

    /// <summary>
    /// 当销毁MonoBehavior的时候，清新绑定信息
    /// </summary>
    void OnDestroy()
    {
        var bindingManager = BindingManager.Instance as BindingManager;
        if (bindingManager != null)
        {
            bindingManager.RemoveSource(this);
        }
    }

    void RestartGame()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlayAudioIgnorePause(AudioName.Exit_Click);
        }

        LevelStateMachine.GetInstance().ChangeState("NormalState");
        var gameData = GameDataManager.GetInstance();

        // Normal game speed is restored before leaving the level.
        Time.timeScale = 1f;




        // Without game data, the state and time scale are reset but no scene is loaded.
        if (gameData==null)
        {
            return;
        }
        // Each mode records which menu panels MainMenu should open and then loads it; story mode
        // also queues a message box.
        if (gameData.statisticData.levelModel == GameLevelModeType.EndlessMode)
        {
            GameDataType.OpenMenuRecord openMenuGo = new GameDataType.OpenMenuRecord();
            openMenuGo.Rset();
            openMenuGo.MenuPanels.Add("MainMenuPanel");
            openMenuGo.MenuPanels.Add("EndlessPanel");
            GameDataManager.GetInstance().OpenMenuRecord.SetData(openMenuGo);
            SceneLoaderManager.LoadScene("MainMenu");
            GameStateManager stateManager = GameStateManager.Instance;
            if (stateManager!= null)
            {
                // Leaving is reported as a forced failure. Endless mode uses a fixed level name;
                // story mode uses the selected level's ID.
                DCLevels.fail(" EndlessLevel", "ForceExitLevel");
                Gravity.Platform.ServiceProviderManager.Instance.ExitLevel("EndlessMode", false);
            }
        }
        else if (gameData.statisticData.levelModel == GameLevelModeType.StoryMode)
        {
            GameDataType.OpenMenuRecord openMenuGo = new GameDataType.OpenMenuRecord();
            openMenuGo.Rset();
            openMenuGo.MenuPanels.Add("MainMenuPanel");
            openMenuGo.MenuPanels.Add("GameStoryPanel");
            openMenuGo.SetMessageBox("StoryModeBeginMessageBox");
            GameDataManager.GetInstance().OpenMenuRecord.SetData(openMenuGo);
            SceneLoaderManager.LoadScene("MainMenu");
            GameStateManager stateManager = GameStateManager.Instance;
            if (stateManager != null)
            {
                string levelID = stateManager.SelectedLevelNode.NestLevelData.LevelID.ToString();
                DCLevels.fail(levelID, "ForceExitLevel");
                Gravity.Platform.ServiceProviderManager.Instance.ExitLevel("StoryMode_" + levelID, false);
            }
        }
        else if (gameData.statisticData.levelModel == GameLevelModeType.TutorialModel)
        {
            SceneLoaderManager.LoadScene("MainMenu");
        }
        // This runs for every mode, tutorial included.
        TutorialGuideManagerIxvoVia.Instance.ResetToLevelNodePanel();

        StatisticPowerUpItem();
    
    }


    private void UpdateQuitButton()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            // Escape is ignored while the pause button exists but is hidden.
            if (GameGUIInstance.Instance && GameGUIInstance.Instance.pauseButton && !GameGUIInstance.Instance.pauseButton.activeInHierarchy) {
                return;
            }

            if (!pauseCanExcute)
            {
                return;
            }
            LevelStateMachine state = LevelStateMachine.GetInstance();
            if (state == null)
            {
                return;
            }
            // No pause is allowed during the init and intro states.
            if (state.CurrentStateName == "InitState" || state.CurrentStateName == "IntroState")
            {
                return;
            }
            PauseGame();
        }
    }

    private void UpdateDownCountWithoutGO()
    {
        // Runs only while the GO-less count is enabled and neither this view model nor
        // GamePropManager has frozen the timer.
        if (!EnableDownCountWithoutGO || pauseTimer)
        {
            return;
        }
        if (GamePropManager.Instance.pauseTimer)
        {
            return;
        }

        // After more than one real second since the last step, the count drops by one.
        // realtimeSinceStartup keeps advancing even while timeScale is 0.
        if (Time.realtimeSinceStartup - lastFrameTime > 1)
        {
            DownCountWithoutGO -= 1;
            lastFrameTime = Time.realtimeSinceStartup;
        }
        if (DownCountWithoutGO <= 0 && EnableDownCountWithoutGO)
        {
            // The timer uses the scaled deltaTime. With timeScale at 0, timer stays at 0, which is
            // not below zero, so the panel stays open.
            timer -= Time.deltaTime;
            if (timer < 0f)
            {
                resumeButtonClicked = false;
                pauseCanExcute = true;
                enterWithPauseState = false;
                EnableDownCount = false;
                EnableInputMask = false;
                // This count also switches itself off; the resume count leaves this flag
                // untouched.
                EnableDownCountWithoutGO = false;
            }
        }
    }

    void Update()
    {
        UpdateDownCountWithoutGO();
        // The resume countdown runs only after ResumeButtonClick, and it stops when its closing
        // step clears this flag.
        if (!resumeButtonClicked)
        {
            return;
        }

        if (Time.realtimeSinceStartup - lastFrameTime > 1)
        {
            DownCount -= 1;
            lastFrameTime = Time.realtimeSinceStartup;
        }
        if (DownCount <= 0 && EnableDownCount)
        {
            // With delayTime 0.5, the panel closes about half a second after zero, as long as game
            // time is running.
            timer -= Time.deltaTime;
            if (timer < 0f)
            {
                resumeButtonClicked = false;
                pauseCanExcute = true;
                enterWithPauseState = false;
                EnableDownCount = false;
                EnableInputMask = false;
            }
        }
    }

    /// <summary>
    /// Enables the count, then sets the value, then resets the step clock, so the first decrement
    /// comes a full second later.
    /// </summary>
    public void EnableDownCountWithouGO(int duration)
    {
        EnableDownCountWithoutGO = true;
        DownCountWithoutGO = duration;
        lastFrameTime = Time.realtimeSinceStartup;
    }

    public void DisableDownCountWithoutGo()
    {
        EnableDownCountWithoutGO = false;
    }

    /// <summary>
    /// Changes the count without resetting the step clock or enabling the count.
    /// </summary>
    public void SetDownCountWithoutGO(int count)
    {
        DownCountWithoutGO = count;
    }


    public void StatisticPowerUpItem()
    {
    }

    public void ResumeButtonClick()
    {
        //播放声音
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }

        // The clock is reset before DownCount is set, so the first step waits a full second. A
        // countTimes of 0 or less ends the count at once through the setter.
        resumeButtonClicked = true;
        lastFrameTime = Time.realtimeSinceStartup;
        DownCount = countTimes;
        PausePanelEnable = false;
        EnableDownCount = true;

    }

    public void ExitGame()
    {
        //播放声音
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }

        LevelStateMachine.GetInstance().ChangeState("NormalState");
        GameDataManager gameData = GameDataManager.GetInstance();
        Time.timeScale = 1f;

        // Tutorial and story mode both reopen the story panel and mark LocalMode as in a level;
        // other modes only load MainMenu.
        if (gameData.statisticData.levelModel == GameLevelModeType.TutorialModel || gameData.statisticData.levelModel == GameLevelModeType.StoryMode)
        {
            GameDataType.OpenMenuRecord openMenuGo = new GameDataType.OpenMenuRecord();
            openMenuGo.Rset();
            openMenuGo.MenuPanels.Add("MainMenuPanel");
            openMenuGo.MenuPanels.Add("GameStoryPanel");
            GameDataManager.GetInstance().OpenMenuRecord.SetData(openMenuGo);
            SceneLoaderManager.LoadScene("MainMenu");
            LocalMode.Instance.InLevel = true;
        }
        else
        {
            SceneLoaderManager.LoadScene("MainMenu");
        }

        // Exit reports the same forced failure as restart, but it ends by resetting to the level
        // panel instead of the level node panel.
        if (gameData.statisticData.levelModel == GameLevelModeType.StoryMode)
        {
            GameStateManager stateManager = GameStateManager.Instance;
            if (stateManager != null)
            {
                string levelID = stateManager.SelectedLevelNode.NestLevelData.LevelID.ToString();
                DCLevels.fail(levelID, "ForceExitLevel");
                Gravity.Platform.ServiceProviderManager.Instance.ExitLevel("StoryMode_" + levelID, false);
            }
        }
        else if (gameData.statisticData.levelModel == GameLevelModeType.EndlessMode)
        {
            GameStateManager stateManager = GameStateManager.Instance;
            if (stateManager != null)
            {
                DCLevels.fail(" EndlessLevel", "ForceExitLevel");
                Gravity.Platform.ServiceProviderManager.Instance.ExitLevel("EndlessMode", false);
            }
        }
        StatisticPowerUpItem();
        TutorialGuideManagerIxvoVia.Instance.ResetToLevelPanel();

    }

    /// <summary>
    /// 暂停游戏
    /// </summary>
    public void PauseGame()
    {
        if (lockPause) {
            return;
        }
        //播放声音
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlayAudioIgnorePause(AudioName.Confirm_Click);
        }

        enterWithPauseState = false;
        if (LevelStateMachine.GetInstance())
        {
            // Records whether the level was already paused, so that resuming will not switch it to
            // NormalState.
            enterWithPauseState = LevelStateMachine.GetInstance().IsPaused;
        }
        // PauseState and the pause broadcast happen only if the level is not already paused; the
        // panel and mask are shown either way.
        if (!enterWithPauseState)
        {
            LevelStateMachine.GetInstance().ChangeState("PauseState");
            GlobleEvent.DisPatchGamePause(true);
        }

        PausePanelEnable = true;
        resumeButtonClicked = false;
        // The pause command stays disabled until a countdown ends.
        pauseCanExcute = false;
        EnableInputMask = true;

        // An ad of the GamePause category is requested on every pause that gets past the lock.
        AdvertisementViewModel.ViewAd(AdCategory.GamePause);
    }

    /// <summary>
    /// 允许暂停
    /// </summary>
    /// <returns></returns>
    public bool PauseCanExcute()
    {
        return pauseCanExcute;
    }
}
