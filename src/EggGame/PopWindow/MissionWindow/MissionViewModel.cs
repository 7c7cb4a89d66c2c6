/*
 * Drives a mission panel with a daily tab, an achievement tab and a three-tier activity reward
 * track. Start takes the reward tiers and mission lists from GameStateManager, fills the
 * observable lists and marks finished but unclaimed items for red points. It then registers itself
 * and the three tiers as binding sources. Server claim replies re-sort the achievements or refresh
 * a cached daily collection view, whose comparer is installed by the CollectionViewSource
 * callback. Changes to the player's ActivityValue re-raise TaskScore and ActivityProgress, and
 * OnDestroy reverses the registrations made in Start.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

public class MissionViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// Source name passed to BindUtility.AddSource for this instance in Start.
    /// </summary>
    private const string bindName = "MissionViewModel";



    /// <summary>
    /// True only between EnterPanel and ExitPanel. EnterPanel switches to the daily tab before
    /// setting it, so that automatic switch plays no click sound.
    /// </summary>
    private bool canPlayTabAudio;
    /// <summary>
    /// Tab visibility flags, which OpenDailyPage and OpenAchievementPage always set as opposite
    /// values.
    /// </summary>
    private bool enableDaily;
    private bool enableAchievement;

    /// <summary>
    /// Reward tiers read from keys 1, 2 and 3. The third tier's TargetValue is the denominator of
    /// ActivityProgress.
    /// </summary>
    private ActivityMissionItemModel activityReward1;
    private ActivityMissionItemModel activityReward2;
    private ActivityMissionItemModel activityReward3;

    private ObservableList<AchievementMissionItemModel> achievrmentList;
    private ObservableList<DailyMissionsItemModel> dailyMissionsItemList;
    /// <summary>
    /// Set and cleared by OnDailyMissionCollectionView. While it is null, RefreshDailyMissionView
    /// does nothing.
    /// </summary>
    private ICollectionView dailyCollectionView; // local cache

    public bool EnableDaily
    {
        get { return enableDaily; }
        set { SetProperty(ref enableDaily, value, "EnableDaily"); }
    }
    public bool EnableAchievement
    {
        get { return enableAchievement; }
        set { SetProperty(ref enableAchievement, value, "EnableAchievement"); }
    }

    public ObservableList<AchievementMissionItemModel> AchievrmentList
    {
        get { return achievrmentList; }
        set { SetProperty(ref achievrmentList, value, "AchievrmentList"); }
    }
    public ObservableList<DailyMissionsItemModel> DailyMissionsItemList
    {
        get { return dailyMissionsItemList; }
        set { SetProperty(ref dailyMissionsItemList, value, "DailyMissionsItemList"); }
    }

    /// <summary>
    /// Fraction of the top tier reached, with no clamp, so a score above the target gives a value
    /// over 1. Example: score 30 with target 120 gives 0.25.
    /// </summary>
    public float ActivityProgress
    {
        get
        {
            if (TaskScore == 0)
            {
                // slider min 0.01 = strange result on unity editor
                return 0.001f;
            }
            else
            {
                // Multiplying by 1f forces float division; plain int division would give 0 for 30
                // / 120.
                return TaskScore * 1f / activityReward3.TargetValue;
            }
        }
    }
    /// <summary>
    /// Read live from the player message, not cached; bindings learn of changes through
    /// OnPlayerMsgPropertyChanged.
    /// </summary>
    public int TaskScore { get { return PlayerCharacter.Instance.PlayerMsg.ActivityValue; } }

    #region ICommand

    public ICommand BackCommand { get; private set; }

    public ICommand DailyCommand { get; private set; }
    public ICommand AchievementCommand { get; private set; }

    public ICommand GetAllAwardCommand { get; private set; }

    #endregion
    #region MonoBehaviour

    /// <summary>
    /// The tiers must be fetched and the lists created before LoadData and the binding and callback
    /// registrations that use them.
    /// </summary>
    void Start()
    {
        // init
        var manager = GameStateManager.Instance;
        activityReward1 = manager.ActivityMissionItemModelDic[1];
        activityReward2 = manager.ActivityMissionItemModelDic[2];
        activityReward3 = manager.ActivityMissionItemModelDic[3];

        dailyMissionsItemList = new ObservableList<DailyMissionsItemModel>();
        achievrmentList = new ObservableList<AchievementMissionItemModel>();

        RegisterCommand();
        LoadData();

        // Bind
        BindUtility.AddSource(activityReward1, "ActivityReward1");
        BindUtility.AddSource(activityReward2, "ActivityReward2");
        BindUtility.AddSource(activityReward3, "ActivityReward3");
        BindUtility.AddSource(this, bindName);

        // Register
        ScreenStates.RegisterStateEvent("MissionPanel", EnterPanel, ExitPanel);
        PlayerCharacter.Instance.PlayerMsg.PropertyChanged += OnPlayerMsgPropertyChanged;

        var client = ClientService.Instance;
        client.ReplyClaimAllDailyMissionEvent += OnReplyClaimAllDailyMissionEvent;
        client.ReplyClaimDailyMissionEvent += OnReplyClaimDailyMissionEvent;
        client.ReplyClaimArrestMissionEvent += OnReplyClaimArrestMissionEvent;

        // The callback is keyed on this list instance. OnDestroy passes the field again, so it
        // must still hold the same list then.
        CollectionViewSource.Instance.AddCallback(dailyMissionsItemList, OnDailyMissionCollectionView);
    }

    /// <summary>
    /// PlayerCharacter and ClientService are checked for null before unsubscribing.
    /// CollectionViewSource, ScreenStates and BindUtility are used without a check.
    /// </summary>
    void OnDestroy()
    {
        CollectionViewSource.Instance.RemoveCallback(dailyMissionsItemList, OnDailyMissionCollectionView);

        if (PlayerCharacter.Instance != null)
        {
            PlayerCharacter.Instance.PlayerMsg.PropertyChanged -= OnPlayerMsgPropertyChanged;
        }

        if (ClientService.Instance != null)
        {
            ClientService.Instance.ReplyClaimAllDailyMissionEvent -= OnReplyClaimAllDailyMissionEvent;
            ClientService.Instance.ReplyClaimDailyMissionEvent -= OnReplyClaimDailyMissionEvent;
            ClientService.Instance.ReplyClaimArrestMissionEvent -= OnReplyClaimArrestMissionEvent;
        }


        ScreenStates.UnregisterStateEvent("MissionPanel", EnterPanel, ExitPanel);
        BindUtility.RemoveSource(activityReward1);
        BindUtility.RemoveSource(activityReward2);
        BindUtility.RemoveSource(activityReward3);
        BindUtility.RemoveSource(this);
    }

    #endregion

    void RegisterCommand()
    {
        BackCommand = new RelayCommand(BackPanel);

        DailyCommand = new RelayCommand(OpenDailyPage);
        AchievementCommand = new RelayCommand(OpenAchievementPage);

        GetAllAwardCommand = new RelayCommand(GetAllDoneTaskAward);

        ScreenStates.UnregisterStateEvent("MissionPanel", EnterPanel, ExitPanel);
    }

    /// <summary>
    /// Copies the achievements (dictionary values) and the daily list, and sorts only the
    /// achievements with their own ordering. The daily order comes from the collection view
    /// comparer instead. Red points are added for done-but-unclaimed daily and achievement items,
    /// and for activity tiers whose nested mission is Completed.
    /// </summary>
    void LoadData()
    {
        var data = GameStateManager.Instance;
        achievrmentList.AddRange(data.AchievementMissionItemDic.Values);
        dailyMissionsItemList.AddRange(data.DailyMissionsItemModelList);

        achievrmentList.Sort();


        foreach (var item in dailyMissionsItemList)
        {
            if (item.IsDone && (!item.IsGetAward))
            {

                RedPointUtility.AddItem(BaseNodeType.DailyMissionItem, item);
            }

        }

        foreach (var item in achievrmentList)
        {
            if (item.IsDone && (!item.IsGetAward))
            {
                RedPointUtility.AddItem(BaseNodeType.AchievementMissionItem, item);
            }
        }

        foreach (var item in data.ActivityMissionItemModelDic.Values)
        {
            if(item.NestMissionMessage.State == MissionState.Completed)
            {
                RedPointUtility.AddItem(BaseNodeType.ActivityScoreItem, item);
            }
        }

    }

    /// <summary>
    /// Every entry reopens the daily tab and re-sorts the achievements. Tab audio is enabled last
    /// so that this switch stays silent.
    /// </summary>
    void EnterPanel()
    {
        OpenDailyPage();
        achievrmentList.Sort();
        canPlayTabAudio = true;
    }

    void ExitPanel()
    {
        canPlayTabAudio = false;
    }

    void BackPanel()
    {
        PlayExitAudio();
        ScreenManager.Instance.ExitCurrentMenu();
    }

    void OpenDailyPage()
    {
        if (canPlayTabAudio)
        {
            PlayConfirmAudio();
        }
        EnableDaily = true;
        EnableAchievement = false;
    }
    void OpenAchievementPage()
    {
        if (canPlayTabAudio)
        {
            PlayConfirmAudio();
        }
        EnableDaily = false;
        EnableAchievement = true;
    }

    /// <summary>
    /// Only ActivityValue matters here, because TaskScore and ActivityProgress both derive from it.
    /// </summary>
    void OnPlayerMsgPropertyChanged(object obj, string propertyName)
    {
        switch (propertyName)
        {
            case "ActivityValue":
                NotifyPropertyChanged("TaskScore");
                NotifyPropertyChanged("ActivityProgress");
                break;
        }
    }

    /// <summary>
    /// On failure, shows the result's hint text as a toast when InstanceManager exists, and stops.
    /// On success, shows the collected rewards, raises the ClaimMissionRewardDone notification and
    /// re-sorts the daily view.
    /// </summary>
    void OnReplyClaimAllDailyMissionEvent(MissionResult result, RewardReplyMessage msg)
    {
        if (result != MissionResult.Success)
        {
            var text = InstanceManager.Instance;
            if (text)
            {
                text.toast.ShowGeneralText(GameDataSet.Instance.GetMissionResultHintText(result));
            }
            return;
        }
        if (InstanceManager.Instance == null)
        {
            return;
        }

        InstanceManager.Instance.collectReward.CollectRewardItems(msg.Rewards);

        NotifyPropertyChanged("ClaimMissionRewardDone");
        RefreshDailyMissionView();
    }

    /// <summary>
    /// A failed single claim is ignored silently, with no toast, unlike the claim-all reply.
    /// </summary>
    void OnReplyClaimDailyMissionEvent(MissionResult result)
    {
        if (result == MissionResult.Success)
        {
            NotifyPropertyChanged("ClaimMissionRewardDone");
            RefreshDailyMissionView();
        }
    }


    /// <summary>
    /// Only sends the request; the list updates wait for OnReplyClaimAllDailyMissionEvent.
    /// </summary>
    void GetAllDoneTaskAward()
    {
        PlayConfirmAudio();
        ClientService.Instance.ServerService.ClaimAllDailyMission();
    }

    /// <summary>
    /// A success only re-sorts the achievements, since a claim can change their order. A failure
    /// shows the hint toast.
    /// </summary>
    void OnReplyClaimArrestMissionEvent(MissionResult result)
    {
        if (result != MissionResult.Success)
        {
            var text = InstanceManager.Instance;
            if (text)
            {
                text.toast.ShowGeneralText(GameDataSet.Instance.GetMissionResultHintText(result));
            }
            return;
        }
        achievrmentList.Sort();
    }

    /// <summary>
    /// flag true attaches the view, installing the comparer and caching the view; flag false clears
    /// both.
    /// </summary>
    void OnDailyMissionCollectionView(ICollectionView collectionView, bool flag)
    {
        if (flag)
        {
            collectionView.Sort = SortDailyMissionItem;
            dailyCollectionView = collectionView;
        }
        else
        {
            collectionView.Sort = null;
            dailyCollectionView = null;
        }
    }

    /// <summary>
    /// Both items are expected to be DailyMissionsItemModel. The order comes from its CompareTo,
    /// where a negative result places lhs first.
    /// </summary>
    int SortDailyMissionItem(object lhs, object rhs)
    {
        var a = lhs as DailyMissionsItemModel;
        var b = rhs as DailyMissionsItemModel;
        var ret = a.CompareTo(b);
        return ret;
    }

    /// <summary>
    /// Refresh re-applies the comparer after claims change item states.
    /// </summary>
    void RefreshDailyMissionView()
    {
        if (dailyCollectionView != null)
        {
            dailyCollectionView.Refresh();
        }
    }

    /// <summary>
    /// Plays only when an audio manager instance exists; PlayExitAudio works the same way.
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
}
