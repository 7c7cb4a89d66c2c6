/*
 * Backs the VIP panel. It shows the VIP level at CurrentIndex in GameStateManager's
 * VipItemModelList, along with payment progress toward the level after the player's own. Start
 * registers bindings and event handlers, marks unclaimed daily rewards with red points, and asks
 * the server whether the VIP bundle should pop up. The claim-reward handler is attached only while
 * the panel is open. A finger hint flag from the popup reply is applied to the current item each
 * time the page refreshes, until the panel exits.
 */
using Gravity;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System.Linq;
using UnityEngine;

public class VIPViewModel : BindableMonoBehaviour
{
    const string GameVIPViewModelString = "VIPViewModel";

    VipItemModel currentVIPItemModel;

    BoolUnityEvent switchPage = new BoolUnityEvent();

    int currentIndex;

    int nextLevel;

    GameStateManager gsm;

    PlayerMessage playerMsg;

    bool enableFinger = false;

    public VIPViewModel()
    {
    }

    public BoolUnityEvent SwitchPage
    {
        get
        {
            return switchPage;
        }
        set
        {
            SetProperty(ref switchPage, value, "SwitchPage");
        }
    }

    public int CurrentIndex
    {
        get
        {
            return currentIndex;
        }
        set
        {
            // Refreshes only on a real change and only for non-negative indexes;
            // InitCurrentVIPItem also ignores indexes past the list end.
            if (SetProperty(ref currentIndex, value, "CurrentIndex"))
            {
                if (currentIndex >= 0)
                {
                    UpdateVIPInfoWithCurrentIndex();
                }
            }
        }
    }

    public string CurrentVipTitle
    {
        get
        {
            return currentVIPItemModel.VipTitle;
        }
    }

    public int CurrentIndexVipLevel
    {
        get
        {
            return currentVIPItemModel.NestVipData.VipLevel;
        }
    }

    public int CurrentVIPLevel
    {
        get
        {
            return playerMsg.VipLevel;
        }
    }

    public int PayDoneCount
    {
        get
        {
            return currentVIPItemModel.NestMissionMessage.CurrentValue;
        }
    }

    public string RemainNeedPayCount
    {
        get
        {
            int lastLevel = gsm.VipItemModelList.Last().VipLevel;
            // The target is the level after the player's, clamped to the list: VIP 0 gives level
            // 1, and with a last level of 10 a VIP 10 player stays at 10. The three properties
            // below use the same lookup.
            int vipLevel = Mathf.Clamp(CurrentVIPLevel + 1, 1, lastLevel);
            VipItemModel model = gsm.VipItemModelDic[vipLevel];
            int value = 0;
            if (model.NeedPayCount > model.NestMissionMessage.CurrentValue)
            {
                // For example, NeedPayCount 500 with 320 paid gives 180; a met or exceeded target
                // gives 0.
                value = model.NeedPayCount - model.NestMissionMessage.CurrentValue;
            }
            return string.Format(GameDataSet.GetHintText("RemainPayDesc"), value , vipLevel);
        }
    }

    public int NeedPayCount
    {
        get
        {
            int lastLevel = gsm.VipItemModelList.Last().VipLevel;
            int vipLevel = Mathf.Clamp(CurrentVIPLevel + 1, 1, lastLevel);
            VipItemModel model = gsm.VipItemModelDic[vipLevel];
            return model.NeedPayCount;
        }
    }

    public float PayProgress
    {
        get
        {
            int lastLevel = gsm.VipItemModelList.Last().VipLevel;
            int vipLevel = Mathf.Clamp(CurrentVIPLevel + 1, 1, lastLevel);
            VipItemModel model = gsm.VipItemModelDic[vipLevel];
            if (model.NestMissionMessage.CurrentValue == 0)
            {
                // With nothing paid, the property returns 0.001 rather than 0.
                return 0.001f;
            }
            // Not capped, so 600 paid toward 500 yields 1.2.
            return model.NestMissionMessage.CurrentValue * 1.0f / NeedPayCount;
        }
    }

    public string PayProgressDesc
    {
        get
        {
            int lastLevel = gsm.VipItemModelList.Last().VipLevel;
            int vipLevel = Mathf.Clamp(CurrentVIPLevel + 1, 1, lastLevel);
            VipItemModel model = gsm.VipItemModelDic[vipLevel];
            int current = model.NestMissionMessage.CurrentValue;
            // The paid amount is capped for display: 600 toward 500 shows "500/500".
            return string.Format("{0}/{1}", Mathf.Min(current , NeedPayCount), NeedPayCount);
        }
    }

    public bool CanGetAward
    {
        get
        {
            // Any state other than Uncompleted counts, Claimed included.
            return currentVIPItemModel.NestMissionMessage.State != MissionState.Uncompleted;
        }
    }

    public bool IsGetDialyAward
    {
        get
        {
            // Maps VIP level L to list position L-1, clamped to the list: VIP 3 reads index 2, and
            // VIP 0 reads index 0.
            int vipIndex = Mathf.Clamp(CurrentVIPLevel - 1, 0, gsm.VipItemModelList.Count - 1);
            return gsm.VipItemModelList[vipIndex].NestMissionMessage.State == Gravity.IxvoVia.MissionState.Claimed;
        }
    }

    public ICommand GotoPayCommand { get; private set; }

    public ICommand ExitVIPPanelCommand { get; private set; }

    public ICommand LeftScrollCommand { get; private set; }

    public ICommand RightScrollCommand { get; private set; }

    private void Start()
    {
        gsm = GameStateManager.Instance;
        playerMsg = PlayerCharacter.Instance.PlayerMsg;
        var instanceIxvoVia = GameDataManager.GetInstance();
        // Set on the field so the setter's refresh does not run before the commands and bindings
        // exist.
        currentIndex = 0;

        ExitVIPPanelCommand = new RelayCommand(ExitCurrentPanel);
        GotoPayCommand = new RelayCommand(GotoShopPanel);
        LeftScrollCommand = new RelayCommand(LeftScrollHandler, CanLeftScroll);
        RightScrollCommand = new RelayCommand(RightScrollHandler, CanRightScroll);

        BindUtility.AddSource(this, GameVIPViewModelString);
        BindUtility.AddSource(GameStateManager.Instance, "GameStateManager");

        ScreenStates.RegisterStateEvent("VIPPanel", EnterVIPPanel, ExitVIPPanel);
        playerMsg.PropertyChanged += PlayerMsgPropertyChanged;
        playerMsg.PaymentState.PropertyChanged += OnPaymentStatePropertyChanged;
        LoadData();
        var clientService = ClientService.Instance;
        clientService.ReplyVerifyPopupItemEvent += OnReplyVerifyPopupItemEvent;
        // The handler is attached on the line above so the reply to this request is caught.
        clientService.ServerService.VerifyPopupItem(PackageCategoryFlag.VIPBundle);
    }

    private void OnDestroy()
    {
        var clientService = ClientService.Instance;
        if (clientService != null)
        {
            clientService.ReplyVerifyPopupItemEvent -= OnReplyVerifyPopupItemEvent;
            // Also removed here because the panel may still be open, with the handler attached,
            // when this object is destroyed.
            clientService.ReplyClaimVipRewardEvent -= OnReplyClaimVipRewardEvent;
        }
        if (playerMsg != null)
        {
            playerMsg.PropertyChanged -= PlayerMsgPropertyChanged;
            playerMsg.PaymentState.PropertyChanged -= OnPaymentStatePropertyChanged;
        }
        ScreenStates.UnregisterStateEvent("VIPPanel", EnterVIPPanel, ExitVIPPanel);
        BindUtility.RemoveSource(this);
        BindUtility.RemoveSource(GameStateManager.Instance);
    }

    public void EnterVIPPanel()
    {
        var clientService = ClientService.Instance;
        if (clientService != null)
        {
            clientService.ReplyClaimVipRewardEvent += OnReplyClaimVipRewardEvent;
        }
        // Refreshes the page and the two computed payment values each time the panel opens, since
        // payment data may have changed while it was closed.
        UpdateVIPInfoWithCurrentIndex();
        NotifyPropertyChanged("RemainNeedPayCount");
        NotifyPropertyChanged("PayProgress");
    }

    private void ExitVIPPanel()
    {
        var clientService = ClientService.Instance;
        if (clientService != null)
        {
            clientService.ReplyClaimVipRewardEvent -= OnReplyClaimVipRewardEvent;
        }

        // Clears the finger hint so later refreshes do not show it again until a new popup reply
        // sets it.
        enableFinger = false;
        if (currentVIPItemModel != null)
        {
            currentVIPItemModel.pakcageFingerLocked = false;
            currentVIPItemModel.EnableDailyFinger = false;
        }
    }

    private void PlayerMsgPropertyChanged(object sender , string propertyName)
    {
        if (propertyName == "VipLevel")
        {
            foreach (VipItemModel item in gsm.VipItemModelList)
            {
                // Each item's reward state is updated before the page refresh so the bindings read
                // the new states.
                item.UpdateGetRewardState();
            }
            UpdateVIPInfoWithCurrentIndex();
        }
    }

    private void OnPaymentStatePropertyChanged(object sender, string propertyName)
    {
        if (propertyName == "PackageFlag")
        {
            foreach (VipItemModel item in gsm.VipItemModelList)
            {
                item.UpdatePackageState();
            }
        }
    }

    private void OnReplyClaimVipRewardEvent(Gravity.IxvoVia.MissionResult result)
    {
        if (result == MissionResult.Success)
        {
            CollectRewardViewModel collectReward = InstanceManager.Instance.collectReward;
            // Rewards come from the item on the current page, so the claim is assumed to be for
            // that item.
            collectReward.CollectRewardItems(currentVIPItemModel.DailyRewardItems);
            NotifyAllPropertiesChanged();
            currentVIPItemModel.EnableDailyFinger = false;
            // Called after EnableDailyFinger is cleared so the finger state is recomputed from the
            // new value.
            currentVIPItemModel.ForceNextFingerState();
        }
        else
        {
            var instance = InstanceManager.Instance;
            if (instance)
            {
                instance.toast.ShowGeneralText(GameDataSet.Instance.GetMissionResultHintText(result));
            }
        }
    }

    private void OnReplyVerifyPopupItemEvent(ReplyPopupResult result, PopupReplyMessage replyMsg)
    {
        if (result != ReplyPopupResult.Success)
        {
            return;
        }
        if (replyMsg.PackageType != PackageCategoryFlag.VIPBundle)
        {
            return;
        }
        enableFinger = replyMsg.EnableFinger;
        // Only a successful reply for the VIP bundle gets here; any other result or package type
        // is ignored.
        BeginGamePop();
    }

    private void UpdateVIPInfoWithCurrentIndex()
    {
        InitCurrentVIPItem();
        NotifyAllPropertiesChanged();

        // The flag only ever turns the hint on here; turning it off is left to ExitVIPPanel and
        // the claim handler.
        if (enableFinger)
        {
            currentVIPItemModel.pakcageFingerLocked = enableFinger;
            currentVIPItemModel.EnableDailyFinger = enableFinger;
        }
        currentVIPItemModel.ForceNextFingerState();
    }

    private void InitCurrentVIPItem()
    {
        if (currentIndex >= gsm.VipItemModelList.Count || currentIndex < 0)
        {
            // An out-of-range index leaves the previous currentVIPItemModel in place.
            return;
        }

        currentVIPItemModel = gsm.VipItemModelList[currentIndex];
        nextLevel = Mathf.Min(currentVIPItemModel.VipLevel, gsm.VipItemModelList.Last().VipLevel);
    }

    private void LeftScrollHandler()
    {
        PlayConfirmAudio();
        // Only raises SwitchPage, true for left and false for right; currentIndex changes only
        // through the CurrentIndex setter.
        SwitchPage.Invoke(true);
    }

    private bool CanLeftScroll()
    {
        return currentIndex > 0;
    }

    private void RightScrollHandler()
    {
        PlayConfirmAudio();
        SwitchPage.Invoke(false);
    }

    private bool CanRightScroll()
    {
        // Enabled until the index reaches the last list position.
        return currentIndex < GameStateManager.Instance.VipItemModelList.Count - 1;
    }

    private void GotoShopPanel()
    {
        PlayConfirmAudio();
        InstanceManager.Instance.shopViewModel.PageType = ShopViewModel.ShopPageType.ShopDiamond;
        ScreenManager.Instance.EnterMenu("ShopPanel");
    }

    private void ExitCurrentPanel()
    {
        PlayExitAudio();
        ScreenManager.Instance.ExitCurrentMenu();
    }

    private void PlayConfirmAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }

    private void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }

    private void LoadData()
    {
        foreach (VipItemModel item in gsm.VipItemModelList)
        {
            // A red point is added only for items whose reward is available, whose mission is
            // done, and whose daily award is not yet claimed.
            if (item.CanGetReward && item.IsDone && !item.IsGetDialyAward)
            {
                RedPointUtility.AddItem(BaseNodeType.VIPDailyReward, item);
            }
        }
    }

    private void BeginGamePop()
    {
        // While the tutorial runs, the popup is only recorded as shown and the panel is not
        // opened.
        if (TutorialGuideManagerIxvoVia.Instance.CheckTutorialEnabled())
        {
            GameStateManager.Instance.AddPopItemState(Gravity.IxvoVia.BeginGamePopItem.VIPPopItem);
            return;
        }

        if (GameStateManager.Instance.CheckHasPoped(Gravity.IxvoVia.BeginGamePopItem.VIPPopItem))
        {
            return;
        }

        // The state is recorded before the panel opens, so a later call finds it in CheckHasPoped
        // and does not open it twice.
        GameStateManager.Instance.AddPopItemState(Gravity.IxvoVia.BeginGamePopItem.VIPPopItem);
        ScreenManager.Instance.EnterMenu("VIPPanel");
    }
}
