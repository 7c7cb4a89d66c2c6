/*
 * Drives the end-of-level results screen: Start reads the finished level's statistics and task
 * targets, registers itself and its task models with the binding manager, sends per-task progress
 * to the server and moves on to the statistic panel. Reaching that panel runs coroutines that
 * count up stars, then fire star and target effects, then roll the score, coin and dog-food
 * numbers. Leaderboard replies fill the top-three list and the player's own and next entries, and
 * may raise a rank-change event before moving on. Button commands record which menu panels to
 * reopen and load the main menu scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using Gravity.DataBinding;
using Gravity.IxvoVia;
using Gravity.Platform;
using System;

public class StatisticViewModel : BindableMonoBehaviour
{
    private const string RankPanel = "RankPanel";
    /// <summary>
    /// Menu name that NextPanel switches to; its state event, registered in Start, runs
    /// EnterStatisticPanel.
    /// </summary>
    private const string StatisticPanel = "StatisticPanel";
    /// <summary>
    /// Set to true once a leaderboard reply succeeds, and bound to the view under EnableRankChange.
    /// </summary>
    bool enableRankChange = false;
    public bool EnableRankChange
    {
        get
        {
            return this.enableRankChange;
        }
        set
        {
            this.SetProperty(ref this.enableRankChange, value, "EnableRankChange");
        }
    }

    //关卡排名变化
    private long lastLevelRank = 0;
    /// <summary>
    /// Rank pair compared by PlayerLevelRankUp: current comes from the player's own leaderboard
    /// entry, last from PlayerCharacter.currentNodeRank; both stay 0 until a successful leaderboard
    /// reply sets them.
    /// </summary>
    private long currentLevelRank = 0;

    private FriendItem selfFriendItem;          //玩家自己的信息
    private FriendItem rankDownFriendItem;      //排名掉落玩家的信息
    /// <summary>
    /// Raised with true by PlayerLevelRankUp when the rank changed downward in number;
    /// RankChangeConfirmCommand then continues to the statistic panel.
    /// </summary>
    private BoolUnityEvent rankChangeEvent = new BoolUnityEvent();
    public BoolUnityEvent RankChangeEvent
    {
        get
        {
            return this.rankChangeEvent;
        }
        set
        {
            this.SetProperty(ref this.rankChangeEvent, value, "RankChangeEvent");
        }
    }

    public ICommand RankChangeConfirmCommand { get; private set; }

    /// <summary>
    /// Creates the two rank items and registers them as binding sources under fixed keys; ClearRank
    /// removes these same instances, so the fields must not be replaced between the two calls.
    /// </summary>
    void InitRank()
    {
        selfFriendItem = new FriendItem();
        rankDownFriendItem = new FriendItem();

        RankChangeConfirmCommand = new RelayCommand(RankChangeConfirm);

        BindingManager bindingManager = Gravity.DataBinding.BindingManager.Instance;
        if (bindingManager != null)
        {
            bindingManager.AddSource(this.selfFriendItem, "SelfFriendItem");
            bindingManager.AddSource(this.rankDownFriendItem, "RankDownFriendItem");
        }
    }

    /// <summary>
    /// Called from OnDestroy; it unregisters the rank items before dropping the references, because
    /// RemoveSource is given the same instances that InitRank added.
    /// </summary>
    void ClearRank()
    {
        BindingManager bindingManager = Gravity.DataBinding.BindingManager.Instance;
        if (bindingManager != null)
        {
            bindingManager.RemoveSource(selfFriendItem);
            bindingManager.RemoveSource(rankDownFriendItem);
        }
        selfFriendItem = null;
        rankDownFriendItem = null;
    }

    /// <summary>
    /// Worked cases: last 5 and current 3 raises RankChangeEvent and waits for the confirm command;
    /// last 3 and current 5, or last 0 with any current, goes straight to the statistic panel.
    /// </summary>
    void PlayerLevelRankUp()
    {
        if (lastLevelRank <= currentLevelRank)
        {
            NextPanel();
            return;
        }

        RankChangeEvent.Invoke(true);
    }

    void RankChangeConfirm()
    {
        NextPanel();
    }

    bool isStoryMode;
    public bool IsStoryMode
    {
        get
        { return isStoryMode; }
        set
        { SetProperty(ref isStoryMode, value, "IsStoryMode"); }
    }

    string targetDesc;
    public string TargetDesc 
    {
        get
        { return targetDesc; }
        set
        { SetProperty(ref targetDesc, value, "TargetDesc"); }
    }

    /// <summary>
    /// Read-only pass-through to the selected level with no setter, so OnReplyEndStoryLevelEvent
    /// raises its change notification by name to refresh bound views; it throws a
    /// NullReferenceException if the state manager or selected node is null.
    /// </summary>
    public int LevelID
    {
        get
        { return GameStateManager.Instance.SelectedLevelNode.NestLevelData.LevelID; }
    }

    int clickMainMenuButton;
    public int ClickMainMenuButton 
    {
        get
        { return clickMainMenuButton; }
        set
        { SetProperty(ref clickMainMenuButton, value, "ClickMainMenuButton"); }
    }
    
    bool isFullStar;
    public bool IsFullStar
    {
        get
        { return isFullStar; }
        set
        { SetProperty(ref isFullStar, value, "IsFullStar"); }
    }

    bool isPickUpEmpty;
    public bool IsPickUpEmpty
    {
        get
        { return isPickUpEmpty; }
        set
        { SetProperty(ref isPickUpEmpty, value, "IsPickUpEmpty"); }
    }

    ObservableList<RewardItemModel> playerLevelUpRewardList;
    public ObservableList<RewardItemModel> PlayerLevelUpRewardList
    {
        get { return playerLevelUpRewardList; }
        set { SetProperty(ref playerLevelUpRewardList, value, "PlayerLevelUpRewardList"); }
    }

    /// <summary>
    /// Filled from the server reward list in OnReplyEndStoryLevelEvent; Start creates it empty
    /// before any reply can append to it.
    /// </summary>
    ObservableList<RewardItemModel> rewardItemList;
    public ObservableList<RewardItemModel> RewardItemList
    {
        get { return rewardItemList; }
        set { SetProperty(ref rewardItemList, value, "RewardItemList"); }
    }

    /// <summary>
    /// Holds at most the first three leaderboard entries in reply order and is cleared on each
    /// successful reply.
    /// </summary>
    ObservableList<FriendItem> topFriendList;
    public ObservableList<FriendItem> TopFriendList
    {
        get { return this.topFriendList; }
        set { this.SetProperty(ref this.topFriendList, value, "TopFriendList"); }
    }

    bool isSuccess;
    public bool IsSuccess
    {
        get { return this.isSuccess; }
        set { SetProperty(ref isSuccess, value, "IsSuccess"); }
    }

    int starNumber;
    public int StarNumber 
    {
        get
        { return starNumber; }
        set
        { SetProperty(ref starNumber, value, "StarNumber"); }
    }

    long score;
    public long Score 
    {
        get
        { return score; }
        set
        { SetProperty(ref score, value, "Score"); }
    }

    float progress;
    public float Progress
    {
        get
        { return progress; }
        set
        { SetProperty(ref this.progress, value, "Progress"); }
    }

    int firstTaskNumber;
    public int FirstTaskNumber 
    {
        get
        { return firstTaskNumber; }
        set
        { SetProperty(ref firstTaskNumber, value, "FirstTaskNumber"); }  
    }

    int secondTaskNumber;
    public int SecondTaskNumber 
    {
        get
        { return secondTaskNumber; }
        set
        { SetProperty(ref secondTaskNumber, value, "SecondTaskNumber"); }
    }

    int thirdTaskNumber;
    public int ThirdTaskNumber 
    {
        get
        { return thirdTaskNumber; }
        set
        { SetProperty(ref thirdTaskNumber, value, "ThirdTaskNumber"); }
    }

    int dogFood;
    public int DogFood
    {
        get
        { return dogFood; }
        set
        { SetProperty(ref dogFood, value, "DogFood"); }
    }

    /// <summary>
    /// LoadData sets this from the statistic score scale truncated to a whole number; a change also
    /// notifies ViewScoreScale, which is derived from this field and has no setter of its own.
    /// </summary>
    float scoreScale;
    public float ScoreScale 
    {
        get
        { return scoreScale; }
        set
        { 
            if (this.SetProperty(ref scoreScale, value, "ScoreScale"))
            {
                this.NotifyPropertyChanged("ViewScoreScale");
            }
        }
    }

    bool isBestScore;
    public bool IsBestScore
    {
        get
        { return isBestScore; }
        set
        { SetProperty(ref isBestScore, value, "IsBestScore"); }
    }

    long coin ;
    public long Coin 
    {
        get
        { return coin; }
        set 
        { SetProperty(ref this.coin , value, "Coin"); }
    }

    /// <summary>
    /// Stored as the statistic coin scale times 100, truncated, so 1.25 becomes 125; a change also
    /// notifies ViewCoinScale, which derives from it.
    /// </summary>
    float coinScale;
    public float CoinScale 
    {
        get
        { return coinScale; }
        set
        {
            if (this.SetProperty(ref coinScale, value, "CoinScale"))
            {
                this.NotifyPropertyChanged("ViewCoinScale");
            }
        }
       
    }

    /// <summary>
    /// Turned on only at the end of ScoreAndCoinScroll, after the rolled values have been set to
    /// their exact totals.
    /// </summary>
    bool showScaleItems = false;
    public bool ShowScaleItems
    {
        get
        { return showScaleItems; }
        set
        { SetProperty(ref showScaleItems, value, "ShowScaleItems"); }
    }

    string awardItemIconName;
    public string AwardItemIconName
    {
        get
        { return awardItemIconName; }
        set
        { SetProperty(ref awardItemIconName, value, "AwardItemIconName"); }
    }

    int awardCount;
    public int AwardCount
    {
        get
        { return awardCount; }
        set
        { SetProperty(ref awardCount, value, "AwardCount"); }
    }

    /// <summary>
    /// Shows the scale minus one, floored at zero: a CoinScale of 125 gives 124, and a CoinScale of
    /// 0 gives 0.
    /// </summary>
    public float ViewCoinScale
    {
        get
        { return Mathf.Clamp(coinScale - 1f, 0f, float.MaxValue); }
    }

    /// <summary>
    /// Same rule as ViewCoinScale: a ScoreScale of 2 gives 1, and 1 or less gives 0; since LoadData
    /// truncates first, a statistic scale of 1.8 becomes 1 and shows 0.
    /// </summary>
    public float ViewScoreScale 
    {
        get
        { return Mathf.Clamp(scoreScale - 1f, 0f, float.MaxValue); }
    }

    /// <summary>
    /// True when a successful leaderboard reply put at least one entry into TopFriendList; it
    /// decides whether PlayerLevelRankUp runs or the flow goes straight to the statistic panel.
    /// </summary>
    bool isHaveFriend = false;
    public bool IsHaveFriend
    {
        get
        { return this.isHaveFriend; }
        set
        { SetProperty(ref this.isHaveFriend, value, "IsHaveFriend"); }
    }

    public ICommand ClickShareButton
    {
        get; private set;
    }

    public ICommand ClickBackStoryButton 
    {
        get; private set;
    }

    public ICommand ClickAgainButton 
    {
        get; private set;
    }

    public ICommand ContinueCommand
    {
        get; private set;
    }

    public ICommand UpgradeCommand
    {
        get; private set;
    }

    PlayerCharacter playerInfo;
    GameDataManager gameDataManager;

    /// <summary>
    /// Seconds before StartTimeout's scheduled action runs, which closes the network message box
    /// and moves on.
    /// </summary>
    private float networkTimeout = 10f;
    /// <summary>
    /// Seconds between stars in TaskStarHighLight; keep it longer than starFxPlayInterval, because
    /// PlayStarFx reads targetNumber after its own wait and would otherwise see a later star's
    /// count.
    /// </summary>
    public float starhighLightInterval = 0.3f;
    public float starFxPlayInterval = 0.1f;
    public float targetFxTotalInterval = 0.5f;
    public float targetFxInterval = 0.2f;
    /// <summary>
    /// Frames ScoreAndCoinScroll takes to roll score and coin up; it must be above zero, since the
    /// totals are divided by it and a zero divisor throws for long values.
    /// </summary>
    public int scorllScoreAndCoinFrameCount = 60;

    /// <summary>
    /// Order matters: gameDataManager must be assigned before InitStatisticData, whose LoadData and
    /// PopPackage use it; InitStatisticData builds the task models registered as sources below and
    /// reads taskModelDataDic, and SendTaskData runs afterwards because it sets that dictionary to
    /// null.
    /// </summary>
    void Start()
    {
        // Defaults until the end-level reply; IsPickUpEmpty turns false only if the statistics
        // report collected dog food.
        IsPickUpEmpty = true;
        IsHaveFriend = false;

        topFriendList = new ObservableList<FriendItem>();
        playerInfo = PlayerCharacter.Instance;
        gameDataManager = GameDataManager.GetInstance();
        rewardItemList = new ObservableList<RewardItemModel>();
        playerLevelUpRewardList = new ObservableList<RewardItemModel>();

        ClickShareButton = new RelayCommand(ClickShare);
        ClickBackStoryButton = new RelayCommand(ClickBackStoryAction);
        ClickAgainButton = new RelayCommand(ClickAgainAction);
        ContinueCommand = new RelayCommand(ContinueAction);
        UpgradeCommand = new RelayCommand(() => { ClickUpgradeButtonAction(); });
       

        InitRank();
        InitStatisticData();

        if (Gravity.DataBinding.BindingManager.Instance != null)
        {
            BindingManager.Instance.AddSource(this, "StatisticViewModel");
            BindingManager.Instance.AddSource(playerInfo, "PlayerInfo");
            BindingManager.Instance.AddSource(firstTaskModel, "FirstTaskModel");
            BindingManager.Instance.AddSource(secondTaskModel, "SecondTaskModel");
            BindingManager.Instance.AddSource(thirdTaskModel, "ThirdTaskModel");
        }
        if (ScreenManager.Instance)
        {
            // EnterStatisticPanel is the state callback for the statistic panel;
            // OnReplyEndStoryLevelEvent also calls it directly.
            ScreenManager.Instance.RegisterStateEvent(StatisticPanel, EnterStatisticPanel, null);
        }

        if (ClientService.Instance != null)
        {
            // The server's reply to SendTaskData arrives through this event; OnDestroy
            // unsubscribes the same handler.
            ClientService.Instance.ReplyEndStoryLevelEvent += this.OnReplyEndStoryLevelEvent;
        }

        if (LocalServerService.Instance != null)
        {
            LocalServerService.Instance.NetworkModeChanged += this.OnNetworkModeChanged;
        }
        // With no client service, SendTaskData moves straight to the statistic panel instead of
        // waiting for a reply.
        SendTaskData();
        GameStateManager gameStateManager = GameStateManager.Instance;
        StatisticPowerUpItem(gameStateManager.SelectedLevelNode);
       // Paired with ExitSettlement in OnDestroy.
       Gravity.Platform.ServiceProviderManager.Instance.ToSettlement();
    }

    /// <summary>
    /// Stops a pending network timeout so its action cannot run while the object is disabled.
    /// </summary>
    void OnDisable()
    {
        StopTimeout();
    }

    /// <summary>
    /// Undoes Start's settlement entry, rank sources, event subscriptions and binding sources; the
    /// view model itself is removed last, after its task models.
    /// </summary>
    void OnDestroy()
    {
        if (ServiceProviderManager.Instance != null)
        {
            ServiceProviderManager.Instance.ExitSettlement();
        }

        ClearRank();

        if (LocalServerService.Instance != null)
        {
            LocalServerService.Instance.NetworkModeChanged -= this.OnNetworkModeChanged;
        }
        if (Gravity.DataBinding.BindingManager.Instance != null)
        {
            var bindingManager = Gravity.DataBinding.BindingManager.Instance;
            if (playerInfo != null)
            {
                bindingManager.RemoveSource(this.playerInfo);
            }
            bindingManager.RemoveSource(this.firstTaskModel);
            bindingManager.RemoveSource(this.secondTaskModel);
            bindingManager.RemoveSource(this.thirdTaskModel);
            bindingManager.RemoveSource(this);
        }
        playerInfo = null;
        this.gameDataManager = null;
        if (ClientService.Instance != null)
        {
            ClientService.Instance.ReplyEndStoryLevelEvent -= this.OnReplyEndStoryLevelEvent;
        }
    }

    bool pressEscapeKey = false;
    /// <summary>
    /// Quits only on Yes; pressEscapeKey is cleared for any answer.
    /// </summary>
    void QuitHandler(MessageBoxResult result)
    {
        if (result == MessageBoxResult.Yes)
        {
            Application.Quit();
        }
        pressEscapeKey = false;
    }

    /// <summary>
    /// The task models must exist before LoadData, which reads their MaxProgress, and LoadData must
    /// set data before PopPackage reads its star level.
    /// </summary>
    private void InitStatisticData()
    {
        InitLevelTaskData();
        LoadData();
        PopPackage();
    }

    /// <summary>
    /// One model per star target, built from level targets A, B and C by InitLevelTaskData and
    /// marked done one by one in TaskStarHighLight.
    /// </summary>
    public GameTaskModel firstTaskModel;
    public GameTaskModel secondTaskModel;
    public GameTaskModel thirdTaskModel;

    /// <summary>
    /// Whether each target was met, computed by InitLevelTaskData from the level's task progress;
    /// TaskStarHighLight copies these onto the models' IsDone flags.
    /// </summary>
    public bool firstTaskDone = false;
    public bool secondTaskDone = false;
    public bool thirdTaskDone = false;

    

    /// <summary>
    /// Builds the end-level message from taskModelDataDic, rounding each progress up so 2.3 becomes
    /// 3, then clears the dictionary, so a second call returns early. If the manager or dictionary
    /// is missing, nothing is sent and the panel does not advance.
    /// </summary>
    void SendTaskData()
    {
        if (gameDataManager == null || gameDataManager.taskModelDataDic == null)
        { return; }
        StoryLevelEndMessage levelEndMsg = new StoryLevelEndMessage();
        levelEndMsg.isClearLevel = IsSuccess;
        foreach (var taskData in gameDataManager.taskModelDataDic)
        {
          levelEndMsg.valueDictionary.Add(taskData.Key,Mathf.CeilToInt(taskData.Value.CurrentDoneProgress));
        }
        // Read before the request is sent, so EndStoryLevel later compares against the best score
        // as it stood at this moment.
        lastBestScore = GameStateManager.Instance.SelectedLevelNode.BestLevelScore;
        if (Gravity.IxvoVia.ClientService.Instance != null)
        {
            ClientService.Instance.ServerService.EndStoryLevel(levelEndMsg);
        }
        else
        {
            NextPanel();
        }
        gameDataManager.taskModelDataDic = null;

    }

    public void StatisticPowerUpItem(LevelNodeInfo nodeInfo)
    {
    }

    /// <summary>
    /// Each button action writes the panels to reopen into OpenMenuRecord and then loads the
    /// MainMenu scene; apart from the click sound, none of them does anything when gameDataManager
    /// is null.
    /// </summary>
    void ClickUpgradeButtonAction()
    {
        this.PlayConfirmAudio();

        if (gameDataManager != null)
        {
            GameDataType.OpenMenuRecord menu = new GameDataType.OpenMenuRecord();
            menu.MenuPanels.Clear();
            menu.MenuPanels.Add("MainMenuPanel");
            menu.MenuPanels.Add("RolePanel");
            gameDataManager.OpenMenuRecord.SetData(menu);


            SceneLoaderManager.LoadScene("MainMenu");

            // The story and upgrade buttons set InLevel to true; only ContinueAction sets it to
            // false.
            LocalMode.Instance.InLevel = true;

            
        }
    }

    void ClickAgainAction()
    {
        this.PlayConfirmAudio();
        if (gameDataManager != null)
        {
            GameDataType.OpenMenuRecord menu = new GameDataType.OpenMenuRecord();
            menu.Rset();
            menu.MenuPanels.Add("MainMenuPanel");
            menu.MenuPanels.Add("GameStoryPanel");

            // Unlike the back-to-story button, this also queues a message box to open with the
            // story panels.
            menu.SetMessageBox("StoryModeBeginMessageBox");
            gameDataManager.OpenMenuRecord.SetData(menu);
            LocalMode.Instance.InLevel = true;
            SceneLoaderManager.LoadScene("MainMenu");
        }
    }

    void ContinueAction()
    {
        this.PlayConfirmAudio();
        ClickMainMenuButton++;
        ClickMainMenuButton = 0;
        if (gameDataManager != null)
        {
            GameDataType.OpenMenuRecord menu = new GameDataType.OpenMenuRecord();
            menu.Rset();
            menu.MenuPanels.Add("MainMenuPanel");
            gameDataManager.OpenMenuRecord.SetData(menu);
            SceneLoaderManager.LoadScene("MainMenu");
            LocalMode.Instance.InLevel = false;
        }
    }

    void ClickBackStoryAction()
    {
        this.PlayConfirmAudio();
        if (gameDataManager != null)
        {
            GameDataType.OpenMenuRecord menu = new GameDataType.OpenMenuRecord();
            menu.Rset();
            menu.MenuPanels.Add("MainMenuPanel");
            menu.MenuPanels.Add("GameStoryPanel");

            gameDataManager.OpenMenuRecord.SetData(menu);

            SceneLoaderManager.LoadScene("MainMenu");
            LocalMode.Instance.InLevel = true;
        }
    }

    /// <summary>
    /// All three targets share the selected node's KPI type and differ only in target value A, B or
    /// C. taskModelDataDic and kpiConfigDictionary must both have an entry for that type, and this
    /// must run before SendTaskData sets the dictionary to null.
    /// </summary>
    private void InitLevelTaskData()
    {
        var cloneKpiDegDic = Gravity.IxvoVia.GameDataSet.Instance.kpiConfigDictionary;
        GameStateManager gameStateManager = GameStateManager.Instance;
        GameDataManager gameDataManager = GameDataManager.GetInstance();
        if (gameStateManager != null && gameStateManager.SelectedLevelNode != null && gameDataManager != null)
        {
            LevelData levelData = gameStateManager.SelectedLevelNode.NestLevelData;
            // CheckDone is asked once per target, always against the same progress record.
            this.firstTaskDone = gameDataManager.taskModelDataDic[gameStateManager.SelectedLevelNode.NestKPIConfig.Type].CheckDone(levelData.TargetValueA);
            this.secondTaskDone = gameDataManager.taskModelDataDic[gameStateManager.SelectedLevelNode.NestKPIConfig.Type].CheckDone(levelData.TargetValueB);
            this.thirdTaskDone = gameDataManager.taskModelDataDic[gameStateManager.SelectedLevelNode.NestKPIConfig.Type].CheckDone(levelData.TargetValueC);
            int MinTask = levelData.TargetValueA;
            int MiddleTask = levelData.TargetValueB;
            int MaximumTask = levelData.TargetValueC;
            firstTaskModel = new GameTaskModel(cloneKpiDegDic[gameStateManager.SelectedLevelNode.NestKPIConfig.Type],MinTask);
            firstTaskModel.dataType = gameStateManager.SelectedLevelNode.NestKPIConfig.Type;
            firstTaskModel.UpdateDescIconName(levelData.TaskTypeDescription, levelData.TaskTypeIconName);
            firstTaskModel.UpdateTargetValue(MinTask);

            secondTaskModel = new GameTaskModel(cloneKpiDegDic[gameStateManager.SelectedLevelNode.NestKPIConfig.Type],MiddleTask);
            secondTaskModel.dataType = gameStateManager.SelectedLevelNode.NestKPIConfig.Type;
            secondTaskModel.UpdateDescIconName(levelData.TaskTypeDescription, levelData.TaskTypeIconName);
            secondTaskModel.UpdateTargetValue(MiddleTask);

            thirdTaskModel = new GameTaskModel(cloneKpiDegDic[gameStateManager.SelectedLevelNode.NestKPIConfig.Type],MaximumTask);
            thirdTaskModel.dataType = gameStateManager.SelectedLevelNode.NestKPIConfig.Type;
            thirdTaskModel.UpdateDescIconName(levelData.TaskTypeDescription, levelData.TaskTypeIconName);
            thirdTaskModel.UpdateTargetValue(MaximumTask);
        }
    }

    void ClickShare()
    {
        this.PlayConfirmAudio();
    }

    /// <summary>
    /// Does nothing when the statistic panel is already current, so calls from the timeout, a
    /// network change and the replies do not re-enter it.
    /// </summary>
    void NextPanel()
    {
        if (ScreenManager.Instance == null)
        {
            return;
        }

        var screenManager = ScreenManager.Instance;
        if (screenManager.GetCurrentMenuName() != StatisticPanel)
        {
            screenManager.EnterMenu(StatisticPanel);
        }
    }

    /// <summary>
    /// A network mode change drops any waiting message box and timeout, then continues to the
    /// statistic panel.
    /// </summary>
    void OnNetworkModeChanged()
    {
        CloseNetworkMessageBox();
        NextPanel();
    }

    /// <summary>
    /// Handles a leaderboard reply in list order; when an entry's user name equals its user ID, a
    /// fixed prefix is put before the shown name.
    /// </summary>
    void Instance_ReplyGetLevelLeaderboardEvent(RankResult result, LeaderboardReplyMessage msg)
    {
        CloseNetworkMessageBox();

        if (result == RankResult.Success)
        {
            FriendItem friendItem = null;
            int index = 0;
            topFriendList.Clear();
            foreach (LeaderboardEntry entry in msg.entryList)
            {
                friendItem = new FriendItem()
                {
                    Name = entry.userName,
                    Icon = entry.icon,
                    Score = entry.score
                };
                if (entry.userName == entry.userID)
                {
                    friendItem.Name = "游客" + friendItem.Name;
                }
                if (index < 3)
                {
                    topFriendList.Add(friendItem);
                    index++;
                }

                // Runs before the self check, so it catches the first entry after the player's own
                // one: with entries ranked 3, 4, 5 and the player at 4, the down item becomes the
                // rank-5 entry and then stays set because its Rank is no longer 0.
                if (selfFriendItem.Rank != 0 && rankDownFriendItem.Rank == 0)
                {
                    rankDownFriendItem.Icon = entry.icon;
                    rankDownFriendItem.Name = entry.userName;
                    rankDownFriendItem.Score = entry.score;
                    rankDownFriendItem.Rank = entry.rank;
                }
                if (entry.userID == playerInfo.PlayerMsg.UserID)
                {
                    selfFriendItem.Icon = entry.icon;
                    selfFriendItem.Name = entry.userName;
                    selfFriendItem.Score = entry.score;
                    selfFriendItem.Rank = entry.rank;
                }
            }

            // Failure, or a reply with no entries, skips the rank comparison and goes straight to
            // the statistic panel.
            IsHaveFriend = topFriendList.Count > 0;
            this.EnableRankChange = true;
            currentLevelRank = this.selfFriendItem.Rank;
            lastLevelRank = PlayerCharacter.Instance.currentNodeRank;

            if (IsHaveFriend)
            {
                PlayerLevelRankUp();
            }
            else
            {
                NextPanel();
            }
        }
        else
        {
            NextPanel();
        }
    }

    void OnReplyEndStoryLevelEvent( LevelResult result, LevelEndReplyMessage msg)
    {
        // Rewards are appended only on success, but the statistic panel flow starts for any
        // result.
        if (result == LevelResult.Success)
        {
            RewardItemModel model = null;
            foreach (Reward item in msg.Rewards)
            {
                model = new RewardItemModel();
                model.SetRewardItemInfo(item.ItemType, item.ItemID, item.Amount);
                rewardItemList.Add(model);
            }
            if (gameDataManager != null)
            {
                GameDataType.StatisticData staticData = gameDataManager.statisticData;
                if (staticData.dogFoodCount > 0)
                { IsPickUpEmpty = false; }
            }
            NotifyPropertyChanged("LevelID");
        }
        EnterStatisticPanel();
    }

    void EnterStatisticPanel()
    {
        EndStoryLevel();
    }

    /// <summary>
    /// Uses data loaded by LoadData and lastBestScore from SendTaskData; on failure the defeat
    /// sound plays first, then the star, effect and score coroutines run in sequence.
    /// </summary>
    private void EndStoryLevel()
    {
        if (!IsSuccess)
        {
            PlayDefeatAudio();
        }
        StartCoroutine(TaskStarHighLight(data.starLevel, lastBestScore, data.score, data.coinCount, data.dogFoodCount));
    }

    long lastBestScore;
    GameDataType.StatisticData data;
    /// <summary>
    /// Reads the statistics once. TargetDesc fills the level's task text with a count/target string
    /// chosen by star level: with 7 of 10 done, 0 stars shows 7/10 against target A, 1 star against
    /// B, 2 stars against C, and 3 stars shows a fixed completion text; other values leave it
    /// unset.
    /// </summary>
    void LoadData()
    {
        if (gameDataManager != null)
        {
            data = gameDataManager.statisticData;
            IsStoryMode = data.levelModel == GameLevelModeType.StoryMode;
            IsSuccess = data.isSuccess;
            ScoreScale = (int)gameDataManager.statisticData.scoreScale;
            CoinScale = (int)(gameDataManager.statisticData.coinScale*100);

            Progress = data.progress;
            IsFullStar = data.starLevel == 3 ? true : false;

            GameStateManager gameStateManager = GameStateManager.Instance;
            // Returning here leaves TargetDesc unset but keeps the values already assigned above.
            if (gameStateManager == null)
            {
                return;
            }
            string originalTaskDescription = gameStateManager.SelectedLevelNode.NestLevelData.TaskTypeDescription;
            switch (data.starLevel)
            {
                case 0:
                    string taskDesc0 = string.Format("{0}/{1}", data.taskValueCount, firstTaskModel.MaxProgress);
                    TargetDesc = string.Format(originalTaskDescription, taskDesc0);
                    break;
                case 1:
                    string taskDesc1 = string.Format("{0}/{1}", data.taskValueCount, secondTaskModel.MaxProgress);
                    TargetDesc = string.Format(originalTaskDescription, taskDesc1);
                    break;
                case 2:
                    string taskDesc2 = string.Format("{0}/{1}", data.taskValueCount, thirdTaskModel.MaxProgress);
                    TargetDesc = string.Format(originalTaskDescription, taskDesc2);
                    break;
                case 3:
                    TargetDesc = "恭喜你!已完成所有挑战!"; ;
                    break;
                default:
                    break;
            }
            // A failed level always shows its progress against target A, overriding the star-level
            // choice.
            if (!IsSuccess)
            {
                string taskDesc = string.Format("{0}/{1}", data.taskValueCount, firstTaskModel.MaxProgress);
                TargetDesc = string.Format(originalTaskDescription, taskDesc);
            }
        }
    }

    void InitRewardList(GameDataType.StatisticData data)
    {

    }

    /// <summary>
    /// Sets the tutorial UnlockingSystem flag and hides its mask; ExitPackagePanel, passed as the
    /// popup callback, clears the flag. A failed level shows an ad even when PopManager is missing,
    /// and success and failure pass different popup conditions and package flags along with the
    /// star level.
    /// </summary>
    void PopPackage()
    {
        TutorialGuideManagerIxvoVia.Instance.UnlockingSystem = true;
        TutorialGuideManagerIxvoVia.Instance.mask.gameObject.SetActive(false);

        if (!this.isSuccess)
        {
            AdvertisementViewModel.ViewAd(AdCategory.ClearLevelFailed);
        }

        if (PopManager.Instance == null)
        {
            return;
        }
        if (IsSuccess)
        {
            PopManager.Instance.PopClearLevelRewardItem(Gravity.IxvoVia.PopupCondition.ClearLevel, Gravity.IxvoVia.PackageCategoryFlag.ClearLevelReward, data.starLevel, null, ExitPackagePanel);
        }
        else
        {
            PopManager.Instance.PopClearLevelRewardItem(Gravity.IxvoVia.PopupCondition.ClearLevelFail, Gravity.IxvoVia.PackageCategoryFlag.ClearLevelBundle, data.starLevel, null, ExitPackagePanel);
        }
    }

    private void ExitPackagePanel()
    {
        TutorialGuideManagerIxvoVia.Instance.UnlockingSystem = false;
    }

    void PlaySettlementScoreAudio() 
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.SettlementScore);
        }
    }

    void PlayVictoryAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Celebrate);
        }
    }

    /// <summary>
    /// Mutes the looping background music before the lose sound plays; nothing in this class
    /// unmutes it.
    /// </summary>
    void PlayDefeatAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().loopBgm.mute = true;
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Lose);
        }
    }

    /// <summary>
    /// One pass per earned star, starhighLightInterval apart: StarNumber and targetNumber rise by
    /// one, and the first task that is met but not yet marked gets marked. For example, 2 stars
    /// with A and B met marks first and then second. Star effects play only on success; after the
    /// loop the target effects (on success) and the score roll start.
    /// </summary>
    private IEnumerator TaskStarHighLight(int starNumber, long bestScore, long score, long coin, int dogFoodCount)
    {
        GameAudioManager audioManager = GameAudioManager.GetInstance();
        while (starNumber > 0)
        {
            StarNumber++;
            starNumber--;
            targetNumber++;
            if (this.firstTaskDone&&!this.firstTaskModel.IsDone)
            {
                this.firstTaskModel.IsDone = true;
            }else if (this.secondTaskDone && !this.secondTaskModel.IsDone)
            {
                this.secondTaskModel.IsDone = true;
            }else if (this.thirdTaskDone && !this.thirdTaskModel.IsDone)
            {
                this.thirdTaskModel.IsDone = true;
            }
            if (IsSuccess)
            {
                StartCoroutine(PlayStarFx());
            }
            yield return new WaitForSeconds(starhighLightInterval);
        }

        if (IsSuccess)
        {
            StartCoroutine(PlayTargetStarFx());
        }
        StartCoroutine(ScoreAndCoinScroll(bestScore, score, coin, dogFoodCount));
    }

    /// <summary>
    /// Waits, then lights the effect for the current targetNumber; with the default intervals that
    /// is the star counted in the same loop pass. Counts outside 1 to 3 light nothing.
    /// </summary>
    private IEnumerator PlayStarFx()
    {
        yield return new WaitForSeconds(starFxPlayInterval);
        if (targetNumber == 1)
        {
            MainMenuEffectManager.GetInstance().SetEffectActive("Star1", true);
        }
        else if (targetNumber == 2)
        {
            MainMenuEffectManager.GetInstance().SetEffectActive("Star2", true);
            
        }
        else if (targetNumber == 3)
        {
            MainMenuEffectManager.GetInstance().SetEffectActive("Star3", true);
            
        }
    }

    /// <summary>
    /// Starts after all stars are counted, so targetNumber equals the star total and this lights
    /// that many target effects in order, spaced by targetFxInterval. FullStar is turned on for any
    /// count, and targetNumber is reset to 0.
    /// </summary>
    private IEnumerator PlayTargetStarFx()
    {
        yield return new WaitForSeconds(targetFxTotalInterval);
        if (targetNumber == 1)
        {
            MainMenuEffectManager.GetInstance().SetEffectActive("Target1", true);
        }
        else if (targetNumber == 2)
        {
            MainMenuEffectManager.GetInstance().SetEffectActive("Target1", true);
            yield return new WaitForSeconds(targetFxInterval);
            MainMenuEffectManager.GetInstance().SetEffectActive("Target2", true);
        }
        else if (targetNumber == 3)
        {
            MainMenuEffectManager.GetInstance().SetEffectActive("Target1", true);
            yield return new WaitForSeconds(targetFxInterval);
            MainMenuEffectManager.GetInstance().SetEffectActive("Target2", true);
            yield return new WaitForSeconds(targetFxInterval);
            MainMenuEffectManager.GetInstance().SetEffectActive("Target3", true);
        }
        MainMenuEffectManager.GetInstance().SetEffectActive("FullStar", true);
        targetNumber = 0;
    }

    /// <summary>
    /// Shared by TaskStarHighLight, PlayStarFx and PlayTargetStarFx.
    /// </summary>
    int targetNumber = 0;
    /// <summary>
    /// Handle of the pending network timeout; it is null when none is running, which lets
    /// StartTimeout allow only one.
    /// </summary>
    IEnumerator timeoutTask = null;
    /// <summary>
    /// Adds total divided by the frame count each frame: a score of 1000 over 60 frames adds 16 per
    /// frame and reaches 960, then the exact total is set after the loop. Totals below the frame
    /// count step by 0 and jump at the end. The best-score flag is set only on success when the
    /// final score beats the earlier best.
    /// </summary>
    IEnumerator ScoreAndCoinScroll( long bestScore, long score,long coin, int dogFoodCount)
    {
        int duration = scorllScoreAndCoinFrameCount;
        long scoreStep = score / duration;
        long coinStep = coin / duration;
        while (duration > 0)
        {
            if (score > 0)
            { Score += scoreStep; }
            if (coin > 0)
            { this.Coin += coinStep; }
            if (dogFoodCount > 0)
            { this.DogFood += dogFoodCount; }
            duration--;
            yield return 0;
        }
        Score = score;
        this.Coin = coin;
        this.DogFood = dogFoodCount;
        if (isSuccess)
        { PlaySettlementScoreAudio(); }
        IsBestScore = isSuccess && Score > bestScore;

        ShowScaleItems = true;
    }

    /// <summary>
    /// Offline mode skips the message box and continues at once; otherwise the box opens, and if
    /// nothing closes it within networkTimeout seconds, the timeout action closes it and moves on.
    /// </summary>
    private void OpenNetworkMessageBox()
    {
        if (LocalServerService.Instance.Mode == LocalServerService.NetworkMode.Offline)
        {
            NextPanel();
        }
        else
        {
            MessageBoxManager.Instance.Open("NetworkMessageBox", new MessageBoxManager.MessageBoxArgs());
            StartTimeout(() => 
            {
                MessageBoxManager.Instance.Close("NetworkMessageBox", true);
                this.NextPanel();
                timeoutTask = null;
            });
        } 
    }

    /// <summary>
    /// Called by the leaderboard reply and network mode handlers, so either one cancels the pending
    /// timeout.
    /// </summary>
    private void CloseNetworkMessageBox()
    {
        if (MessageBoxManager.Instance != null)
        {
            MessageBoxManager.Instance.Close("NetworkMessageBox", true);
        }
        StopTimeout();
    }

    /// <summary>
    /// Ignored while a timeout is pending, so only one scheduled action exists; the action itself
    /// must clear timeoutTask, as OpenNetworkMessageBox's callback does.
    /// </summary>
    private void StartTimeout(Action action)
    {
        if (this.timeoutTask != null) { return; }
        this.timeoutTask = TimeService.Instance.CreateScheduledAction(action, TimeSpan.FromSeconds(networkTimeout));
        TimeService.Instance.StartTask(this.timeoutTask);
    }

    /// <summary>
    /// Does nothing when no timeout is pending; otherwise it stops the task and clears the handle
    /// so a new timeout can start.
    /// </summary>
    private void StopTimeout()
    {
        if (this.timeoutTask != null)
        {
            TimeService.Instance.StopTask(this.timeoutTask);
            this.timeoutTask = null;
        }
    }

    /// <summary>
    /// Shared by every button command; it is skipped when no audio manager exists.
    /// </summary>
    private void PlayConfirmAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }
}
