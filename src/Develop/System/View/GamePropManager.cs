/*
 * Drives the in-game power-up and revive panels: picking props at level start, applying auto-use
 * props, and offering a timed revive when the run ends. As a bindable source registered under
 * BindName, it passes panel flags, money, countdown values and commands to the UI through
 * SetProperty notifications. A shared Timer counts down on unscaled time in Update while
 * counterEnabled is set. On expiry the open panel is closed by its exit method, which runs and
 * then clears CounterEndNotify. With external data, purchases and revives go to the client service
 * and finish in reply callbacks that clear pauseTimer; otherwise they complete locally.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class GamePropManager : BindableMonoBehaviour
{
    [Serializable]
    public class ReviveItem
    {
        public string effectName;
        public float duration;
    }

    private readonly string NoEnoughGold = "金币不足";

    /// <summary>
    /// Shop item id that the recharge button buys through BuyShopItem.
    /// </summary>
    private const int productID = 5;

    /// <summary>
    /// Property names raised by the player data's PropertyChanged, which PlayerMsg_PropertyChanged
    /// maps onto this source's own names.
    /// </summary>
    private const string CoinPropertyName = "Gold";

    private const string RublePropertyName = "Ruble";

    private const string ReviveCountName = "ReviveCharacterCount";

    /// <summary>
    /// Names re-raised on this source: Money and Diamond match the properties of those names, so
    /// bound views refresh them.
    /// </summary>
    private const string LocalCoinPropertyName = "Money";

    private const string LocalRublePropertyName = "Diamond";

    public static readonly int MaxReviveCount = 9999999;

    [SerializeField]
    private bool enableTaskGoalZone = true;

    private const string LocalReviveCostName = "ReviveCost";

    private const string InGameMessageBox = "InGameMessageBox";

    private static GamePropManager instance;

    /// <summary>
    /// Limits the FindObjectOfType search in Instance to one attempt until OnDisable resets it, so
    /// a missing manager does not cause a scene search on every access.
    /// </summary>
    private static bool executeOnce;

    public GameResumeViewModel gameResumeViewModel;

    public QuickPaymentViewModel quickPaymentViewModel;

    public List<GameShopPowerUpItemModel> propList;

    /// <summary>
    /// Countdown length in seconds. It is also the base for DecreaseTimer's step and the rounded
    /// number the game-over countdown shows.
    /// </summary>
    public float counterDuration;

    /// <summary>
    /// Fraction of counterDuration used per DecreaseTimer call; with 10 s and 0.1, each call passes
    /// 1 s to the timer.
    /// </summary>
    public float decreaseScale = 0.1f;

    public TimeScaleController timeScale;

    public ReviveItem reviveItem;

    public readonly string BindName = "GamePropManager";

    public bool tutorialMode;

    /// <summary>
    /// Unscaled seconds after game start before the bag's consume list is applied, in levels whose
    /// type is not TaskLevel.
    /// </summary>
    public float delayUsePropTime = 1f;

    public bool enableDebug;

    /// <summary>
    /// Records each auto-use prop that AddAutoPropEffect applied.
    /// </summary>
    private List<GameShopPowerUpItemModel> usedPropList;

    /// <summary>
    /// Scratch list, so matched props can be removed from propList after the indexed loop instead
    /// of during it.
    /// </summary>
    private List<GameShopPowerUpItemModel> pendingList;

    /// <summary>
    /// Props shown on the open panel; every panel exit clears it.
    /// </summary>
    private ObservableList<GameShopPowerUpItemModel> manualPropList;

    private Timer timer;

    private float timeRemainRatio;

    private float downCount;

    [SerializeField]
    private long money;

    [SerializeField]
    private Int64 diamond;

    public bool disableView;  //关闭View

    /// <summary>
    /// Set while a server revive or purchase request is outstanding. It freezes Update entirely and
    /// blocks OnGameOverPropClick until DoGameOverPropEffect, a failed DoRechargeAction or
    /// MessageBoxResult clears it.
    /// </summary>
    internal bool pauseTimer;

    private bool beginPropPanelEnable;

    private bool overPropPanelEnable;

    private bool enableRechargePanel;

    private bool enableReviveCountPanel;

    /// <summary>
    /// Gate for the countdown in Update: set when a panel opens, cleared when it closes.
    /// </summary>
    private bool counterEnabled;

    private Timer delayUsePropTimer;

    /// <summary>
    /// True only between DoStart creating delayUsePropTimer and Update applying the consumed props.
    /// </summary>
    private bool enableDelay;

    /// <summary>
    /// Computed in Start. When true, Money, Diamond and ReviveCost read player data instead of the
    /// local fields, and OnDestroy uses it to decide what to unsubscribe.
    /// </summary>
    private bool useExternalData;

    private bool enableTutorialView;

    private bool isFreeRevive;

    private bool isIosPlatform;

    /// <summary>
    /// Callbacks run once when a panel closes; each exit method invokes them and then nulls the
    /// event, so no subscriber fires twice.
    /// </summary>
    private event Action CounterEndNotify;

    #region 数据绑定

    private ICommand decreaseTimerCommand;

    private ICommand exitPropPanelCommand;

    private ICommand addMoneyCommand;

    private ICommand addDiamondCommand;

    private ICommand reviveCommand;

    private ICommand exitRechargeCommand;

    private ICommand rechargeCommand;

    private ICommand reviveCountMaxCommand;

    #endregion

    public static GamePropManager Instance
    {
        get
        {
            // Awake normally fills instance, so the search only happens for access before Awake or
            // after OnDisable.
            if (!executeOnce && !instance)
            {
                instance = FindObjectOfType<GamePropManager>();
                executeOnce = true;
            }
            return instance;
        }
    }

    private void OnDisable()
    {
        executeOnce = false;
        instance = null;
    }

    public bool IsIosPlatform
    {
        get
        {
            return isIosPlatform;
        }
        set
        {
            SetProperty(ref isIosPlatform, value, "IsIosPlatform");
        }
    }

    public bool IsFreeRevive
    {
        get { return isFreeRevive; }
        set
        {
            SetProperty(ref isFreeRevive, value, "IsFreeRevive");
        }
    }

    public bool EnableReviveCountPanel
    {
        get { return enableReviveCountPanel; }
        set
        {
            SetProperty(ref enableReviveCountPanel, value, "EnableReviveCountPanel");
        }
    }

    public bool EnableRechargePanel
    {
        get { return enableRechargePanel; }
        set
        {
            // The rest of the setter runs only when SetProperty reports true and the panel is
            // being opened.
            if (!SetProperty(ref enableRechargePanel, value, "EnableRechargePanel"))
            {
                return;
            }
            if (!enableRechargePanel)
            {
                return;
            }
            long localRemainRuble = 0;
            if (useExternalData)
            {
                PlayerCharacter playerCharacter = PlayerCharacter.Instance;
                localRemainRuble = (int)IxvoViaConst.ReviveSingleRuble;
                if (localRemainRuble < 0)
                {
                    localRemainRuble = 0;
                }
            }
            else
            {
                localRemainRuble = (int)IxvoViaConst.ReviveSingleRuble;
            }
        }
    }

    public bool EnableTutorialView
    {
        get { return enableTutorialView; }
        set
        {
            SetProperty(ref enableTutorialView, value, "EnableTutorialView");
        }
    }

    public ICommand ExitRechargeCommand
    {
        set { SetProperty(ref exitRechargeCommand, value, "ExitRechargeCommand"); }
        get { return exitRechargeCommand; }
    }

    public ICommand RechargeCommand
    {
        set { SetProperty(ref rechargeCommand, value, "RechargeCommand"); }
        get { return rechargeCommand; }
    }

    public ICommand AddDiamondCommand
    {
        set { SetProperty(ref addDiamondCommand, value, "AddDiamondCommand"); }
        get { return addDiamondCommand; }
    }

    public ICommand ReviveCountMaxCommand
    {
        set { SetProperty(ref reviveCountMaxCommand, value, "ReviveCountMaxCommand"); }
        get { return reviveCountMaxCommand; }
    }

    public ICommand ReviveCommand
    {
        set { SetProperty(ref reviveCommand, value, "ReviveCommand"); }
        get { return reviveCommand; }
    }

    /// <summary>
    /// A getter with side effects: besides returning display text, it sets IsFreeRevive and, with
    /// external data, tutorialMode. With external data, story-mode nodes with id 2 or lower revive
    /// for free, so node 2 returns the Free_Revive hint while node 3 returns "x" plus the
    /// single-revive cost. Without external data, the existing tutorialMode decides.
    /// </summary>
    public string ReviveCost
    {
        get
        {
            if (useExternalData)
            {
                var statateMachine = GameDataManager.GetInstance().statisticData.levelModel;

                if (statateMachine == GameLevelModeType.StoryMode
                    && GameStateManager.Instance.SelectedLevelNode.NodeId <= 2)
                {
                    IsFreeRevive = true;
                    tutorialMode = true;
                    return GameDataSet.GetHintText("Free_Revive");
                }
                else
                {
                    IsFreeRevive = false;
                    tutorialMode = false;
                    return "x" + IxvoViaConst.ReviveSingleRuble;
                }
            }
            if (tutorialMode)
            {
                IsFreeRevive = true;
                return GameDataSet.GetHintText("Free_Revive");
            }
            IsFreeRevive = false;
            return "x" + IxvoViaConst.ReviveSingleRuble;
        }
    }

    /// <summary>
    /// With external data the player's gold is returned and the local field is ignored; the setter
    /// still writes only the local field.
    /// </summary>
    public long Money
    {
        get
        {
            if (useExternalData)
            {
                return PlayerCharacter.Instance.Gold;
            }
            return money;
        }
        set
        {
            SetProperty(ref money, value, "Money");
        }
    }

    /// <summary>
    /// Same split as Money: external data reads the player's diamond count, otherwise the
    /// serialized field.
    /// </summary>
    public System.Int64 Diamond
    {
        get
        {
            if (useExternalData)
            {
                return PlayerCharacter.Instance.PlayerMsg.Diamond;
            }
            return diamond;
        }
        set
        {
            SetProperty(ref diamond, value, "Diamond");
        }
    }

    public ObservableList<GameShopPowerUpItemModel> ManualPropList
    {
        get { return manualPropList; }
        set { SetProperty(ref manualPropList, value, "ManualPropList"); }
    }

    public string ReviveCostText
    {
        get
        {
            ReviveItemData reviveItemData = GameDataSet.Instance.reviveItemDataDictionary.Values.FirstOrDefault<ReviveItemData>();
            return string.Format("{0}元 购买", reviveItemData.GeneralItemPayment.Price);
        }
    }

    public bool EnableTaskGoalZone
    {
        get { return enableTaskGoalZone; }
        set { SetProperty(ref enableTaskGoalZone, value, "EnableTaskGoalZone"); }
    }

    /// <summary>
    /// Opening switches the level to NormalState and disables game input; closing re-enables input.
    /// Without a level state machine only the flag changes.
    /// </summary>
    public bool BeginPropPanelEnable
    {
        get { return beginPropPanelEnable; }
        set
        {
            if (!SetProperty(ref beginPropPanelEnable, value, "BeginPropPanelEnable"))
            {
                return;
            }
            LevelStateMachine stateMachine = LevelStateMachine.GetInstance();
            if (stateMachine == null)
            {
                return;
            }

            if (!beginPropPanelEnable)
            {
                GameInput.Instance.EnableInput = true;
            }
            else
            {
                LevelStateMachine.GetInstance().ChangeState("NormalState");
                GameInput.Instance.EnableInput = false;
            }
        }
    }

    /// <summary>
    /// Opening resets the countdown and pauses the level. In tutorial mode DownCount is pinned at 1
    /// and the tutorial view shown, and Update stops counting. Otherwise the resume view starts a
    /// countdown of counterDuration rounded. Closing hides the tutorial view, returns to
    /// NormalState and restarts skill updates.
    /// </summary>
    public bool OverPropPanelEnable
    {
        get { return overPropPanelEnable; }
        set
        {
            if (!SetProperty(ref overPropPanelEnable, value, "OverPropPanelEnable"))
            {
                return;
            }
            LevelStateMachine stateMachine = LevelStateMachine.GetInstance();
            if (stateMachine == null)
            {
                return;
            }

            if (!overPropPanelEnable)
            {
                EnableTutorialView = false;
                stateMachine.ChangeState("NormalState");
                PlayerController.Instance.skillManager.StartUpdateSkill = true;
            }
            else
            {
                timer.Reset();
                if (tutorialMode)
                {
                    DownCount = 1;
                    EnableTutorialView = true;
                }
                else
                {
                    gameResumeViewModel.EnableDownCountWithouGO(Mathf.RoundToInt(counterDuration));
                    EnableTutorialView = false;
                }
                counterEnabled = true;
                stateMachine.ChangeState("PauseState");
            }
        }
    }

    public ICommand ExitPropPanelCommand
    {
        set { SetProperty(ref exitPropPanelCommand, value, "ExitPropPanelCommand"); }
        get { return exitPropPanelCommand; }
    }

    public ICommand AddMoneyCommand
    {
        set { SetProperty(ref addMoneyCommand, value, "AddMoneyCommand"); }
        get { return addMoneyCommand; }
    }

    public ICommand DecreaseTimerCommand
    {
        set { SetProperty(ref decreaseTimerCommand, value, "DecreaseTimerCommand"); }
        get { return decreaseTimerCommand; }
    }

    public float TimeRemainRatio
    {
        get { return timeRemainRatio; }
        set
        {
            if (!SetProperty(ref timeRemainRatio, value, "TimeRemainRatio"))
            {
                return;
            }
            // DownCount is the clamped complement of the ratio: NormalizedTime 0.3 gives 0.7, and
            // 1.2 gives -0.2, clamped to 0.
            DownCount = Mathf.Clamp01(1 - timeRemainRatio);
        }
    }

    public float DownCount
    {
        get { return downCount; }
        set { SetProperty(ref downCount, value, "DownCount"); }
    }

    public bool IsEnd
    {
        get { return timer.IsEnd; }
    }

    /// <summary>
    /// Claims the singleton slot directly, so Instance needs no scene search once this object has
    /// awoken.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Closing the quick-payment dialog hides the recharge panel, reopens the game-over panel
        // with a reset countdown, then runs OverPropEnd.
        quickPaymentViewModel.ExitDialog += () =>
        {
            timer.Reset();
            EnableRechargePanel = false;
            OverPropPanelEnable = true;
            counterEnabled = true;
            OverPropEnd();
        };
        // Lists and commands are created before the source is registered with the binding manager.
        usedPropList = new List<GameShopPowerUpItemModel>();
        pendingList = new List<GameShopPowerUpItemModel>();
        ManualPropList = new ObservableList<GameShopPowerUpItemModel>();
        ExitPropPanelCommand = new RelayCommand(ExitGameBeginPropPanel);
        DecreaseTimerCommand = new RelayCommand(DecreaseTimer);
        AddDiamondCommand = new RelayCommand(() => { });
        AddMoneyCommand = new RelayCommand(() => { });
        ReviveCommand = new RelayCommand(OnGameOverPropClick);
        RechargeCommand = new RelayCommand(DoRechargeAction);
        ExitRechargeCommand = new RelayCommand(ExitRechargePanel);
        ReviveCountMaxCommand = new RelayCommand(ExitRechargePanel);
        timer = new Timer(counterDuration, true);
        LoadExternalData();
        BindingManager manager = BindingManager.Instance;
        manager.AddSource(this, BindName);
        LevelStateMachine.GetInstance().GameStarted += DoStart;

        //初始化
        useExternalData = GameData.Instance && GameData.Instance.UseExternalData;
        // Server reply events and player data changes are subscribed only with external data;
        // OnDestroy removes them under the same condition.
        if (useExternalData)
        {
            if (ClientService.Instance != null)
            {
                ClientService.Instance.ReplyReviveCharacterEvent += DoGameOverPropEffect;
                ClientService.Instance.ReplyBuyShopItemEvent += Instance_ReplyBuyShopItemEvent;
            }
            PlayerCharacter.Instance.PlayerMsg.PropertyChanged += PlayerMsg_PropertyChanged;
            
        }
        // Read only for its side effects: it sets IsFreeRevive, and possibly tutorialMode, from
        // the current level before any panel opens.
        string temp = ReviveCost;
    }

    private void Instance_ReplyBuyShopItemEvent(InventoryResult result, int id, string error)
    {
    }

    /// <summary>
    /// Maps Gold to Money, Ruble to Diamond and ReviveCharacterCount to ReviveCost, ignoring other
    /// names. Raising ReviveCost lets bound views re-read it, which reruns its flag updates.
    /// </summary>
    private void PlayerMsg_PropertyChanged(object sender, string propertyName)
    {
        if (propertyName == CoinPropertyName)
        {
            NotifyPropertyChanged(LocalCoinPropertyName);
        }
        else if (propertyName == RublePropertyName)
        {
            NotifyPropertyChanged(LocalRublePropertyName);
        }
        else if (propertyName == ReviveCountName)
        {
            NotifyPropertyChanged(LocalReviveCostName);
        }
    }

    /// <summary>
    /// Undoes Start's subscriptions and removes this source from the binding manager if one still
    /// exists.
    /// </summary>
    private void OnDestroy()
    {
        if (useExternalData)
        {
            if (ClientService.Instance != null)
            {
                ClientService.Instance.ReplyReviveCharacterEvent -= DoGameOverPropEffect;
                ClientService.Instance.ReplyBuyShopItemEvent -= Instance_ReplyBuyShopItemEvent;
            }
            PlayerCharacter.Instance.PlayerMsg.PropertyChanged -= PlayerMsg_PropertyChanged;
        }
        BindingManager manger = BindingManager.Instance;
        if (manger != null)
        {
            manger.RemoveSource(this);
        }
    }

    /// <summary>
    /// Runs on GameStarted. In tutorial mode, or in any level whose type is not TaskLevel, the
    /// panel list is refilled with the bag's selected power-ups and the begin panel is closed with
    /// the counter off. Non-task levels also start the delay before consumed props apply. Otherwise
    /// only BeginPropEnd runs.
    /// </summary>
    private void DoStart()
    {
        bool isTutorialMode = GameData.Instance && GameData.Instance.tutorialMode;

        LevelManager levelManager = LevelManager.Instance;
        bool enableTaskLevel = levelManager && levelManager.levelType != LevelType.TaskLevel;
        if (isTutorialMode || enableTaskLevel)
        {
            ManualPropList.Clear();
            foreach (GameShopPowerUpItemModel powerUpItem in BagManager.Instance.PowerUpItemList)
            {
                if (powerUpItem.IsSelected)
                {
                    ManualPropList.Add(powerUpItem);
                }
            }
            // The field is forced to true so that setting the property to false counts as a change
            // and runs its close logic, re-enabling input and notifying views.
            beginPropPanelEnable = true;
            BeginPropPanelEnable = false;
            counterEnabled = false;

            if (enableTaskLevel)
            {
                delayUsePropTimer = new Timer(delayUsePropTime, false);
                enableDelay = true;
            }

            GameData.Instance.EnableGameHint = true;
        }
        else
        {
            BeginPropEnd();
        }
    }



    //自动触发的卡牌使用
    public void AddAutoPropEffect(EffectOpportunity effectOpportunity)
    {
        // Applies every auto-use prop in propList whose opportunity matches, records it as used
        // and removes it from propList so it cannot apply again. Without an effect manager nothing
        // changes.
        ItemEffectManager effectManager = ItemEffectManager.Instance;
        if (effectManager == null)
        {
            return;
        }
        pendingList.Clear();
        for (int i = 0; i < propList.Count; i++)
        {
            GameShopPowerUpItemModel powerUpItem = propList[i];
            if (powerUpItem.NestPowerUpItemData.useMode != UseMode.AutoUse)
            {
                continue;
            }
            if (powerUpItem.NestPowerUpItemData.effectOpportunity != effectOpportunity)
            {
                continue;
            }
            effectManager.AddEffect(powerUpItem.NestPowerUpItemData.AbilityType, EffectDisplayType.Bought, false);

            usedPropList.Add(powerUpItem);
            pendingList.Add(powerUpItem);
        }
        for (int i = 0; i < pendingList.Count; i++)
        {
            propList.Remove(pendingList[i]);
        }
    }

    /// <summary>
    /// Adds each deselected manual-use prop for the given opportunity to the panel list, with a buy
    /// command and, for GameStart, a select command. A nonempty list resets and enables the
    /// countdown and queues counterEnd for the panel's close; an empty list runs counterEnd at
    /// once. GameOver requests return immediately.
    /// </summary>
    public void EnableManualPropCounter(EffectOpportunity effectOpportunity, Action counterEnd = null)
    {
        if (effectOpportunity == EffectOpportunity.GameOver)
        {
            return;
        }
        for (int i = 0; i < propList.Count; i++)
        {
            GameShopPowerUpItemModel powerUpItem = propList[i];
            if (propList[i].NestPowerUpItemData.useMode != UseMode.ManualUse)
            {
                continue;
            }
            if (propList[i].NestPowerUpItemData.effectOpportunity != effectOpportunity)
            {
                continue;
            }
            if (effectOpportunity == EffectOpportunity.GameStart)
            {
                powerUpItem.UsePowerUpCommand = new RelayCommand(powerUpItem.SelectPowerUpItem);
            }
            powerUpItem.IsSelected = false;
            // The lambdas capture the loop-local variable, so each button buys its own prop.
            powerUpItem.InGameBuyCommand = new RelayCommand(()=>BuyProp(powerUpItem),()=>CanBuyProp(powerUpItem));
            ManualPropList.Add(powerUpItem);
        }

        int manualCount = ManualPropList.Count;
        if (manualCount != 0)
        {
            counterEnabled = true;
            timer.Reset();
            if (effectOpportunity == EffectOpportunity.GameOver)
            {
                CounterEndNotify += OverPropEnd;
                OverPropPanelEnable = true;
            }
        }
        else if (effectOpportunity == EffectOpportunity.GameOver
            && effectOpportunity == EffectOpportunity.GameOver)
        {
            SceneManager.LoadScene("Statistic");
        }

        if (counterEnd != null)
        {
            if (manualCount == 0)
            {
                counterEnd();
            }
            else
            {
                CounterEndNotify += counterEnd;
            }
        }
    }

    /// <summary>
    /// 判断是否可以购买此道具
    /// </summary>
    /// <param name="powerUpItem"></param>
    /// <returns></returns>
    private bool CanBuyProp(GameShopPowerUpItemModel powerUpItem)
    {
        return true;
    }

    /// <summary>
    /// With external data the purchase goes to the server by shop item id, and the reply arrives
    /// through ReplyBuyShopItemEvent; otherwise one is added to the local count.
    /// </summary>
    private void BuyProp(GameShopPowerUpItemModel powerUpItem)
    {
        if (GameData.Instance && GameData.Instance.UseExternalData)
        {
            ClientService.Instance.ServerService.BuyShopItem(powerUpItem.ShopItemID);
        }
        else
        {
            powerUpItem.SimulateHandlePropNumber(1);
        }
    }

    private void Update()
    {
        if (pauseTimer)
        {
            return;
        }
        LevelStateMachine stateMachine = LevelStateMachine.GetInstance();
        // Unscaled delta keeps both timers unaffected by Time.timeScale changes.
        float timeDelta = Time.unscaledDeltaTime;

        // Fires once: after the delay every prop in the consume list is used and the flag is
        // cleared.
        if (enableDelay)
        {
            delayUsePropTimer.Update(timeDelta);
            if (delayUsePropTimer.IsEnd)
            {
                
                foreach (GameShopPowerUpItemModel prop in BagManager.Instance.ConsumePropList)
                {
                    UseProp(prop);
                }
                enableDelay = false;
            }
        }

        // The countdown halts while the recharge panel is open, and in tutorial mode while the
        // game-over panel is open, so the tutorial revive waits for the player.
        if (!counterEnabled || EnableRechargePanel)
        {
            return;
        }
        if (tutorialMode && OverPropPanelEnable)
        {
            return;
        }

        timer.Update(timeDelta);
        TimeRemainRatio = timer.NormalizedTime;

        // On expiry the begin panel is closed if open, otherwise the game-over panel.
        if (timer.IsEnd)
        {
            if (BeginPropPanelEnable)
            {
                ExitGameBeginPropPanel();
            }
            else if (OverPropPanelEnable)
            {
                ExitGameOverPropPanel();
            }
            if (PlayerController.Instance.skillManager.StartUpdateSkill)
            {
                PlayerController.Instance.skillManager.StartUpdateSkill = true;
            }
        }
    }

    /// <summary>
    /// Button handler that passes counterDuration times decreaseScale (1 s for 10 and 0.1) to the
    /// timer, then shows the remaining time rounded, so 6.4 s shows 6. It is ignored in tutorial
    /// mode.
    /// </summary>
    public void DecreaseTimer()
    {
        if (tutorialMode)
        {
            return;
        }
        timer.IncreaseTimer(counterDuration * decreaseScale);
        gameResumeViewModel.SetDownCountWithoutGO(Mathf.RoundToInt(timer.RemainTime));
    }

    /// <summary>
    /// Closes the begin panel: it clears the bag's consume list, deducts one of each selected prop
    /// from the bag and applies it, empties the panel list, and fires the queued end callbacks
    /// once.
    /// </summary>
    public void ExitGameBeginPropPanel()
    {
        counterEnabled = false;
        timer.Reset();
        BagManager bagManager = BagManager.Instance;
        bagManager.ConsumePropList.Clear();
        foreach (GameShopPowerUpItemModel manualItem in ManualPropList)
        {
            if (manualItem.IsSelected)
            {
                bagManager.UsePowerUpItem(manualItem, 1);
                UseProp(manualItem);
                
            }
        }
        ManualPropList.Clear();
        counterEnabled = false;
        if(CounterEndNotify != null)
        {
            CounterEndNotify();
            CounterEndNotify = null;
        }
    }

    /// <summary>
    /// Timeout path for game over: no revive, queued callbacks fire, then OverPropEnd records the
    /// run and loads the statistic level.
    /// </summary>
    public void ExitGameOverPropPanel()
    {
        timer.Reset();
        counterEnabled = false;
        ManualPropList.Clear();
        counterEnabled = false;
        if (CounterEndNotify != null)
        {
            CounterEndNotify();
            CounterEndNotify = null;
        }
        OverPropEnd();
    }

    /// <summary>
    /// Revive button, ignored while a request is pending. With external data, read from GameData
    /// rather than the field, the revive is requested and the timer frozen until
    /// DoGameOverPropEffect handles the reply. Otherwise the panel closes and the revive applies at
    /// once.
    /// </summary>
    public void OnGameOverPropClick()
    {
        if (pauseTimer)
        {
            return;
        }
        timer.Reset();
        ManualPropList.Clear();
        counterEnabled = false;
        bool useExternalData = GameData.Instance ? GameData.Instance.UseExternalData : false;
        if (useExternalData)
        {
            ClientService.Instance.ServerService.ReviveCharacter();
            pauseTimer = true;
        }
        else
        {
            OverPropPanelEnable = false;
            UseGameOverProp();
        }
    }

    #region 从商店购买道具

    /// <summary>
    /// Freezes the timer while buying the recharge product; without a server service it unfreezes
    /// and leaves through ExitRechargePanel.
    /// </summary>
    private void DoRechargeAction()
    {
        pauseTimer = true;
        if (ClientService.Instance.ServerService != null)
        {
            ClientService.Instance.ServerService.BuyShopItem(productID);
        }
        else
        {
            pauseTimer = false;
            ExitRechargePanel();
        }
    }

    private void ExitRechargePanel()
    {
        EnableRechargePanel = false;
        OverPropEnd();
    }

    /// <summary>
    /// Server reply to a revive request, and it always clears pauseTimer. Success closes the panel,
    /// revives the player and grants the revive item. A currency shortfall closes both panels. Fail
    /// returns to NormalState and ends the run.
    /// </summary>
    private void DoGameOverPropEffect(ReviveResult result)
    {
        pauseTimer = false;
        if (result == ReviveResult.Success)
        {
            OverPropPanelEnable = false;
            UseGameOverProp();
            GetReviveItem();
        }
        else if (result == ReviveResult.NotEnoughRuble
            || result == ReviveResult.NotEnoughGold)
        {
            OverPropPanelEnable = false;
            EnableRechargePanel = false;
        }
        else if (result == ReviveResult.Fail)
        {
            LevelStateMachine.GetInstance().ChangeState("NormalState");
            OverPropEnd();
        }
    }

    public void GetReviveItem()
    {
        LocalServerService.Instance.AddRevivieItem();
    }
    /// <summary>
    /// Stops the game-over countdown display, revives the player with reviveItem, and counts one
    /// UseReviveEffect KPI.
    /// </summary>
    public void UseGameOverProp()
    {
        gameResumeViewModel.DisableDownCountWithoutGo();
        PlayerController.Instance.ReviveWithProp(reviveItem);
        TaskViewModel.Instance.AddData(1, KPIType.UseReviveEffect);
    }

    #endregion

    /// <summary>
    /// Deselects the prop. For GameStart props only, it adds the ability effect with the prop's
    /// value. Local play also deducts one from the prop count, while external data leaves the count
    /// untouched here.
    /// </summary>
    public void UseProp(GameShopPowerUpItemModel prop)
    {
        prop.IsSelected = false;
        if (prop.NestPowerUpItemData.effectOpportunity == EffectOpportunity.GameStart)
        {
            ItemEffectManager itemEffectManager = ItemEffectManager.Instance;
            BaseEffect effect = itemEffectManager.AddEffect(prop.NestPowerUpItemData.AbilityType, EffectDisplayType.Collected, prop.NestPowerUpItemData.value);

        }

        if (!GameData.Instance || !GameData.Instance.UseExternalData)
        {
            prop.SimulateHandlePropNumber(-1);
        }
    }

    /// <summary>
    /// Any message box answer resumes NormalState and unfreezes the timer.
    /// </summary>
    public void MessageBoxResult(global::MessageBoxResult result)
    {
        LevelStateMachine.GetInstance().ChangeState("NormalState");
        pauseTimer = false;
    }

    private void BeginPropEnd()
    {
        BeginPropPanelEnable = false;
        GameData.Instance.EnableGameHint = true;
    }

    /// <summary>
    /// Ends the run: records in-game statistics, marks story-mode runs as failed, and loads the
    /// statistic level.
    /// </summary>
    private void OverPropEnd()
    {
        InGameStatistic.InGameStatitic();
        GameDataManager dataManager = GameDataManager.GetInstance();
        if (dataManager && dataManager.statisticData.levelModel == GameLevelModeType.StoryMode)
        {
            dataManager.statisticData.isSuccess = false;
        }
        TaskViewModel.Instance.LoadStatisticLevel();
    }

    public void SetEnableRevivePanel()
    {
        if (PlayerCharacter.Instance.PlayerMsg == null)
        {
            OverPropPanelEnable = true;
        }
        else
        {
            OverPropPanelEnable = true;
        }
    }

    /// <summary>
    /// Refills the existing propList with the bag's power-up items; a null bag list leaves it
    /// empty.
    /// </summary>
    public void LoadExternalData()
    {
        if (propList == null)
        {
            propList = new List<GameShopPowerUpItemModel>();
        }
        else
        {
            propList.Clear();
        }
        if (BagManager.Instance.PowerUpItemList == null)
        {
            return ;
        }
        propList.AddRange(BagManager.Instance.PowerUpItemList);
    }
}
