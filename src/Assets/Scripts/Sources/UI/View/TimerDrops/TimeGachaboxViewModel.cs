/*
 * Drives a timed-chest panel. Seven slot models are built from the game state and bound by name,
 * and server replies format their countdowns or trigger their claims. A successful claim reply
 * starts the opening sequence: the reply is stored, the camera and model groups are swapped, each
 * item's count before the rewards is worked out, and a message box opens. Each click plays the
 * open animation for that chest type. The callback command takes the next reward off the list and
 * shows it, and the end command allows clicking again. A click when no rewards remain closes
 * everything. A timer in Update ticks the slots that are counting down.
 */
using System;
using System.Linq;
using System.Collections;
using Gravity.IxvoVia;
using UnityEngine;
using Gravity.DataBinding;
using System.Collections.Generic;

public class TimeGachaboxViewModel : BindableMonoBehaviour {

    const string BindName = "TimeGachaboxViewModel";

    /// <summary>
    /// Seconds for which DelayResetAnimator keeps canAudioPlayEnd false after a click; a click
    /// inside that window only clears StartOpenGachabox.
    /// </summary>
    public float delayResetTime = 2f;

    /// <summary>
    /// Gate checked by ClickContinueOpenGachabox, cleared and then restored by DelayResetAnimator.
    /// </summary>
    bool canAudioPlayEnd = true;    

    BooleanEvent openGachaboxEvent = new BooleanEvent();
    public BooleanEvent OpenGachaboxEvent {
        get { return openGachaboxEvent; }
        set { SetProperty(ref openGachaboxEvent, value); }
    }

    BooleanEvent resetGachaboxEvent = new BooleanEvent();
    public BooleanEvent ResetGachaboxEvent {
        get { return resetGachaboxEvent; }
        set { SetProperty(ref resetGachaboxEvent, value); }
    }

    BooleanEvent openNormalEvent = new BooleanEvent();
    public BooleanEvent OpenNormalEvent {
        get { return openNormalEvent; }
        set { SetProperty(ref openNormalEvent, value); }
    }

    BooleanEvent openMiddleEvent = new BooleanEvent();
    public BooleanEvent OpenMiddleEvent {
        get { return openMiddleEvent; }
        set { SetProperty(ref openMiddleEvent, value); }
    }

    BooleanEvent openAdvanceEvent = new BooleanEvent();
    public BooleanEvent OpenAdvanceEvent {
        get { return openAdvanceEvent; }
        set { SetProperty(ref openAdvanceEvent, value); }
    }

    bool showRewardEnd;

    public bool ShowRewardEnd {
        get { return showRewardEnd; }
        set { SetProperty(ref showRewardEnd, value); }
    }

    bool startOpenGachabox;

    public bool StartOpenGachabox {
        get { return startOpenGachabox; }
        set { SetProperty(ref startOpenGachabox, value); }
    }

    bool openGachaboxFx;

    public bool OpenGachaboxFx {
        get { return openGachaboxFx; }
        set { SetProperty(ref openGachaboxFx, value); }
    }

    bool showAmount;

    public bool ShowAmount {
        get { return showAmount; }
        set { SetProperty(ref showAmount, value); }
    }

    int itemAmount;
    public int ItemAmount {
		get { return itemAmount; }
		set { SetProperty(ref itemAmount, value); }
	}

    BooleanEvent gachaboxIdle = new BooleanEvent();
    public BooleanEvent GachaboxIdle {
        get { return gachaboxIdle; }
        set { SetProperty(ref gachaboxIdle, value); }
    }

    public ICommand ClickOpenCommand { get; private set; }

    public ICommand ClickOpenCallbackCommand { get; private set; }

    public ICommand ShowRewardEndCommand { get; private set; }

    private ClientService client;

    Timer stepTimer;

    /// <summary>
    /// Running count, per item ID, of how many the player held before each reward. OpenTimeGachabox
    /// builds it, ShowTimeGachaboxReward reads and advances it, and ExitPanel and CloseTimeGachabox
    /// clear it.
    /// </summary>
    Dictionary<string, int> gachaboxItemsCount;

    RewardItemModel gachaboxRewardItem;

    /// <summary>
    /// The claim reply being opened. Its EntryList is used up one reward at a time, and null means
    /// no chest is open.
    /// </summary>
    TimeGachaboxReplyMessage replyMsg;

    /// <summary>
    /// Can-execute flag of ClickOpenCommand. It is true once a chest opens and after each reward
    /// finishes showing, and false while a reward animation runs.
    /// </summary>
    bool enableClickOpen;

    /// <summary>
    /// One model per slot, created in LoadData; a slot with no state in the game state leaves its
    /// field null.
    /// </summary>
    TimeGachaboxModel freeGachabox;
    TimeGachaboxModel purchaseAGachabox;
    TimeGachaboxModel purchaseBGachabox;
    TimeGachaboxModel normalAGachabox;
    TimeGachaboxModel normalBGachabox;
    TimeGachaboxModel normalCGachabox;
    TimeGachaboxModel normalDGachabox;

    void Start()
    {
        client = ClientService.Instance;
        gachaboxItemsCount = new Dictionary<string, int>();

        // Must run before the AddSource calls below, because it creates the slot models they
        // register.
        LoadData();


        gachaboxRewardItem = new RewardItemModel();
        ClickOpenCommand = new RelayCommand(ClickContinueOpenGachabox, () => enableClickOpen );
        ClickOpenCallbackCommand = new RelayCommand(ShowTimeGachaboxReward);
        ShowRewardEndCommand = new RelayCommand(() => {
            enableClickOpen = true;
            ShowRewardEnd = true;
            ShowAmount = itemAmount > 0;
        });
        // Update calls UpdateCountDown each time this timer reports that it has ended, then resets
        // it.
        stepTimer = new Timer(1f, false);
        BindUtility.AddSource(gachaboxRewardItem, "TimeGachaboxReward");
        BindUtility.AddSource(freeGachabox, "FreeSlot");
        BindUtility.AddSource(purchaseAGachabox, "PurchaseASlot");
        BindUtility.AddSource(purchaseBGachabox, "PurchaseBSlot");
        BindUtility.AddSource(normalAGachabox, "NormalASlot");
        BindUtility.AddSource(normalBGachabox, "NormalBSlot");
        BindUtility.AddSource(normalCGachabox, "NormalCSlot");
        BindUtility.AddSource(normalDGachabox, "NormalDSlot");
        BindUtility.AddSource(this, BindName);
        // EnterPanel and ExitPanel run when the TimerDropsPanel screen state is entered and left.
        ScreenStates.RegisterStateEvent("TimerDropsPanel", EnterPanel, ExitPanel);

        // The server reply handlers stay attached from Start until OnDestroy, while the two global
        // events are attached only between OnEnable and OnDisable.
        client.ReplyStartTimeGachaboxCountdownEvent += OnReplyStartTimeGachaboxCountdownEvent;
        client.ReplyClaimTimeGachaboxEvent += OnReplyClaimTimeGachaboxEvent;
        client.ReplyGetFreeSlotGachaboxCountDownEvent += OnReplyGetFreeSlotGachaboxCountDownEvent;
        client.ReplyGetNormalSlotGachaboxCountDownEvent += OnReplyGetNormalSlotGachaboxCountDownEvent;
        client.ReplyPayTimeGachaboxEvent += OnReplyPayTimeGachaboxEvent;
    }

    void OnEnable()
    {
        GlobleEvent.LuckDrawCountdown += LuckDrawCountdown;
        GlobleEvent.CloseTimeGachaboxMessageBox += CloseTimeGachaboxMessageBox;
    }

    void OnDisable()
    {
        GlobleEvent.LuckDrawCountdown -= LuckDrawCountdown;
        GlobleEvent.CloseTimeGachaboxMessageBox -= CloseTimeGachaboxMessageBox;
    }

    void OnDestroy()
    {
        client.ReplyClaimTimeGachaboxEvent -= OnReplyClaimTimeGachaboxEvent;
        client.ReplyGetFreeSlotGachaboxCountDownEvent -= OnReplyGetFreeSlotGachaboxCountDownEvent;
        client.ReplyGetNormalSlotGachaboxCountDownEvent -= OnReplyGetNormalSlotGachaboxCountDownEvent;
        client.ReplyPayTimeGachaboxEvent -= OnReplyPayTimeGachaboxEvent;
        client.ReplyStartTimeGachaboxCountdownEvent -= OnReplyStartTimeGachaboxCountdownEvent;
        ScreenStates.UnregisterStateEvent("TimerDropsPanel", EnterPanel, ExitPanel);
        BindUtility.RemoveSource(this);
        BindUtility.RemoveSource(gachaboxRewardItem);
        BindUtility.RemoveSource(freeGachabox);
        BindUtility.RemoveSource(purchaseAGachabox);
        BindUtility.RemoveSource(purchaseBGachabox);
        BindUtility.RemoveSource(normalAGachabox);
        BindUtility.RemoveSource(normalBGachabox);
        BindUtility.RemoveSource(normalCGachabox);
        BindUtility.RemoveSource(normalDGachabox);
    }

    void Update()
    {
        stepTimer.Update();

        if (stepTimer.IsEnd)
        {
            UpdateCountDown();
            stepTimer.Reset();
        }
    }

    /// <summary>
    /// Marks the free slot's state Complete whenever the global countdown event fires while this
    /// object is enabled.
    /// </summary>
    void LuckDrawCountdown()
    {
        freeGachabox.NestState.State = GachaboxOpenState.Complete;
    }

    /// <summary>
    /// Only slots reporting IsCountdown are advanced; the two purchase slots are never ticked here.
    /// </summary>
    void UpdateCountDown()
    {
        if (freeGachabox.IsCountdown)
        {
            freeGachabox.UpdateCountDown();
        }

        if (normalAGachabox.IsCountdown)
        {
            normalAGachabox.UpdateCountDown();
        }

        if (normalBGachabox.IsCountdown)
        {
            normalBGachabox.UpdateCountDown();
        }

        if (normalCGachabox.IsCountdown)
        {
            normalCGachabox.UpdateCountDown();
        }

        if (normalDGachabox.IsCountdown)
        {
            normalDGachabox.UpdateCountDown();
        }
    }

    void EnterPanel()
    {
        GameMainMenuModelManager manager = GameMainMenuModelManager.GetInstance();
        MainMenuCameraGroupManager cameraGroupManager = MainMenuCameraGroupManager.GetInstance();
        cameraGroupManager.SetCameraGroupActive("GachaboxIdleCamera", true);
        manager.ActiveModelGroup("TimeGacbaboxIdle", true);
        manager.ActiveModelGroup("NormalTimeGachaboxGroup", true);
    }

    /// <summary>
    /// Besides hiding the idle camera and models, this clears the item counts and hides the amount.
    /// That is why OpenTimeGachabox calls it before rebuilding the counts.
    /// </summary>
    void ExitPanel()
    {
        gachaboxItemsCount.Clear();
        ShowAmount = false;
        GameMainMenuModelManager manager = GameMainMenuModelManager.GetInstance();
        MainMenuCameraGroupManager cameraGroupManager = MainMenuCameraGroupManager.GetInstance();
        cameraGroupManager.SetCameraGroupActive("GachaboxIdleCamera", false);
        manager.ActiveModelGroup("TimeGacbaboxIdle", false);
        manager.ActiveModelGroup("NormalTimeGachaboxGroup", false);
    }


    /// <summary>
    /// Failed claims are ignored; on success the reply is kept for the click and reward steps that
    /// follow.
    /// </summary>
    void OnReplyClaimTimeGachaboxEvent(GachaboxResult result, TimeGachaboxReplyMessage replyMsg)
    {
        if (result != GachaboxResult.Success)
        {
            return;
        }

        this.replyMsg = replyMsg;
        OpenTimeGachabox();
    }

    void OnReplyGetFreeSlotGachaboxCountDownEvent(bool isCountDown, TimeSpan countDown)
    {
        if (!isCountDown)
        {
            return;
        }

        if (!freeGachabox.IsCountdown)
        {
            return;
        }

        freeGachabox.FormatCountDown(countDown);
    }

    /// <summary>
    /// Only the first counting slot, in A, B, C, D order, receives the countdown. For example, if B
    /// and C are both counting down, only B is formatted.
    /// </summary>
    void OnReplyGetNormalSlotGachaboxCountDownEvent(bool isCountDown, TimeSpan countDown)
    {

        if (!isCountDown)
        {
            return;
        }

        if (normalAGachabox.IsCountdown)
        {
            normalAGachabox.FormatCountDown(countDown);
        }
        else if (normalBGachabox.IsCountdown)
        {
            normalBGachabox.FormatCountDown(countDown);
        }
        else if (normalCGachabox.IsCountdown)
        {
            normalCGachabox.FormatCountDown(countDown);
        }
        else if (normalDGachabox.IsCountdown)
        {
            normalDGachabox.FormatCountDown(countDown);
        }
    }

    /// <summary>
    /// Matches the paid item ID against the two purchase slots, A first, and runs that slot's claim
    /// command; an ID that matches neither does nothing.
    /// </summary>
    void OnReplyPayTimeGachaboxEvent(GachaboxResult result, int itemID)
    {
        if (result != GachaboxResult.Success)
        {
            return;
        }

        if ( itemID == purchaseAGachabox.NestState.ItemID )
        {
            purchaseAGachabox.ClaimCommnad.Execute();
        }
        else if( itemID == purchaseBGachabox.NestState.ItemID )
        {
            purchaseBGachabox.ClaimCommnad.Execute();
        }
    }

    /// <summary>
    /// Only failures are handled, by showing the result message box; a success needs no action
    /// here.
    /// </summary>
    private void OnReplyStartTimeGachaboxCountdownEvent(GachaboxResult result, int itemID)
    {
        if (result != GachaboxResult.Success)
        {
            ScreenStates.PopGachaboxResultMessagebox(result);
            return;
        }
    }

    /// <summary>
    /// Picks the model field from each state's Slot value; if two states share a slot, the one
    /// enumerated later replaces the earlier one.
    /// </summary>
    void LoadData()
    {
        var stateMessage = GameStateManager.Instance.StateMsg;
        var states = stateMessage.GachaboxSlotStates;
        foreach (var state in states.Values)
        {
            switch (state.Slot)
            {
                case TimeGachaboxSlot.FreeSlot:
                    freeGachabox = new TimeGachaboxModel(state);
                    break;
                case TimeGachaboxSlot.NormalASlot:
                    normalAGachabox = new TimeGachaboxModel(state);
                    break;
                case TimeGachaboxSlot.NormalBSlot:
                    normalBGachabox = new TimeGachaboxModel(state);
                    break;
                case TimeGachaboxSlot.NormalCSlot:
                    normalCGachabox = new TimeGachaboxModel(state);
                    break;
                case TimeGachaboxSlot.NormalDSlot:
                    normalDGachabox = new TimeGachaboxModel(state);
                    break;
                case TimeGachaboxSlot.PurchaseASlot:
                    purchaseAGachabox = new TimeGachaboxModel(state);
                    break;
                case TimeGachaboxSlot.PurchaseBSlot:
                    purchaseBGachabox = new TimeGachaboxModel(state);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Bound to the open-animation callback. It takes the first remaining reward off the list, so
    /// each call shows a new reward.
    /// </summary>
    void ShowTimeGachaboxReward()
    {
        if (replyMsg == null)
        {
            return;
        }
        var reward = replyMsg.EntryList.FirstOrDefault();
        replyMsg.EntryList.Remove(reward);
        gachaboxRewardItem.SetRewardItemBaseInfo(reward.ItemType, reward.ItemID, reward.Amount);
        // PreOwnItemCount is read before this reward is added. For example, with 10 held now and
        // two rewards of the same item, 3 then 2, the first shows 5 and the second shows 8.
        gachaboxRewardItem.PreOwnItemCount = gachaboxItemsCount[reward.ItemID];
        gachaboxRewardItem.ForceRefreshItemInfo();
        // The count advances only for a real item type, so a None reward leaves the later
        // pre-owned counts unchanged.
        if (gachaboxRewardItem.ItemType != ItemType.None)
        {
            gachaboxItemsCount[reward.ItemID] += reward.Amount;
        }
        resetGachaboxEvent.Invoke(false);
        openGachaboxEvent.Invoke(true);
        StartOpenGachabox = true;
        OpenGachaboxFx = true;
    }

    /// <summary>
    /// Bound to the chest click. It either plays the next open animation or, when no rewards
    /// remain, closes the chest view.
    /// </summary>
    void ClickContinueOpenGachabox()
    {
        StartOpenGachabox = false;

        if (!canAudioPlayEnd) {
            return;
        }

        if (replyMsg == null)
        {
            return;
        }

        // CloseTimeGachabox reads replyMsg.Type, so it must run before replyMsg is cleared. The
        // global close event dispatched below also reaches CloseTimeGachaboxMessageBox in this
        // object while it is enabled.
        if (replyMsg.EntryList.Count < 1)
        {
            CloseTimeGachabox();
            ShowRewardEnd = false;
            OpenGachaboxFx = false;
            enableClickOpen = true;
            replyMsg = null;
            MessageBoxManager.Instance.Close("TimeGachaboxMessageBox", true);
            GlobleEvent.DispatchCloseTimeGachaboxMessageBox();
            return;
        }

        // Collect and PurchaseA share the middle animation; any other type fires no open event.
        switch (replyMsg.Type)
        {
            case TimeGachaboxType.FreeGachabox:
                openNormalEvent.Invoke(true);
                break;
            case TimeGachaboxType.CollectGachabox:
                openMiddleEvent.Invoke(true);
                break;
            case TimeGachaboxType.PurchaseGachaboxA:
                openMiddleEvent.Invoke(true);
                break;
            case TimeGachaboxType.PurchaseGachaboxB:
                openAdvanceEvent.Invoke(true);
                break;
        }

        // Counts the rewards still left after the one about to show. For example, 3 entries give
        // 2; 1 entry gives 0, and the end command then keeps ShowAmount off.
        ItemAmount = Mathf.Max(0, replyMsg.EntryList.Count - 1);
        ShowAmount = false;
        // Clicking stays off until ShowRewardEndCommand runs after the reward has been shown.
        enableClickOpen = false;
        gachaboxIdle.Invoke(false);
        resetGachaboxEvent.Invoke(true);
        base.StartCoroutine(DelayResetAnimator());
    }

    /// <summary>
    /// Plays the chest sound and blocks further clicks for delayResetTime seconds of scaled time.
    /// </summary>
    IEnumerator DelayResetAnimator() {
        PlayChestAudio();
        canAudioPlayEnd = false;
        yield return new WaitForSeconds(delayResetTime);
        canAudioPlayEnd = true;
    }

    /// <summary>
    /// Sets up the opening view only when the reply holds at least one reward.
    /// </summary>
    void OpenTimeGachabox()
    {
        if (replyMsg == null)
        {
            return;
        }

        if ( replyMsg.EntryList.Count < 1 )
        {
            return;
        }

        // Hides the idle view and clears old counts before the chest camera and the type-specific
        // model group are turned on.
        ExitPanel();

        GameMainMenuModelManager manager = GameMainMenuModelManager.GetInstance();
        MainMenuCameraGroupManager cameraGroupManager = MainMenuCameraGroupManager.GetInstance();
        cameraGroupManager.SetCameraGroupActive("TimeGachaboxCamera", true);


        switch (replyMsg.Type)
        {
            case TimeGachaboxType.FreeGachabox:
                manager.ActiveModelGroup("NormalTimeGachabox", true);
                DCEvent.onEvent(DataEyeEventType.TimeGachabox_Free_Btn.ToString());
                break;
            case TimeGachaboxType.CollectGachabox:
                manager.ActiveModelGroup("MiddleTimeGachabox", true);
                break;
            case TimeGachaboxType.PurchaseGachaboxA:
                manager.ActiveModelGroup("MiddleTimeGachabox", true);
                DCEvent.onEvent(DataEyeEventType.TimeGachabox_Gold_Btn.ToString());
                break;
            case TimeGachaboxType.PurchaseGachaboxB:
                manager.ActiveModelGroup("AdvanceTimeGachabox", true);
                DCEvent.onEvent(DataEyeEventType.TimeGachabox_Diamond_Btn.ToString());
                break;
        }

        gachaboxIdle.Invoke(true);

        // Each item's count starts at the current holding minus every rewarded amount of that
        // item, so ShowTimeGachaboxReward can add the amounts back one by one. For example, 10
        // held with rewards of 3 and 2 starts at 5.
        enableClickOpen = true;
        gachaboxItemsCount.Clear();
        foreach (var reward in replyMsg.EntryList)
        {
            int count = 0;
            if (!gachaboxItemsCount.TryGetValue(reward.ItemID, out count))
            {
                count = BaseItemModel.GetItemCount(reward.ItemType, reward.ItemID);
                gachaboxItemsCount.Add(reward.ItemID, count - reward.Amount);
            }
            else
            {
                gachaboxItemsCount[reward.ItemID] -= reward.Amount;
            }
        }

        MessageBoxManager.Instance.Open("TimeGachaboxMessageBox", new MessageBoxManager.MessageBoxArgs());
    }

    /// <summary>
    /// Reverses OpenTimeGachabox: it restores the idle view, turns off the chest camera and that
    /// type's model group, and clears the counts.
    /// </summary>
    void CloseTimeGachabox()
    {

        EnterPanel();

        GameMainMenuModelManager manager = GameMainMenuModelManager.GetInstance();
        MainMenuCameraGroupManager cameraGroupManager = MainMenuCameraGroupManager.GetInstance();
        cameraGroupManager.SetCameraGroupActive("TimeGachaboxCamera", false);

        switch (replyMsg.Type)
        {
            case TimeGachaboxType.FreeGachabox:
                manager.ActiveModelGroup("NormalTimeGachabox", false);
                break;
            case TimeGachaboxType.CollectGachabox:
                manager.ActiveModelGroup("MiddleTimeGachabox", false);
                break;
            case TimeGachaboxType.PurchaseGachaboxA:
                manager.ActiveModelGroup("MiddleTimeGachabox", false);
                break;
            case TimeGachaboxType.PurchaseGachaboxB:
                manager.ActiveModelGroup("AdvanceTimeGachabox", false);
                break;
        }

        gachaboxItemsCount.Clear();
    }



    /// <summary>
    /// Plays the sound only when a GameAudioManager instance exists; each audio helper below makes
    /// the same check.
    /// </summary>
    void PlayConfirmAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }

    void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }

    void PlayPayAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Pay_Click);
        }
    }

    void PlayChestAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Chest);
        }
    }

    /// <summary>
    /// Runs on the global close event. If the free slot is still Pending, it asks the server to
    /// start that slot's countdown, and the reply arrives at
    /// OnReplyStartTimeGachaboxCountdownEvent.
    /// </summary>
    void CloseTimeGachaboxMessageBox()
    {
        if (freeGachabox.NestState.State == GachaboxOpenState.Pending)
        {
            client.ServerService.StartTimeGachaboxCountdown(freeGachabox.NestState.ItemID);
        }
    }
}
