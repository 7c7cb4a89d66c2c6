/*
 * Drives the ladder ranking panel by exposing bindable properties and commands built from the
 * player's current ladder group, its mission, its reward row and the group above it. Start creates
 * the commands and lists, fills the reward lists through LoadData, registers itself as a binding
 * source and then requests the player's rank. Each rank reply stores the rank on PlayerCharacter
 * and asks for the leaderboard of the current group, and the leaderboard reply rebuilds
 * ItemModelList. Entering the RankPanel state repeats the rank request, and OnDestroy undoes the
 * subscriptions Start made.
 */
using System;
using DG.Tweening;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

public class LadderViewModel : BindableMonoBehaviour
{
    private const string BindingName = "LadderViewModel";

    bool enableLadderIconFx;
    public bool EnableLadderIconFx { 
        get { return enableLadderIconFx; } 
        set
        {
            SetProperty(ref enableLadderIconFx, value);
        }
    }

    /// <summary>
    /// Reading this picks the icon effect for the current group and also sets EnableLadderIconFx:
    /// Ace gives 0 with the effect on, Bronze1 gives 1 with it on, and every other group gives 0
    /// with it off. The flag therefore changes only when something reads this index, and it needs
    /// curladderGroupData, which LoadData sets.
    /// </summary>
    public int LadderIconFxIndex {
        get {
            switch (curladderGroupData.Group)
            {
                case LadderTournamentGroup.Ace:
                    EnableLadderIconFx = true;
                    return 0;
                case LadderTournamentGroup.Bronze1:
                    EnableLadderIconFx = true;
                    return 1;
                default:
                    EnableLadderIconFx = false;
                    return 0;    
            }
        }
    }   

    bool enableLadderUp;
    public bool EnableLadderUp { 
        get { return enableLadderUp; } 
        set
        {
            SetProperty(ref enableLadderUp, value);
        }
    }

    /// <summary>
    /// True when the leaderboard list has no entries; recomputed on each panel entry and on each
    /// successful leaderboard reply.
    /// </summary>
    bool rankIsEmpty;
    public bool RankIsEmpty {
        get { return rankIsEmpty; }
        set { SetProperty(ref rankIsEmpty, value); }
    }

    /// <summary>
    /// Set on each panel entry from whether LocalServerService runs in Offline mode.
    /// </summary>
    bool isDisconnect;
    public bool IsDisconnect
    {
        get { return isDisconnect; }
        set { SetProperty(ref isDisconnect, value); }
    }

    /// <summary>
    /// Read live from PlayerCharacter; OnPlayerMsgPropertyChanged raises its change when the player
    /// message reports EndlessScore.
    /// </summary>
    public string LadderScore
    {
        get { return PlayerCharacter.Instance.LadderScore.ToString(); }
    }

    public string UserIcon
    {
        get { return PlayerCharacter.Instance.PlayerIcon; }
    }

    public string UserName
    {
        get { return PlayerCharacter.Instance.PlayerName; }
    }

    /// <summary>
    /// Holds the displayed rank text, "999+" until a rank reply with a positive rank arrives.
    /// </summary>
    string ladderRank;
    public string LadderRank
    {   
        get { return ladderRank; }
        set
        {
            SetProperty(ref ladderRank, value);
        }
    }
    
    public string CurrentLadderIcon
    {
        get
        {
            return PlayerCharacter.Instance.PlayerLadderIcon;
        }
    }

    public string CurrentLadderName
    {
        get
        {
            return curladderGroupData.Name;
        }
    }

    /// <summary>
    /// Raises a change for LadderIconFxIndex on each read, so bindings re-read that index and
    /// refresh EnableLadderIconFx whenever the next icon is shown. For Ace, LoadData sets the next
    /// group to the current one, so this returns the current group's icon.
    /// </summary>
    public string NextLadderIcon
    {
        get
        { 
            //上个界面可能都不显示了,这个界面显示了得实时加载
            NotifyPropertyChanged("LadderIconFxIndex");
            return nextladderGroupData.IconName;
        }
    }

    public string NextLadderName
    {
        get
        {
            return nextladderGroupData.Name;
        }
    }


    public string LadderTaskDescription
    {
        get
        {
            return curladderMissionData.Description;
        }
    }

    private ObservableList<RewardItemModel> ladderRewardList;
    public ObservableList<RewardItemModel> LadderRewardList
    {
        get { return ladderRewardList; }
        set
        {
            SetProperty(ref ladderRewardList, value);
        }
    }

    private ObservableList<RewardItemModel> taskReward;
    public ObservableList<RewardItemModel> TaskReward
    {
        get { return taskReward; }
        set
        {
            SetProperty(ref taskReward, value);
        }
    }

    private ObservableList<LeaderboardItemModel> itemModelList;
    public ObservableList<LeaderboardItemModel> ItemModelList
    {
        get { return itemModelList; }
        set
        {
            SetProperty(ref itemModelList, value);
        }
    }

    /// <summary>
    /// Progress is shown as zero out of the mission target, e.g. a TargetValue of 20 gives "0/20".
    /// </summary>
    public string LadderTaskProgressDesc
    {
        get
        {
            return string.Format("0/{0}", curladderMissionData.TargetValue);
        }
    }

    public string LadderAwardDescription
    {
        get
        {
            return GameDataSet.GetHintText("Ladder_Description");
        }
    }

    public string TaskIconName
    {
        get
        {
            return curladderMissionData.TypeIconName;
        }
    }

    public ICommand ExitCommand
    {
        get;private set;
    }

    public ICommand GotoCommand
    {
        get;private set;
    }

    public ICommand EnableLadderUpPanel
    {
        get;private set;
    }

    public ICommand DisableLadderUpPanel
    {
        get;private set;
    }

    public ICommand RuleCommand
    {
        get;private set;
    }

    public ICommand CloseLadderToEndlessCommand
    {
        get;
        private set;
    }

    public ICommand EnterEndlessBeginCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Taken from ClientNetworkService.Instance in Start; OnDestroy checks it for null before
    /// unsubscribing.
    /// </summary>
    private ClientNetworkService clientNetwork;

    /// <summary>
    /// Filled by LoadData; most getters above dereference these, so they must not be read before
    /// Start has run LoadData.
    /// </summary>
    private LadderGroupData curladderGroupData = null;
    private LadderMissionData curladderMissionData = null;
    private LadderRewardData curladderRewardData = null;
    /// <summary>
    /// The group one step above the current one, or the current group itself when the player is
    /// already in Ace.
    /// </summary>
    private LadderGroupData nextladderGroupData = null;

    void Start()
    {
        ladderRank = "999+";
        clientNetwork = ClientNetworkService.Instance;

        ExitCommand = new RelayCommand(ExitPanel);
        GotoCommand = new RelayCommand(GotoOtherPanel);
        EnableLadderUpPanel = new RelayCommand(EnableLadderUpAction);
        DisableLadderUpPanel = new RelayCommand(DisableLadderUpAction);
        RuleCommand = new RelayCommand(RuleAction);
        CloseLadderToEndlessCommand = new RelayCommand(CloseLadderToEndless);
        EnterEndlessBeginCommand = new RelayCommand(EnterEndlessBegin);
        // The lists are created before LoadData, which adds to TaskReward and LadderRewardList,
        // and before AddSource, so bindings never read them as null.
        itemModelList = new ObservableList<LeaderboardItemModel>();
        ladderRewardList = new ObservableList<RewardItemModel>();
        taskReward = new ObservableList<RewardItemModel>();
        LoadData();
        BindUtility.AddSource(this, BindingName);

        if (ScreenManager.Instance != null)
        {
            ScreenManager.Instance.RegisterStateEvent("RankPanel", EnterAction, ExitAction);
        }
        // Forwards selected player-message changes under this view model's own property names.
        PlayerCharacter.Instance.PlayerMsg.PropertyChanged += OnPlayerMsgPropertyChanged;
        clientNetwork.ReplyGetLadderRankEvent += OnReplyGetLadderRankEvent;
        clientNetwork.ReplyGetLadderLeaderboardEvent += OnReplyGetLadderLeaderboardEvent;

        //这个方法返回之后修改数据,同时获取排位信息
        clientNetwork.ServerService.GetLadderRank();
    }

    void OnDestroy()
    {
        // Detaches in the reverse of Start; each singleton is null-checked before its handlers are
        // removed.
        BindUtility.RemoveSource(this);

        var pc = PlayerCharacter.Instance;
        if (pc != null)
        {
            pc.PlayerMsg.PropertyChanged -= OnPlayerMsgPropertyChanged;
        }
        if (ScreenManager.Instance != null)
        {
            ScreenManager.Instance.UnregisterStateEvent("RankPanel", EnterAction, ExitAction);
        }
        if (clientNetwork != null)
        {
            clientNetwork.ReplyGetLadderRankEvent -= OnReplyGetLadderRankEvent;
            clientNetwork.ReplyGetLadderLeaderboardEvent -= OnReplyGetLadderLeaderboardEvent;
        }
    }

    void EnterAction()
    {
        if (LocalServerService.Instance.Mode == LocalServerService.NetworkMode.Offline)
        {
            IsDisconnect = true;
        }
        else
        {
            IsDisconnect = false;
        }
        // Re-requests the rank, which leads to a new leaderboard query; RankIsEmpty below is
        // computed from the list as it stands when this runs.
        clientNetwork.ServerService.GetLadderRank();
        RankIsEmpty = ItemModelList.Count <= 0;
    }

    void ExitAction()
    {
    }
    void RuleAction()
    {
        PlayConfirmAudio();
        var ruleword = GameDataSet.GetHintText("Ladder_RuleExplain");
        var rewardword = GameDataSet.GetHintText("Ladder_RewardExplain");
        InstanceManager.Instance.ruleViewModel.PopRuleMessageBox(ruleword, rewardword);
    }

    void CloseLadderToEndless()
    {
        PlayExitAudio();
        MessageBoxManager.Instance.Close("LadderToEndlessMessageBox", true);
    }

    private void EnterEndlessBegin()
    {
        PlayConfirmAudio();
        ScreenManager.Instance.EnterMenu("EndlessPanel");
    }

    /// <summary>
    /// A rank of zero or below shows as "999+", e.g. 0 gives "999+" and 37 gives "37". The text and
    /// raw rank are stored on PlayerCharacter, then the current group's leaderboard is requested
    /// with 0 and 49 as its range arguments.
    /// </summary>
    void OnReplyGetLadderRankEvent(long rank)
    {
        if (rank <= 0)
        {
            LadderRank = "999+";
        }
        else
        {
            LadderRank = rank.ToString();
        }
        PlayerCharacter.Instance.ladderRank = ladderRank;
        PlayerCharacter.Instance.ladderGroupRank = rank;
        LadderTournamentGroup currentGroup = PlayerCharacter.Instance.PlayerMsg.CurrentLadderGroup;
        clientNetwork.ServerService.GetLadderLeaderboard(currentGroup, 0, 49);
    }

    //查询最新的排行榜数据成功
    void OnReplyGetLadderLeaderboardEvent(RankResult result, LeaderboardReplyMessage message)
    {
        if (result == RankResult.Success)
        {
            // The list is cleared and refilled in place so bound views keep the same instance; on
            // failure the old entries stay and only a toast is shown when InstanceManager exists.
            ItemModelList.Clear();
            LeaderboardItemModel item = null;
            foreach (var v in message.entryList)
            {
                item = new LeaderboardItemModel(v);
                ItemModelList.Add(item);
            }
            RankIsEmpty = ItemModelList.Count <= 0;
        }
        else
        {
            var instance = InstanceManager.Instance;
            if (instance)
            {
                GameDataSet gds = GameDataSet.Instance;
                instance.toast.ShowGeneralText(gds.GetRankResultHintText(result));
            }
        }
    }

    void OnPlayerMsgPropertyChanged(object obj, string propertyName)
    {
        // Maps source names to exposed names: EndlessScore to LadderScore, UserIcon to UserIcon
        // and Username to UserName; any other name is ignored.
        switch (propertyName)
        {
            case "EndlessScore":
                NotifyPropertyChanged("LadderScore");
                break;
            case "UserIcon":
                NotifyPropertyChanged("UserIcon");
                break;
            case "Username":
                NotifyPropertyChanged("UserName");
                break;
        }
    }

    private void ExitPanel()
    {
        PlayExitAudio();
        ScreenManager.Instance.ExitCurrentMenu();
    }

    private void GotoOtherPanel()
    {
        PlayConfirmAudio();
        MessageBoxManager.Instance.Open("LadderToEndlessMessageBox", new MessageBoxManager.MessageBoxArgs());
    }

    private void EnableLadderUpAction()
    {
        EnableLadderUp = true;
    }

    private void DisableLadderUpAction()
    {
        EnableLadderUp = false;
    }

    /// <summary>
    /// Resolves the current group, its mission, the reward row chosen by the player's best score,
    /// and the next group, then fills TaskReward and LadderRewardList. The shared
    /// ladderGroupTaskModel is cleared first, so for Ace it stays null, and for other groups it is
    /// rebuilt from the mission's KPI config, target, type and description.
    /// </summary>
    void LoadData()
    {
        GameDataManager gdManager = GameDataManager.GetInstance();
        gdManager.ladderGroupTaskModel = null;
        LadderTournamentGroup currentGroup = PlayerCharacter.Instance.PlayerMsg.CurrentLadderGroup;
        GameDataSet gameData = GameDataSet.Instance;
        PlayerCharacter pc = PlayerCharacter.Instance;
        curladderGroupData = gameData.GetLadderGroupData(currentGroup);
        curladderMissionData = gameData.GetLadderMissionData(curladderGroupData.MissionID);
        string rankColumn = curladderGroupData.RankRewardColumn.GetValue(pc.BestScore);
        curladderRewardData = gameData.GetLadderRewardData(rankColumn);
        if (currentGroup != LadderTournamentGroup.Ace)
        {
            // Adding 1 to the group enum is taken as the next group up; Ace takes the else branch
            // instead.
            nextladderGroupData = gameData.GetLadderGroupData(currentGroup + 1);
        }
        else
        {
            nextladderGroupData = curladderGroupData;
        }

        RewardItemModel item = null;
        // Rewards are appended, so each list holds just these items only because Start creates it
        // empty.
        foreach (var reward in curladderMissionData.Rewards)
        {
            item = new RewardItemModel();
            item.SetRewardItemInfo(
                reward.ItemType,
                reward.ItemID,
                reward.Amount);
            TaskReward.Add(item);
        }
        item = null;
        foreach (var reward in curladderRewardData.Rewards)
        {
            item = new RewardItemModel();
            item.SetRewardItemInfo(
                reward.ItemType,
                reward.ItemID,
                reward.Amount);
            LadderRewardList.Add(item);
        }

        if (currentGroup != LadderTournamentGroup.Ace)
        {
            var kc = GameDataSet.Instance.GetKPIConfig(curladderMissionData.Type);
            gdManager.ladderGroupTaskModel = new GameTaskModel(kc, curladderMissionData.TargetValue);
            gdManager.ladderGroupTaskModel.dataType = curladderMissionData.Type;
            gdManager.ladderGroupTaskModel.UpdateDescIconName(curladderMissionData.TypeFormatDescription, curladderMissionData.TypeIconName);
        }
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
}
