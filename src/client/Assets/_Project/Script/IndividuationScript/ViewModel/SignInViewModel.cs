/*
 * Backs the daily sign-in box. It builds one bound item per daily reward entry, wires each item
 * and the sign button to a claim request, and picks a pet icon from the day-7 reward list. Start
 * creates the list and commands, fills the data, registers the binding source and subscribes to
 * claim replies, which OnDestroy removes. A successful reply refreshes the computed counters,
 * collects the rewards and clears the red point. A failure shows a hint toast.
 */
using Gravity;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;
using System.Collections.Generic;
using DevTools;
public class SignInViewModel : BindableMonoBehaviour
{
    #region 绑定字段

    const string BindName = "SignInViewModel";
    private PlayerMessage playerMsg;
    private ObservableList<DailyRewardItemModel> signInItemList;
    private string petIconName;

    private static Action sa;
    #endregion 绑定字段

    #region 绑定属性

    /// <summary>
    /// 签到是否完成属性
    /// </summary>
    public bool SignInComplete
    {
        // Computed on every read from the player's last sign time, with no backing field; true
        // when that time falls on the same day as TimeUtility.Now().
        get
        {
            //是否为同一天
            return TimeUtility.IsSameDay(TimeUtility.Now(), PlayerCharacter.Instance.PlayerMsg.LastSignTime);
        }
    }

    /// <summary>
    /// 注销一次性签到按钮的方法属性
    /// </summary>
    public ICommand CloseCommand { get; private set; }

    /// <summary>
    /// 注销7日签到按钮的方法属性
    /// </summary>
    public ICommand SignCommand { get; private set; }

    /// <summary>
    /// 注销规则签到按钮的方法属性
    /// </summary>
    public ICommand RuleCommand { get; private set; }

    /// <summary>
    /// 注销补签按钮的方法属性
    /// </summary>
    public ICommand RetroactiveCommand { get; private set; }

    /// <summary>
    /// 7日签到的所有内容的属性
    /// </summary>
    public ObservableList<DailyRewardItemModel> SignInItemList
    {
        get { return signInItemList; }
        set { this.SetProperty(ref signInItemList, value); }
    }

    /// <summary>
    /// 已签到数量属性
    /// </summary>
    public int SignDoneCount
    {
        // Read live from the player message; the view refreshes it only when the reply handler
        // raises a change for SignDoneCount.
        get
        {
            int count = PlayerCharacter.Instance.PlayerMsg.SignDays;
            return count;
        }
    }

    /// <summary>
    /// 宠物图标名称属性
    /// </summary>
    public string PetIconName
    {
        get { return petIconName; }
        set { this.SetProperty(ref petIconName, value); }
    }

    public bool CanGetAward
    {
        // The reverse day test of SignInComplete, made against DateTime.Today instead of
        // TimeUtility.Now(); true while the last sign time is not today.
        get { return !TimeUtility.IsSameDay(PlayerCharacter.Instance.PlayerMsg.LastSignTime, DateTime.Today); }
    }

    #endregion 绑定属性

    void Start()
    {
        
        //注册命令
        Register();
        //加载数据
        LoadData();

        playerMsg = PlayerCharacter.Instance.PlayerMsg;
        // Register has already created the list that LoadData appends to; the source is added once
        // the list is filled.
        BindUtility.AddSource(this, BindName);

        // Subscribes to claim replies; OnDestroy removes the same handler.
        RegisterService();
    }

    void OnDestroy()
    {
        ClientService clientService = ClientService.Instance;
        if (clientService != null)
        {
            // unregister event
            clientService.ReplyClaimDailyRewardEvent -= OnReplyClaimDailyRewardEvent;
        }

        BindUtility.RemoveSource(this);
    }

    #region 私有方法

    /// <summary>
    /// 注册命令
    /// </summary>
    private void Register()
    {
        //新的List添加
        signInItemList = new ObservableList<DailyRewardItemModel>();
        //关闭签到界面
        CloseCommand = new RelayCommand(ExitCurrentPanel);

        //规则(无操作)
        RuleCommand = new RelayCommand(() => { });
        //签到
        SignCommand = new RelayCommand(SignAction);
        //补签(没有补签功能)
        RetroactiveCommand = new RelayCommand(RetroactiveAction);
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    private void LoadData()
    {
        // round ends as the Round of the last list item and picks the day-7 reward whose pet icon
        // is shown.
        int round = 0;
        DailyRewardItemModel dailyRewardItemModel = null;
        var gameInstance = GameDataSet.Instance;
        int signCount = 0;
        var pet = DataLoader.Instance.LoadPetData();

        // 填充显示7日签到数据
        foreach (KeyValuePair<int, DailyRewardData> aReward in gameInstance.dailyRewardDataDictionary)
        {
            // One model per dictionary entry, in the dictionary's enumeration order.
            dailyRewardItemModel = new DailyRewardItemModel(aReward.Value);
            signInItemList.Add(dailyRewardItemModel);
            signCount++;
        }

        //为item注册命令
        foreach (var item in signInItemList)
        {
            // The local copy makes each item's command pass that item.
            DailyRewardItemModel currentRewardDataModel = item;
            item.SignCommand = new RelayCommand(() => ClickSignInAction(currentRewardDataModel));
            round = item.Round;
        }

        //查询宠物外观
        var rewards = GameDataSet.Instance.GetDailyRewardData(7).Rewards;
        // Falls back to index 0 when round is out of range. With 3 rewards, round 2 picks index 2
        // and round 5 picks index 0, and an empty sign-in list leaves round at 0.
        var id = rewards[round < rewards.Count ? round : 0].ItemID;
        for (int i = 0; i < pet.Count; i++)
        {
            // PetIconName is set only if the pet data holds that ID; otherwise it keeps its
            // previous value.
            if (pet[i].ID == id)
            {
                //获取当前宠物图标名称
                PetIconName = GameDataSet.Instance.GetPetItemData(id).IconName;
            }
        }
        // A red point is added while the last sign time is not today; the success reply removes
        // it.
        if (CanGetAward)
        {
            RedPointUtility.AddItem(BaseNodeType.DailyRewardItem, this);
        }
    }
    /// <summary>
    /// 注册服务
    /// </summary>
    private void RegisterService()
    {
        ClientService clientService = ClientService.Instance;
        if (clientService == null)
            return;

        // register event(接收签到反馈)
        clientService.ReplyClaimDailyRewardEvent += OnReplyClaimDailyRewardEvent;
    }


    /// <summary>
    /// 点击签到按钮，更改签到日期，修改领取状态
    /// </summary>
    private void SignAction()
    {
        PlayConfirmAudio();
        //签到协议
        if (ClientService.Instance != null)
        {
            // Nothing is sent when ClientService has no instance.
            ClientService.Instance.ServerService.ClaimDailyReward();
        }

    }

    /// <summary>
    /// 补签奖励一天
    /// </summary>
    private void RetroactiveAction()
    {
    }

    /// <summary>
    /// 移除当前界面
    /// </summary>
    private void ExitCurrentPanel()
    {
        PlayExitAudio();
        MessageBoxManager.Instance.Close("SignMessageBox", true);
    }

    /// <summary>
    /// 处理服务器反馈签到奖励数据
    /// </summary>
    /// <param name="result"></param>
    private void OnReplyClaimDailyRewardEvent(DailyRewardResult result, RewardReplyMessage message)
    {
        if (result == DailyRewardResult.Success)
        {
            // These properties are computed, so the view only sees the new sign state through
            // these notifications.
            NotifyPropertyChanged("CanGetAward");
            NotifyPropertyChanged("SignDoneCount");
            NotifyPropertyChanged("SevenDaySignIn");
            //获取奖励物品
            // collect reward items
            InstanceManager.Instance.collectReward.CollectRewardItems(message.Rewards);
            RedPointUtility.RemoveItem(BaseNodeType.DailyRewardItem, this);
        }
        else
        {
            InstanceManager instance = InstanceManager.Instance;
            if (instance)
            {
                // The toast text is chosen from the failure result; nothing shows if
                // InstanceManager is absent.
                instance.toast.ShowGeneralText(GameDataSet.Instance.GetDailyRewardResultHintText(result));
            }
        }
    }

    /// <summary>
    /// 点击列表位置进行对比
    /// </summary>
    /// <param name="item"></param>
    private void ClickSignInAction(DailyRewardItemModel item)
    {
        // Only the item flagged IsCurrentSign sends a claim; taps on other days do nothing.
        if (item.IsCurrentSign)
        {
            SignAction();
        }
    }

    #region Audio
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

    /// <summary>
    /// Asks MessageBoxManager to open VIPPanel through PendingOpen only when today's sign-in is not
    /// yet done and the tutorial check reports no tutorial enabled.
    /// </summary>
    void BeginGamePop()
    { 
        //判断是否已签到
        if (SignInComplete)
        {
            return;
        }
        //判断是否正在进行新手教程
        if(TutorialGuideManagerIxvoVia.Instance.CheckTutorialEnabled())
        {
            return;
        }

        MessageBoxManager.Instance.PendingOpen("VIPPanel", new MessageBoxManager.MessageBoxArgs(), 1);
    }
    #endregion Audio

    #endregion 私有方法
}
