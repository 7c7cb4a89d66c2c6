/*
 * Runs the pet gachabox draw panel. A server reply for a single or sequence open picks the current
 * box (normal or advance), fills the reward and exchange lists, works out the fixed reward and
 * opens the pending popup. The player then fires OpenCommand to play the open effects and
 * OpenCallBackCommand to show the results, and finally Confirm or Again. Update ticks three
 * timers: a one-second countdown refresh for both boxes, the again-lock that sets canAgain, and
 * the effect delay that re-enables the confirm button. Start registers bindings, commands and
 * service handlers, and OnDestroy removes them in mirror order.
 */
using System;
using System.Linq;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

public class LuckDrawViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// Name under which Start registers this view model as a binding source.
    /// </summary>
    private const string bindName = "LuckDrawViewModel";
    /// <summary>
    /// Seconds fxTimer waits after OpenCallBack before the confirm button is enabled again.
    /// </summary>
    private const float OpenBoxFxDuration = 0.5f;

    /// <summary>
    /// Seconds after each OpenGachabox before canAgain turns true; OpenGachabox builds a new
    /// againTimer from this value on every open.
    /// </summary>
    private float againWaitTime = 1.5f;

    private bool enableConfirmButton;
    /// <summary>
    /// This and clickBackButton act as pulses: each click increments and then zeroes them, so a
    /// bound listener gets two change notifications per click.
    /// </summary>
    private int clickConfirmButton;
    private int tutorialCondition;
    private int clickBackButton;
    private BooleanEvent waitOpenEvent = new BooleanEvent();
    private ObservableList<RewardItemModel> multipleItemList;
    private bool isMultiple;
    private ObservableList<RewardItemModel> exchangeItemList;
    private bool isExchange;
    private string fixedRewardFormat;
    private ObservableList<RewardItemModel> fixedRewardList;
    /// <summary>
    /// Holds a GachaboxOpenState value cast to int so it can be bound.
    /// </summary>
    private int openState;

    /// <summary>
    /// Gates both OpenAgainGachabox and ResetGachboxState; it is set only by againTimer ending in
    /// Update and cleared after each use.
    /// </summary>
    private bool canAgain;
    private Timer againTimer;
    private Timer fxTimer;
    private bool fxEnabled;
    private Timer timer;

    private PetGachaboxModel normalGachabox;
    private PetGachaboxModel advanceGachabox;
    /// <summary>
    /// Set to normalGachabox or advanceGachabox by InitOpenGachaboxPendingState; the effect events,
    /// again price and again claim all go through it.
    /// </summary>
    private PetGachaboxModel curGachabox;

    /// <summary>
    /// Rebuilt by UpdateFixedRewardInfo on each open reply and shown by OpenCallBack.
    /// </summary>
    private RewardItemModel fixedRewardItem;
    /// <summary>
    /// Reward of a single open, bound as "OnceRewardItem" and refilled in place rather than
    /// replaced.
    /// </summary>
    private RewardItemModel rewardItemModel;

    public LuckDrawViewModel()
    {

    }

    public bool EnableConfirmButton
    {
        set { this.SetProperty(ref enableConfirmButton, value); }
        get { return enableConfirmButton; }
    }

    public int ClickConfirmButton
    {
        set { this.SetProperty(ref clickConfirmButton, value); }
        get { return clickConfirmButton; }
    }

    public int TutorialCondition
    {
        set { this.SetProperty(ref tutorialCondition, value); }
        get { return tutorialCondition; }
    }

    public int ClickBackButton
    {
        set { this.SetProperty(ref clickBackButton, value); }
        get { return clickBackButton; }
    }

    public ObservableList<RewardItemModel> MultipleItemList
    {
        set { this.SetProperty(ref multipleItemList, value); }
        get { return multipleItemList; }
    }

    public bool IsMultiple
    {
        set { this.SetProperty(ref isMultiple, value); }
        get { return isMultiple; }
    }

    public ObservableList<RewardItemModel> ExchangeItemList
    {
        set { this.SetProperty(ref exchangeItemList, value); }
        get { return exchangeItemList; }
    }

    public bool IsExchange
    {
        set { this.SetProperty(ref isExchange, value); }
        get { return isExchange; }
    }

    public string FixedRewardFormat
    {
        set { this.SetProperty(ref fixedRewardFormat, value); }
        get { return fixedRewardFormat; }
    }

    public ObservableList<RewardItemModel> FixedRewardList
    {
        set { this.SetProperty(ref fixedRewardList, value); }
        get { return fixedRewardList; }
    }

    public int OpenState
    {
        set { this.SetProperty(ref openState, value); }
        get { return openState; }
    }

    public BooleanEvent WaitOpenEvent
    {
        set { this.SetProperty(ref waitOpenEvent, value); }
        get { return waitOpenEvent; }
    }

    /// <summary>
    /// Returns 0 before any box has been opened; otherwise returns the price of whichever mode was
    /// used last. It has no setter, so OpenCallBack raises its change notification by hand.
    /// </summary>
    public int AgainPrice
    {
        get
        {
            if(curGachabox == null) { return 0; }
            if (isMultiple) { return curGachabox.MultiplePrice; }
            return curGachabox.OncePrice;
        }
    }

    public string AgainCurrencyIcon
    {
        get
        {
            if (curGachabox == null) { return string.Empty; }
            if (isMultiple) { return curGachabox.MultipleCurrencyIcon; }
            return curGachabox.OnceCurrencyIcon;
        }
    }

    public ICommand BackCommand { get; private set; }
    public ICommand ConfirmCommand { get; private set; }
    public ICommand AgainCommand { get; private set; }
    public ICommand OpenCommand { get; private set; }
    public ICommand OpenCallBackCommand { get; private set; }

    /// <summary>
    /// Values of OpenState: Pending while the popup waits for the open, Complete once results are
    /// shown.
    /// </summary>
    private enum GachaboxOpenState
    {
        Pending,
        Complete
    }

    #region MonoBehaviour Event Method
    /// <summary>
    /// Commands are created before this object is added as a binding source, so they are already
    /// set when the bindings read them.
    /// </summary>
    private void Start()
    {
        // One-second interval; when it ends, Update refreshes both boxes' free countdowns and
        // restarts it.
        timer = new Timer(1.0f, false);//count down interval
        fxTimer = new Timer(OpenBoxFxDuration, false);//add anti play
        exchangeItemList = new ObservableList<RewardItemModel>();
        rewardItemModel = new RewardItemModel();
        multipleItemList = new ObservableList<RewardItemModel>();
        fixedRewardList = new ObservableList<RewardItemModel>();
        normalGachabox = new PetGachaboxModel(GachaboxType.NormalPet);
        advanceGachabox = new PetGachaboxModel(GachaboxType.AdvancePet);

        RegisterCommand();
        BindUtility.AddSource(this, bindName);
        BindUtility.AddSource(rewardItemModel, "OnceRewardItem");
        BindUtility.AddSource(multipleItemList, "MultipleItemList");
        BindUtility.AddSource(normalGachabox, "NormalPetGachabox");
        BindUtility.AddSource(advanceGachabox, "AdvancePetGachabox");

        ScreenStates.RegisterStateEvent("LuckDrawPanel", EnterPanel, ExitPanel);

        //RegisterServiceEvent
        var cs = ClientService.Instance;
        cs.ReplyGetFreeGachaboxCountdownEvent += OnReplyGetFreeGachaboxCountdownEvent;
        cs.ReplyOpenGachaboxEvent += OnReplyOpenGachaboxEvent;
        cs.ReplyOpenSequenceGachaBoxEvent += OnReplyOpenSequenceGachaBoxEvent;


        // Requests the initial countdowns instead of waiting for the first timer tick.
        normalGachabox.UpdateCountDown();
        advanceGachabox.UpdateCountDown();
    }

    /// <summary>
    /// Unhooks exactly the service events, binding sources and screen-state callbacks that Start
    /// registered.
    /// </summary>
    private void OnDestroy()
    {
        //unregister event method
        var cs = ClientService.Instance;
        cs.ReplyGetFreeGachaboxCountdownEvent -= OnReplyGetFreeGachaboxCountdownEvent;
        cs.ReplyOpenGachaboxEvent -= OnReplyOpenGachaboxEvent;
        cs.ReplyOpenSequenceGachaBoxEvent -= OnReplyOpenSequenceGachaBoxEvent;

        BindUtility.RemoveSource(advanceGachabox);
        BindUtility.RemoveSource(normalGachabox);
        BindUtility.RemoveSource(rewardItemModel);
        BindUtility.RemoveSource(multipleItemList);

        BindUtility.RemoveSource(this);

        ScreenStates.UnregisterStateEvent("LuckDrawPanel", EnterPanel, ExitPanel);
    }

    private void Update()
    {
        timer.Update();
        if (timer.IsEnd)
        {
            normalGachabox.UpdateCountDown();
            advanceGachabox.UpdateCountDown();
            // Restarting after each end gives roughly one countdown refresh per second.
            timer.Reset();
        }

        //开启一次抽卡的等待期限
        againTimer.Update();
        if (againTimer.IsEnd)
        {
            // Stays true once set, until an again or reset clears it and restarts the timer.
            canAgain = true;
        }

        //开箱动画处理
        if (fxEnabled)
        {
            fxTimer.Update();
            if (fxTimer.IsEnd)
            {
                // Clearing the flag stops fxTimer from ticking until OpenCallBack resets it and
                // sets the flag again.
                fxEnabled = false;
                EnableConfirmButton = true;
            }
        }
    }

    private void RegisterCommand()
    {
        BackCommand = new RelayCommand(BackPanel, null);
        ConfirmCommand = new RelayCommand(Confirm, null);
        OpenCommand = new RelayCommand(OpenGachabox, null);
        OpenCallBackCommand = new RelayCommand(OpenCallBack, null);
        AgainCommand = new RelayCommand(OpenAgainGachabox, null);
    }
    #endregion


    #region Panel Event Method
    /// <summary>
    /// Shows the idle camera and both idle box models; ResetGachboxState also calls it to return
    /// from the open view.
    /// </summary>
    private void EnterPanel()
    {
        var modelManager = GameMainMenuModelManager.GetInstance();
        var mainMenuCameraManager = MainMenuCameraGroupManager.GetInstance();
        mainMenuCameraManager.SetCameraGroupActive("GachaboxIdleCamera", true);
        modelManager.ActiveModelGroup("NormalPetIdle", true);
        modelManager.ActiveModelGroup("AdvancePetIdle", true);
    }

    /// <summary>
    /// Hides the idle scene; InitOpenGachaboxPendingState calls it before switching to the open
    /// camera.
    /// </summary>
    private void ExitPanel()
    {
        var modelManager = GameMainMenuModelManager.GetInstance();
        var mainMenuCameraManager = MainMenuCameraGroupManager.GetInstance();
        mainMenuCameraManager.SetCameraGroupActive("GachaboxIdleCamera", false);
        modelManager.ActiveModelGroup("NormalPetIdle", false);
        modelManager.ActiveModelGroup("AdvancePetIdle", false);
    }

    private void BackPanel()
    {
        PlayExitAudio();
        // Pulse for bound listeners, then the menu is exited.
        ClickBackButton++;
        ClickBackButton = 0;
        ScreenManager.Instance.ExitCurrentMenu();
    }
    #endregion

    #region Service Method

    /// <summary>
    /// Failed replies are ignored, and a reply for any other box type changes nothing.
    /// </summary>
    private void OnReplyGetFreeGachaboxCountdownEvent(GachaboxResult result, FreeGachaboxCountdownMessage replyMsg)
    {
        if (result != GachaboxResult.Success)
        {
            return;
        }
        switch (replyMsg.FreeType)
        {
            case GachaboxType.NormalPet:
                normalGachabox.FormatCountDown(replyMsg.HasCountdown, replyMsg.Countdown);
                break;
            case GachaboxType.AdvancePet:
                advanceGachabox.FormatCountDown(replyMsg.HasCountdown, replyMsg.Countdown);
                break;
            default:
                break;
        }
    }

    private void OnReplyOpenGachaboxEvent(GachaboxResult result, GachaboxReplyMessage replyMsg)
    {
        if (result != GachaboxResult.Success)
        {
            return;
        }
        // Cleared before the pending setup so that AgainPrice and AgainCurrencyIcon use the
        // single-open values.
        IsMultiple = false;
        PendingOnceGachabox(replyMsg);
        // After a single open, a fresh free countdown is requested for the box type that was
        // opened.
        ClientService.Instance.ServerService.GetFreeGachaboxCountdown(replyMsg.Type);
    }

    private void OnReplyOpenSequenceGachaBoxEvent(GachaboxResult result, SequenceGachaBoxReplyMessage replyMsg)
    {
        if (result != GachaboxResult.Success)
        {
            return;
        }
        // Set to true so that a later again repeats the sequence claim and the multiple price is
        // shown.
        IsMultiple = true;
        PendingSequenceGachaBox(replyMsg);
    }

    /// <summary>
    /// One RewardItemModel is made for each entry, and an exchange model is added for every entry
    /// whose exchange type is not None. InitOpenGachaboxPendingState clears exchangeItemList first,
    /// so exchanges from an earlier open do not carry over.
    /// </summary>
    private void PendingSequenceGachaBox(SequenceGachaBoxReplyMessage replyMsg)
    {
        InitOpenGachaboxPendingState(replyMsg.Type);

        multipleItemList.Clear();
        foreach (var itemReply in replyMsg.RewardList)
        {
            var rewardModel = new RewardItemModel();
            rewardModel.SetRewardItemInfo(itemReply.ItemType, itemReply.ItemID, itemReply.Amount);
            multipleItemList.Add(rewardModel);
            if (itemReply.ExchangeItemType != ItemType.None)
            {
                ExchangeItemModel(itemReply.ExchangeItemType, itemReply.ExchangeItemID, itemReply.ExchangeAmount);
            }
        }
        IsExchange = exchangeItemList.Count > 0;
        // The fixed reward is scaled by the number of entries: with 10 entries and a configured
        // amount of 2, the item gets 20.
        UpdateFixedRewardInfo(replyMsg.Type, replyMsg.RewardList.Count);
    }

    private void PendingOnceGachabox(GachaboxReplyMessage replyMsg)
    {
        // Must run before the exchange item is added, because it clears exchangeItemList.
        InitOpenGachaboxPendingState(replyMsg.Type);
        IsExchange = replyMsg.ExchangeItemType != ItemType.None;

        if (isExchange)
        {
            ExchangeItemModel(replyMsg.ExchangeItemType, replyMsg.ExchangeItemID, replyMsg.ExchangeAmount);
        }
        rewardItemModel.SetRewardItemBaseInfo(replyMsg.ItemType, replyMsg.ItemID, replyMsg.Amount);
        rewardItemModel.ForceRefreshItemInfo();
        // A single open counts as one draw, so the fixed reward keeps its configured amount.
        UpdateFixedRewardInfo(replyMsg.Type, 1);
        // Refreshes every binding, including IsExchange and the reused rewardItemModel display.
        this.NotifyAllPropertiesChanged();
    }

    private void ExchangeItemModel(ItemType itemType, string itemID, int amount)
    {
        var exchangeItemModel = new RewardItemModel();
        exchangeItemModel.SetRewardItemInfo(itemType, itemID, amount);
        exchangeItemList.Add(exchangeItemModel);
    }

    /// <summary>
    /// Swaps the idle scene for the open camera and the model of the given box type, and makes that
    /// box current. It then sets the idle-only effect state, hides the results, clears exchanges,
    /// marks Pending and opens the shared popup.
    /// </summary>
    private void InitOpenGachaboxPendingState(GachaboxType type)
    {
        ExitPanel();
        var modelManager = GameMainMenuModelManager.GetInstance();
        var mainMenuCameraManager = MainMenuCameraGroupManager.GetInstance();
        mainMenuCameraManager.SetCameraGroupActive("TimeGachaboxCamera", true);
        switch (type)
        {
            case GachaboxType.NormalPet:
                modelManager.ActiveModelGroup("NormalPetGachabox", true);
                curGachabox = normalGachabox;
                break;
            case GachaboxType.AdvancePet:
                modelManager.ActiveModelGroup("AdvancePetGachabox", true);
                curGachabox = advanceGachabox;
                break;
            default:
                break;
        }

        curGachabox.IdleFxEvent.Invoke(true);
        curGachabox.OpenFxEvent.Invoke(false);
        waitOpenEvent.Invoke(false);

        exchangeItemList.Clear();
        OpenState = (int)GachaboxOpenState.Pending;
        //Modify for all panel unified popup window
        MessageBoxManager.Instance.Open("PetGachaboxMessageBox", new MessageBoxManager.MessageBoxArgs());
    }

    /// <summary>
    /// Starts a fresh again-lock, so Again and Confirm's reset are ignored for againWaitTime
    /// seconds. It then plays the egg sound and switches the box from idle to open effects.
    /// </summary>
    private void OpenGachabox()
    {
        canAgain = false;
        againTimer = new Timer(againWaitTime, false);
        PlayPetEggAudio();
        curGachabox.OpenGachaboxEvent.Invoke(true);
        curGachabox.IdleFxEvent.Invoke(false);
        curGachabox.OpenFxEvent.Invoke(true);//合并开门行为放入这里处理。
        ClickConfirmButton = 0;
    }

    /// <summary>
    /// Runs when the open animation finishes. It hides the open scene, disables the confirm button
    /// until fxTimer ends, marks Complete and builds the fixed reward text and list.
    /// </summary>
    private void OpenCallBack()//open call back
    {
        var modelManager = GameMainMenuModelManager.GetInstance();
        var mainMenuCameraManager = MainMenuCameraGroupManager.GetInstance();
        mainMenuCameraManager.SetCameraGroupActive("TimeGachaboxCamera", false);
        modelManager.ActiveModelGroup("NormalPetGachabox", false);
        modelManager.ActiveModelGroup("AdvancePetGachabox", false);

        EnableConfirmButton = false;
        fxTimer.Reset();
        fxEnabled = true;
        //fixed popup window
        OpenState = (int)GachaboxOpenState.Complete;

        //剩余物品信息
        curGachabox.IdleFxEvent.Invoke(false);
        curGachabox.OpenFxEvent.Invoke(false);
        waitOpenEvent.Invoke(true);

        var count = fixedRewardItem.CollectCount;
        var name = GameDataSet.Instance.GetFragmentItemData(fixedRewardItem.ItemID).Name;
        // For example, a fragment named "Egg" with a CollectCount of 20 gives "Eggx20".
        FixedRewardFormat = string.Format("{0}x{1}", name, count);

        fixedRewardList.Clear();
        fixedRewardList.Add(fixedRewardItem);

        // These two have no setters, so their change notifications are raised by hand once
        // curGachabox and isMultiple are final.
        NotifyPropertyChanged("AgainCurrencyIcon");
        NotifyPropertyChanged("AgainPrice");
    }

    /// <summary>
    /// The mode is read before ResetGachboxState clears isMultiple; without this copy every again
    /// would do a single claim.
    /// </summary>
    private void OpenAgainGachabox()
    {
        if (!canAgain) { return; }
        PlayPayAudio();
        var isMultipe = isMultiple;
        // canAgain is still true here because of the check above, so the reset runs fully and then
        // clears canAgain itself.
        ResetGachboxState();

        if (isMultipe)
        {
            curGachabox.ClaimMultipleCommand.Execute();
        }
        else
        {
            curGachabox.ClaimCommnad.Execute();
        }
        // Restarts the lock; the resulting open reply and the next OpenGachabox build a new timer
        // anyway.
        againTimer.Reset();
        canAgain = false;
    }

    /// <summary>
    /// TutorialCondition only grows and is never reset here. If canAgain is still false, the reset
    /// below returns at once and the popup stays open.
    /// </summary>
    private void Confirm()
    {
        TutorialCondition++;
        ClickConfirmButton++;
        ClickConfirmButton = 0;
        ResetGachboxState();
    }

    #endregion

    #region ohter method start here
    /// <summary>
    /// Does nothing until the again-lock has elapsed. Otherwise it stops the effects, clears the
    /// mode and exchange flags, hides the results, closes the popup, brings back the idle scene and
    /// locks again.
    /// </summary>
    private void ResetGachboxState()
    {
        if (!canAgain) { return; }
        PlayExitAudio();
        curGachabox.IdleFxEvent.Invoke(false);
        curGachabox.OpenFxEvent.Invoke(false);
        IsMultiple = false;
        IsExchange = false;
        waitOpenEvent.Invoke(false);
        OpenState = (int)GachaboxOpenState.Pending;
        //Modify for all panel unified popup window
        MessageBoxManager.Instance.Close("PetGachaboxMessageBox", true);

        EnterPanel();
        againTimer.Reset();
        canAgain = false;
    }

    /// <summary>
    /// The configured fixed reward amount is multiplied by the number of draws; a new model is made
    /// each time, so the one in fixedRewardList is replaced on the next OpenCallBack.
    /// </summary>
    private void UpdateFixedRewardInfo(GachaboxType type, int amount)
    {
        var gachabox = GameDataSet.Instance.GetGachabox(type);
        var reward = gachabox.Config.FixedReward;
        fixedRewardItem = new RewardItemModel();
        fixedRewardItem.SetRewardItemInfo(reward.ItemType, reward.ItemID, reward.Amount * amount);
    }
    #endregion

    #region Audio method
    private void PlayPayAudio()
    {
        // Skips the sound when no audio manager instance is available; the same check is in each
        // audio method.
        if(GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Pay_Click);
        }
    }

    private void PlayExitAudio()
    {
        if(GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }

    private void PlayPetEggAudio()
    {
        if(GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.PetEgg);
        }
    }
    #endregion
}
