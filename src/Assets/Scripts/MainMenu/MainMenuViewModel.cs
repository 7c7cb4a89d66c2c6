/*
 * Runs the main menu screen as a bindable view model: it exposes button commands, click counters,
 * an indicator-finger flag and computed level and time-box figures to the UI through the binding
 * system. Start builds the commands first and then registers this object, the player and the bag
 * manager as binding sources. It also hooks the MainMenuPanel enter and exit callbacks and the
 * exit events of the service provider. OnDestroy undoes each of these registrations. Pressing
 * Escape, or an SDK request, opens an exit confirmation. The pressEscapeKey flag blocks further
 * Escape presses until the dialog or SDK callback clears it. StartMask and StopMaskTask pair a
 * mask message box with a timeout task, and only one can be pending at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DataEyeMissionAnalytics;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using Gravity.Platform;
using UnityEngine;

/// <summary>
/// MainMenuViewModel。
/// </summary>
public class MainMenuViewModel : BindableMonoBehaviour
{
    #region Const Field

    /// <summary>
    /// Name under which Start registers this instance as a binding source; OnDestroy removes the
    /// source by instance, not by this name.
    /// </summary>
    private const string bindName = "MainMenuViewModel";

    /// <summary>
    /// Reset to None each time Start runs.
    /// </summary>
    public OpenPageType openPage = OpenPageType.None;

    #endregion

    #region private Field

    private bool enableIndicateFinger;

    /// <summary>
    /// Click counters for the menu buttons. Each Open method increments the matching property and
    /// then sets it back to 0, so its value goes to 1 and returns to 0 on every click.
    /// </summary>
    private int clickChallengeButton;

    private int clickRoleButton;

    private int clickMechaButton;
    private int clickTimeBoxButton;

    private int clickPetButton;

    /// <summary>
    /// Seconds before StartMask's scheduled StopMaskTask closes the mask box. It is serialized, so
    /// the inspector value overrides the default of 20.
    /// </summary>
    [SerializeField]
    private float maskTimeout = 20f;

    private int clickEndlessButton;
    /// <summary>
    /// True from the moment Escape opens the exit dialog until CustomGameExitCallback or OnGameExit
    /// clears it. While it is true, Update ignores further Escape releases.
    /// </summary>
    private bool pressEscapeKey;

    /// <summary>
    /// Holds the scheduled mask timeout while a mask is shown and is null otherwise. StartMask does
    /// nothing while it is set.
    /// </summary>
    private IEnumerator timeoutTask;

    #endregion

    #region 构造函数

    public MainMenuViewModel()
    {

    }
    #endregion

    #region 属性

    /// <summary>
    /// 获取已解锁的关卡数量。
    /// </summary>
    public int UnlockLevels
    {
        // Looks up the state of the level numbered UnlockedLevels. That level counts only if its
        // best star level reaches One; the enums are compared through GetHashCode. Example:
        // UnlockedLevels = 5 with level 5 starred gives 5, while level 5 unstarred or missing
        // gives 4. UnlockedLevels = 0 with no entry gives Max(0, -1) = 0.
        get
        {
            StateMessage stateMessage = GameStateManager.Instance.StateMsg;
            LevelState lastUnlockedLevelState;

            if (stateMessage.LevelStates.TryGetValue(stateMessage.UnlockedLevels, out lastUnlockedLevelState))
            {
                return lastUnlockedLevelState.BestStarLevel.GetHashCode() >= LevelStarNumber.One.GetHashCode() ? Mathf.Max(0, stateMessage.UnlockedLevels) : Mathf.Max(0, stateMessage.UnlockedLevels - 1);
            }
            return Mathf.Max(0, stateMessage.UnlockedLevels - 1);
        }
    }

    /// <summary>
    /// 获取已收集的限制计时宝箱数量。
    /// </summary>
    public int TimeBoxCondition
    {
        // Counts occupied slots whose type is CollectGachabox. Reading this property has a side
        // effect: when the count is above 0 and neither the EndlessTimeBox nor the OpenFreeTimeBox
        // tutorial stage is complete, it saves the OpenFreeTimeBox stage. A binding that reads it
        // can therefore advance tutorial state.
        get
        {
            int count = 0;

            foreach (KeyValuePair<int, GachaboxSlotState> kv in GameStateManager.Instance.StateMsg.GachaboxSlotStates)
            {
                if (kv.Value.GachaboxType == TimeGachaboxType.CollectGachabox && kv.Value.IsOccupy)
                {
                    count++;
                }
            }

            TutorialGuideManagerIxvoVia tg = TutorialGuideManagerIxvoVia.Instance;
            if (count > 0 && !tg.CheckConditionStageStateComplete(ConditionTutorialStage.EndlessTimeBox) && !tg.CheckConditionStageStateComplete(ConditionTutorialStage.OpenFreeTimeBox))
            {
                tg.SaveConditonTutorialState(ConditionTutorialStage.OpenFreeTimeBox);
            }
            return count;
        }
    }

    /// <summary>
    /// 指示当前按钮上是否启用引导手指。
    /// </summary>
    public bool EnableIndicateFinger
    {
        get
        {
            return enableIndicateFinger;
        }
        // Goes through SetProperty with the property name so bound views are notified of the new
        // value.
        set
        {
            SetProperty<bool>(ref enableIndicateFinger, value, "EnableIndicateFinger");
        }
    }

    public bool IsEgame
    {
        // Constant false.
        get
        {
            return false;
        }
    }

    #endregion

    #region Command

    /// <summary>
    /// The command properties stay null until RegisterCommand runs in Start; their setters are
    /// private, so only this class assigns them.
    /// </summary>
    public ICommand RoleCommand { get; private set; }

    public ICommand PetCommand { get; private set; }

    /// <summary>
    /// 打开铭刻面板的命令。
    /// </summary>
    public ICommand ImprintCommand { get; private set; }

    /// <summary>
    /// 显示通常包的命令。
    /// </summary>
    public ICommand ClearLevelBundleCommand { get; private set; }

    public ICommand SPetCommand
    {
        get;
        private set;
    }

    public ICommand MissionCommand
    {
        get;
        private set;
    }

    public ICommand SignCommand
    {
        get;
        private set;
    }

    public ICommand MailBoxCommand
    {
        get;
        private set;
    }

    public ICommand SettingCommand
    {
        get;
        private set;
    }

    public ICommand ArmorCommand
    {
        get;
        private set;
    }

    public ICommand StoryNodeCommand
    {
        get;
        private set;
    }

    public ICommand TimerDropsCommand
    {
        get;
        private set;
    }

    public ICommand EndlessCommand
    {
        get;
        private set;
    }

    public ICommand ShopCommand
    {
        get;
        private set;
    }

    public ICommand VIPCommand
    {
        get;
        private set;
    }

    public ICommand AllCharacterCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// EndlessLockCommand and PetLockCommand show a lock toast, but stay silent while the
    /// tutorial's UnlockingSystem flag is set.
    /// </summary>
    public ICommand EndlessLockCommand
    {
        get;
        private set;
    }

    public ICommand PetLockCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// 打开游戏反馈的命令。
    /// </summary>
    public ICommand FeedbackCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// 打开更多游戏的命令。
    /// </summary>
    public ICommand MoreGameCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// 福利礼包
    /// </summary>
    public ICommand BenefitsCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// 武器礼包
    /// </summary>
    public ICommand WeaponCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// 通关全关卡礼包
    /// </summary>
    public ICommand MaxClearLevelBundleCommand
    {
        get;
        private set;
    }
    #endregion

    #region Duang! 法力值

    public int ClickEndlessButton
    {
        get
        {
            return clickEndlessButton;
        }

        set
        {
            this.SetProperty(ref clickEndlessButton, value, "ClickEndlessButton");
        }
    }

    public int ClickPetButton
    {
        get
        {
            return clickPetButton;
        }

        set
        {
            this.SetProperty(ref clickPetButton, value, "ClickPetButton");
        }
    }

    public int ClickTimeBoxButton
    {
        get
        {
            return this.clickTimeBoxButton;
        }

        set
        {
            this.SetProperty(ref this.clickTimeBoxButton, value, "ClickTimeBoxButton");
        }
    }

    public int ClickChallengeButton
    {
        get
        {
            return clickChallengeButton;
        }

        set
        {
            this.SetProperty(ref clickChallengeButton, value, "ClickChallengeButton");
        }
    }

    public int ClickRoleButton
    {
        get
        {
            return clickRoleButton;
        }

        set
        {
            this.SetProperty(ref clickRoleButton, value, "ClickRoleButton");
        }
    }

    public int ClickMechaButton
    {
        get
        {
            return clickMechaButton;
        }

        set
        {
            this.SetProperty(ref clickMechaButton, value, "ClickMechaButton");
        }
    }

    #endregion

    #region Unity Component

    /// <summary>
    /// 初始化数据。
    /// </summary>
    private void Start()
    {
        // Start prepares the menu: commands, binding sources, screen state callbacks, a one-time
        // VIP bundle popup and the exit event handlers.
        openPage = OpenPageType.None;

        // Commands are created before this object is added as a binding source, so bound buttons
        // find non-null commands when the source appears.
        RegisterCommand();
        BindUtility.AddSource(this, bindName);

        // The player and bag manager are exposed under the names "PlayerInfo" and "GameBagManager"
        // for the menu's bindings.
        BindUtility.AddSource(PlayerCharacter.Instance, "PlayerInfo");
        BindUtility.AddSource(BagManager.Instance, "GameBagManager");

        // OpenPanel and ExitPanel run whenever the MainMenuPanel screen state is entered or left.
        ScreenStates.RegisterStateEvent("MainMenuPanel", OpenPanel, ExitPanel);
        // The flag lives on GameStateManager, so the StartGame VIP bundle popup is shown only
        // while that flag is false, and not on every Start.
        if (!GameStateManager.Instance.IsPopVIPBundle)
        {
            PopManager.Instance.PopItem(PopupCondition.StartGame, PackageCategoryFlag.VIPBundle);
            GameStateManager.Instance.IsPopVIPBundle = true;
        }

        // Both handlers are removed again in OnDestroy.
        ServiceProviderManager.Instance.GameExit += OnGameExit;
        ServiceProviderManager.Instance.ShowGameExit += OnShowGameExit;

        EnableIndicateFinger = false;
        PopManager.Instance.NoOperatePopupItem();
    }

    /// <summary>
    /// 取消初始化。
    /// </summary>
    private void OnDestroy()
    {
        // Unsubscribes only when the service instance passes Unity's object test. The binding
        // sources and screen state callbacks below are removed without any such check.
        if(ServiceProviderManager.Instance)
        {
            ServiceProviderManager.Instance.GameExit -= OnGameExit;
            ServiceProviderManager.Instance.ShowGameExit -= OnShowGameExit;
        }

        BindUtility.RemoveSource(this);
        BindUtility.RemoveSource(PlayerCharacter.Instance);
        BindUtility.RemoveSource(BagManager.Instance);
        ScreenStates.UnregisterStateEvent("MainMenuPanel", OpenPanel, ExitPanel);
    }

    private void Update()
    {
        // GetKeyUp fires once per key release, and the pressEscapeKey test stops a second release
        // from opening another exit dialog.
        if (Input.GetKeyUp(KeyCode.Escape) && !pressEscapeKey)
        {
            GameExit();
        }
    }
    #endregion

    #region 注册事件

    /// <summary>
    /// 注册按钮的事件
    /// </summary>
    private void RegisterCommand()
    {
        // Wraps each private Open or tip method in a RelayCommand; the feedback command is written
        // inline and opens the feedback message box with empty args.
        RoleCommand = new RelayCommand(OpenRole);
        ArmorCommand = new RelayCommand(OpenArmor);
        PetCommand = new RelayCommand(OpenPet);
        PetLockCommand = new RelayCommand(PetLockTip);
        ImprintCommand = new RelayCommand(OpenImprint);
        ClearLevelBundleCommand = new RelayCommand(OpenClearLevelBundle);
        MaxClearLevelBundleCommand = new RelayCommand(OpenMaxClearLevelBundle);
        SPetCommand = new RelayCommand(OpenSPet);
        MissionCommand = new RelayCommand(OpenMission);
        SignCommand = new RelayCommand(OpenSign);
        MailBoxCommand = new RelayCommand(OpenMailBox);
        SettingCommand = new RelayCommand(OpenSetting);
        BenefitsCommand = new RelayCommand(OpenBenefits);
        WeaponCommand = new RelayCommand(OpenWeaponBundle);
        StoryNodeCommand = new RelayCommand(OpenStory);
        TimerDropsCommand = new RelayCommand(OpenDrops);
        EndlessCommand = new RelayCommand(OpenEndless);
        ShopCommand = new RelayCommand(OpenShop);
        VIPCommand = new RelayCommand(OpenVIP);
        AllCharacterCommand = new RelayCommand(OpenAllCharacter);
        EndlessLockCommand = new RelayCommand(EndlessLockTip);
        MoreGameCommand = new RelayCommand(MoreGame);
        FeedbackCommand = new RelayCommand(() =>
        {
            var eventargs = new MessageBoxManager.MessageBoxArgs();
            MessageBoxManager.Instance.Open("FeedbackMessageBox", eventargs);
        });
    }

    /// <summary>
    /// Restores the main menu scene: character, mecha, pet and menu model groups are shown, the
    /// role scene and the panel camera groups are hidden, and the main menu character camera is
    /// left active. The pet model is turned on here, and ExitPanel turns it off.
    /// </summary>
    public void OpenPanel()
    {
        var CameraManager = MainMenuCameraGroupManager.GetInstance();
        CameraManager.SetCameraGroupActive("MainMenuCharacter", true);
        GameMainMenuModelManager modelmanager = GameMainMenuModelManager.GetInstance();
        modelmanager.ActiveModelGroup("CharacterModel", true);
        modelmanager.ActiveModelGroup("MechaModel", true);
        modelmanager.ActiveModelGroup("PetModel", true);
        modelmanager.ActiveModelGroup("MainMenuScene", true);
        modelmanager.ActiveModelGroup("RoleScene", false);
        var cameramanager = MainMenuCameraGroupManager.GetInstance();
        cameramanager.SetCameraGroupActive("CharacterPanel", false);
        cameramanager.SetCameraGroupActive("MainMenuCharacter", true);
        cameramanager.SetCameraGroupActive("MechaPanel", false);
        CharacterCustomManager.GetInstance().ActivePetModel(true);
        EnableIndicateFinger = false;

        PopManager.Instance.NoOperatePopupItem();

        // Paired with ExitMainView in ExitPanel, so the service provider is told when the main
        // view is entered and left.
        ServiceProviderManager.Instance.ToMainView();
    }

    public void ExitPanel()
    {
        ServiceProviderManager.Instance.ExitMainView();

        EnableIndicateFinger = false;
        CharacterCustomManager.GetInstance().ActivePetModel(false);

    }

    /// <summary>
    /// Pattern shared by the panel openers: click sound, a counter bump and reset, entering the
    /// named menu, then an analytics event named after the DataEye enum value.
    /// </summary>
    private void OpenRole()
    {
        PlayConfirmAudio();
        ClickRoleButton++;
        ClickRoleButton = 0;

        ScreenManager.Instance.EnterMenu("RolePanel");

        DCEvent.onEvent(DataEyeEventType.Growth_Role_Btn.ToString());
    }

    /// <summary>
    /// Runs after the pet bundle popup opened in OpenPet is closed, and clears the UnlockingSystem
    /// flag that OpenPet set.
    /// </summary>
    private void OnPackageExit()
    {
        TutorialGuideManagerIxvoVia.Instance.UnlockingSystem = false;
    }

    private void OpenArmor()
    {
        PlayConfirmAudio();
        ClickMechaButton++;
        ClickMechaButton = 0;

        ScreenManager.Instance.EnterMenu("WeaponPanel");

        DCEvent.onEvent(DataEyeEventType.Growth_Mecha_Btn.ToString());
    }

    private void OpenPet()
    {
        PlayConfirmAudio();
        ClickPetButton++;
        ClickPetButton = 0;

        ScreenManager.Instance.EnterMenu("PetPanel");

        // While UnlockingSystem is true, PetLockTip and EndlessLockTip return without a toast. The
        // tutorial mask is hidden here as well.
        TutorialGuideManagerIxvoVia.Instance.UnlockingSystem = true;
        TutorialGuideManagerIxvoVia.Instance.mask.gameObject.SetActive(false);

        // OnPackageExit is passed as the last argument, and it resets UnlockingSystem when the
        // popup ends.
        PopManager.Instance.PopItem(
            PopupCondition.EntePet,
            PackageCategoryFlag.SPetBundle,
            null,
            OnPackageExit
            );

        DCEvent.onEvent(DataEyeEventType.Growth_Pet_Btn.ToString());
    }

    private void PetLockTip()
    {
        if (TutorialGuideManagerIxvoVia.Instance.UnlockingSystem)
        {
            return;
        }
        InstanceManager.Instance.toast.ShowGeneralText(GameDataSet.GetHintText("PetLockText"));
    }

    private void OpenImprint()
    {
        PlayConfirmAudio();
        ScreenManager.Instance.EnterMenu("ImprintPanel");

        DCEvent.onEvent(DataEyeEventType.Growth_Imprint_Btn.ToString());
    }

    /// <summary>
    /// The bundle openers each pop their package category in normal state and then call ViewAd with
    /// the MainMenuBundle category.
    /// </summary>
    private void OpenClearLevelBundle()
    {
        PlayConfirmAudio();
        PopManager.Instance.PopItemWithNoramlState(PackageCategoryFlag.ClearLevelBundle);
        AdvertisementViewModel.ViewAd(AdCategory.MainMenuBundle);
    }

    private void OpenWeaponBundle()
    {
        PlayConfirmAudio();
        PopManager.Instance.PopItemWithNoramlState(PackageCategoryFlag.WeaponBundle);
        AdvertisementViewModel.ViewAd(AdCategory.MainMenuBundle);
    }

    private void OpenSPet()
    {
        PlayConfirmAudio();
        PopManager.Instance.PopItemWithNoramlState(PackageCategoryFlag.SPetBundle);
        AdvertisementViewModel.ViewAd(AdCategory.MainMenuBundle);
    }

    private void OpenMission()
    {
        PlayConfirmAudio();

        ScreenManager.Instance.EnterMenu("MissionPanel");

        DCEvent.onEvent(DataEyeEventType.Mission_Btn.ToString());
    }

    private void OpenSign()
    {
        PlayConfirmAudio();
        var eventargs = new MessageBoxManager.MessageBoxArgs();
        MessageBoxManager.Instance.Open("SignMessageBox", eventargs);

        DCEvent.onEvent(DataEyeEventType.Sign_Btn.ToString());
    }

    private void OpenMailBox()
    {
        PlayConfirmAudio();
        var eventargs = new MessageBoxManager.MessageBoxArgs();
        MessageBoxManager.Instance.Open("MailBoxMessageBox", eventargs);
    }

    private void OpenSetting()
    {
        PlayConfirmAudio();
        var eventargs = new MessageBoxManager.MessageBoxArgs();
        MessageBoxManager.Instance.Open("SettingMessageBox", eventargs);
    }

    private void OpenStory()
    {
        PlayConfirmAudio();
        ClickChallengeButton++;
        ClickChallengeButton = 0;

        ScreenManager.Instance.EnterMenu("GameStoryPanel");
    }

    private void OpenDrops()
    {
        PlayConfirmAudio();
        ClickTimeBoxButton++;
        ClickTimeBoxButton = 0;

        ScreenManager.Instance.EnterMenu("TimerDropsPanel");
    }

    private void OpenEndless()
    {
        PlayConfirmAudio();
        ClickEndlessButton++;
        ClickEndlessButton = 0;

        ScreenManager.Instance.EnterMenu("EndlessPanel");
    }

    private void EndlessLockTip()
    {
        if (TutorialGuideManagerIxvoVia.Instance.UnlockingSystem)
        {
            return;
        }
        InstanceManager.Instance.toast.ShowGeneralText(GameDataSet.GetHintText("EndlessModelLock"));
    }
    private void OpenShop()
    {
        PlayConfirmAudio();
        ScreenManager.Instance.EnterMenu("ShopPanel");
    }
    private void OpenVIP()
    {
        PlayConfirmAudio();
        ScreenManager.Instance.EnterMenu("VIPPanel");

        DCEvent.onEvent(DataEyeEventType.Vip_Btn.ToString());
    }

    private void OpenAllCharacter()
    {
        PlayConfirmAudio();
        PopManager.Instance.PopItemWithNoramlState(PackageCategoryFlag.AllCharacterBundle);

        AdvertisementViewModel.ViewAd(AdCategory.MainMenuBundle);
    }

    private void OpenBenefits()
    {
        PlayConfirmAudio();
        PopManager.Instance.PopItemWithNoramlState(PackageCategoryFlag.BenefitsBundle);

        AdvertisementViewModel.ViewAd(AdCategory.MainMenuBundle);
    }

    /// <summary>
    /// 打开通关包
    /// </summary>
    private void OpenMaxClearLevelBundle()
    {
        PlayConfirmAudio();
        PopManager.Instance.PopItemWithNoramlState(PackageCategoryFlag.MaxClearLevelBundle);

        AdvertisementViewModel.ViewAd(AdCategory.MainMenuBundle);
    }
    #endregion

    #region Public Method

    /// <summary>
    /// 播放确认音效
    /// </summary>
    public void PlayConfirmAudio()
    {
        // The audio manager is tested with Unity's object check before use, so the click sound is
        // skipped when no instance exists.
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }
    #endregion

    #region Private Method

    /// <summary>
    /// 设置副本主界面按钮激活下一关按钮上引导手指。
    /// </summary>
    public void EnableCharacterPackageIndicate(float duration)
    {
        // Restarts the wait that decides whether to show the indicator finger after the given
        // number of seconds.
        StopCoroutine(WaitPopCharacterIndicate(duration));
        StartCoroutine(WaitPopCharacterIndicate(duration));
    }

    /// <summary>
    /// Example: with delta = 3, after 3 seconds the finger is shown if no tutorial is enabled and
    /// hidden if one is.
    /// </summary>
    private IEnumerator WaitPopCharacterIndicate(float delta)
    {
        yield return new WaitForSeconds(delta);
        if (TutorialGuideManagerIxvoVia.Instance.CheckTutorialEnabled())
        {
            EnableIndicateFinger = false;
        }
        else
        {
            EnableIndicateFinger = true;
        }
    }

    /// <summary>
    /// Handles the service provider's exit result: true quits the application, and in every case
    /// the Escape guard is cleared.
    /// </summary>
    private void OnGameExit(bool quit)
    {
        if(quit)
        {
            Application.Quit();
        }
        pressEscapeKey = false;
    }

    /// <summary>
    /// Builds the exit confirmation from hint texts, with CustomGameExitCallback as its result
    /// handler. Any current package and its close callback are cleared first. When the SDK asks for
    /// a package on quit, the package named by QuitPackage is converted to the enum and popped. In
    /// that case the exit box opens only from that popup's callback; otherwise it opens at once.
    /// </summary>
    private void OnShowGameExit()
    {
        var args = new MessageBoxManager.MessageBoxArgs();
        args.titleText = GameDataSet.GetHintText("GameExit_Title_Text");
        args.messageText = GameDataSet.GetHintText("GameExit_Message");
        args.resultCallback = CustomGameExitCallback;

        if (SDKManager.Instance.IsPopPackageOnQuit)
        {
            if (LocalMode.Instance.CurrentPackage != PackageCategoryFlag.None)
            {
                LocalMode.Instance.CurrentPackage = PackageCategoryFlag.None;
                GlobleEvent.packageCloseCall = null;
            }

            PackageCategoryFlag package = DataLoader.GetType<PackageCategoryFlag>(SDKManager.Instance.QuitPackage.ToString());                   
            PopManager.Instance.PopItemWithNoramlState(package, null, () =>
            {
                MessageBoxManager.Instance.Open("GameExitMessagebox", args);
            });
            // The popped package is recorded as current after the popup call returns.
            LocalMode.Instance.CurrentPackage = package;
        }
        else
        {
            if (LocalMode.Instance.CurrentPackage != PackageCategoryFlag.None)
            {
                LocalMode.Instance.CurrentPackage = PackageCategoryFlag.None;
                GlobleEvent.packageCloseCall = null;
            }
            MessageBoxManager.Instance.Open("GameExitMessagebox", args);
        }
    }

    /// <summary>
    /// The guard is set after the dialog opens, so Update ignores Escape until a callback resets
    /// it.
    /// </summary>
    private void GameExit()
    {
        OnShowGameExit();
        pressEscapeKey = true;
    }

    /// <summary>
    /// Yes quits the application; any other result just re-enables Escape.
    /// </summary>
    private void CustomGameExitCallback(MessageBoxResult result)
    {
        if (result == MessageBoxResult.Yes)
        {
            Application.Quit();
        }

        pressEscapeKey = false;
    }

    private void MoreGame()
    {
        SDKManager.Instance.MoreGames();
    }

    /// <summary>
    /// Opens the mask message box and schedules StopMaskTask to run after maskTimeout seconds; a
    /// second call before the mask closes returns immediately.
    /// </summary>
    public void StartMask()
    {
        if (this.timeoutTask != null)
        {
            return;
        }

        MessageBoxManager.MessageBoxArgs MessageBoxArgs = new MessageBoxManager.MessageBoxArgs();
        MessageBoxManager.Instance.Open("MaskMessageBox",MessageBoxArgs);

        this.timeoutTask = TimeService.Instance.CreateScheduledAction(StopMaskTask, TimeSpan.FromSeconds(this.maskTimeout));
        TimeService.Instance.StartTask(this.timeoutTask);
    }

    /// <summary>
    /// Called by the timeout or directly. It closes the mask box and, when a task is pending, stops
    /// it and clears the field so StartMask can run again.
    /// </summary>
    public void StopMaskTask()
    {
        MessageBoxManager.Instance.Close("MaskMessageBox",true);

        if (this.timeoutTask != null)
        {
            TimeService.Instance.StopTask(this.timeoutTask);
            this.timeoutTask = null;
        }
    }
    #endregion
}
