/*
 * Drives the results screen at the end of an endless run as a bindable view model. On Start it
 * registers binding sources and server reply handlers, then sends the run's task progress to the
 * server behind a network message box with a timeout. Replies fill the reward and pick-up lists. A
 * successful ladder tournament reply leads to a rank query, then a leaderboard query whose first
 * entry is shown in a rank-up message box. Several paths end in NextPanel; entering the statistic
 * panel runs EndlessStatisticSuccess, which sets the scales and avatar and starts the score and
 * coin count-up. Offline mode and timeouts go through a reconnection message box, and the shared
 * timeoutTask lets only one network timer run at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Gravity.IxvoVia;
using Gravity.DataBinding;
using System;
using System.Runtime.CompilerServices;

#pragma warning disable 0649
using StringArgDictionary = System.Collections.Generic.Dictionary<string, object>;
using ObjectArgDictionary = System.Collections.Generic.Dictionary<object, object>;
#pragma warning restore 0649

/// <summary>
/// Start and OnDestroy pair each subscription and binding source that Start adds, directly or
/// through InitTreasure and InitRank.
/// </summary>
public class EndlessStatisticViewModel : BindableMonoBehaviour {
    #region Members
    //Observer Model
    private const string TreasureModel = "TreasureModel";
    private const string CharacterRoleModel = "CharacterRoleModel";
    #endregion
    #region
    #region Constants
    private const string TreasureBoxPanel = "TreasureBoxPanel";
    private const string StatisticPanel = "StatisticPanel";
    private const string EndlessStatisticPanel = "EndlessStatisticPanel";
    // Rank Up message box name
    private const string RankUpMessageBox = "RankMessageBox";
    private const string OfflineMessagebox = "OfflineMessagebox";
    private const string RankPanel = "RankPanel";
    private const string EndlessRole = "EndlessRole";
    private const string EndlessStatisticViewModelString = "EndlessStatisticViewModel";
    #endregion

    #region Rank member

    public const string rolePrefabPath = "MainMenuPrefabs/Characters/";

    /// <summary>
    /// Set true once a leaderboard reply succeeds and false when it fails; views see each change
    /// through SetProperty's notification.
    /// </summary>
    public bool EnableRankChange
    {
        get
        {
            return enableRankChange;
        }
        set
        {
            SetProperty(ref enableRankChange, value);
        }
    }

    /// <summary>
    /// Invoked with true by PlayerLevelRankUp when the stored ladder group rank is greater than the
    /// rank from the latest reply.
    /// </summary>
    public BoolUnityEvent RankChangeEvent {
        get {
            return rankChangeEvent;
        }
        set {
            SetProperty(ref rankChangeEvent,value);
        }
    }

    /// <summary>
    /// Bound to the rank-up message box; it closes that box and then moves on to the statistic
    /// panel.
    /// </summary>
    public ICommand RankChangeConfirmCommand { get; private set; }
    #endregion
    #region Treasure Member
    public const string EndlessGachaboxBox = "EndlessGachaboxBox";
    public const string EndlessCharacterModel = "EndlessCharacterModel";
    #endregion
    #endregion
    #region Constructor
    /// <summary>
    /// treasureBoxOpenTime, treasureItemInvterval, networkTimeout and scorllScoreAndCoinFrameCount
    /// are public fields that Unity serializes, so inspector values can replace these defaults.
    /// scorllScoreAndCoinFrameCount is the divisor in ScoreAndCoinScroll and must stay above zero.
    /// </summary>
    public EndlessStatisticViewModel() {
        openTirgger = new BoolUnityEvent();
        treasureBoxOpenTime = 0.3f;
        treasureItemInvterval = 0.3f;
        networkTimeout = 10f;
        scorllScoreAndCoinFrameCount = 60;
        rankChangeEvent = new BoolUnityEvent();
    }

    #endregion
    #region Rank

    /// <summary>
    /// Creates both friend items before registering them as binding sources, so bindings on
    /// SelfFriendItem and RankDownFriendItem never see null. It also hooks both ladder reply
    /// events, and ClearRank undoes each step.
    /// </summary>
    private void InitRank()
    {
        selfFriendItem = new FriendItem();
        rankDownFriendItem = new FriendItem();

        RankChangeConfirmCommand = new RelayCommand(RankChangeConfirm);

        var model = BindingManager.Instance;
        if (null != model)
        {
            model.AddSource(selfFriendItem, "SelfFriendItem");
            model.AddSource(rankDownFriendItem, "RankDownFriendItem");
        }

        var network = ClientNetworkService.Instance;
        network.ReplyGetLadderRankEvent += Instance_ReplyGetLadderRankEvent;
        network.ReplyGetLadderLeaderboardEvent += clientNetwork_ReplyGetLadderLeaderboardEvent;
    }

    /// <summary>
    /// Removes the binding sources while the references are still set, and detaches the reply
    /// handlers before nulling the items, because those handlers write into them.
    /// </summary>
    private void ClearRank()
    {
        var model = BindingManager.Instance;
        if (null != model)
        {
            model.RemoveSource(selfFriendItem);
            model.RemoveSource(rankDownFriendItem);
        }

        var network = ClientNetworkService.Instance;
        network.ReplyGetLadderRankEvent -= Instance_ReplyGetLadderRankEvent;
        network.ReplyGetLadderLeaderboardEvent -= clientNetwork_ReplyGetLadderLeaderboardEvent;

        selfFriendItem = null;
        rankDownFriendItem = null;
    }

    /// <summary>
    /// A stored rank less than or equal to currentLevelRank moves straight on; otherwise
    /// RankChangeEvent fires. Example: with a stored rank of 5 and currentLevelRank 3, 5 &gt; 3, so
    /// the event fires.
    /// </summary>
    private void PlayerLevelRankUp() {
        PlayerCharacter pc = PlayerCharacter.Instance;

        if (pc.ladderGroupRank <= currentLevelRank)
        {
            NextPanel();
        }
        else
        {
            RankChangeEvent.Invoke(true);
        }
    }

    private void RankChangeConfirm() {
        MessageBoxManager.Instance.Close(RankUpMessageBox);
        NextPanel();
    }

    /// <summary>
    /// Only sends the request; the answer arrives in Instance_ReplyGetLadderRankEvent.
    /// </summary>
    private void GetSelfRank()
    {
        ClientNetworkService network = ClientNetworkService.Instance;
        network.ServerService.GetLadderRank();
    }

    private void Instance_ReplyGetLadderRankEvent(long rank)
    {
        PlayerCharacter character = PlayerCharacter.Instance;
        // Lower numbers count as better here: only a rank below the stored ladderGroupRank goes on
        // to the leaderboard query, and any other rank moves straight on.
        if (rank < character.ladderGroupRank)
        {
            CloseNetworkMessageBox();

            long ladderGroupRank = character.ladderGroupRank;

            // A negative stored rank is clamped to zero before the query range is built from it.
            if (ladderGroupRank < 0)
            {
                ladderGroupRank = 0;
            }

            currentLevelRank = rank;
            // The self item is filled before the offline check, so it already holds this data if
            // the reconnection box opens instead.
            selfFriendItem.Icon = character.PlayerIcon;
            selfFriendItem.Name = character.PlayerName;
            selfFriendItem.Score = character.LadderScore;
            selfFriendItem.Rank = rank;
            if (LocalServerService.Instance.Mode == LocalServerService.NetworkMode.Offline)
            {
                PopReConnectionMessageBox();
                return;
            }
            // Requests the span from one below the stored rank up to the stored rank. A stored 5
            // gives 4 to 5, and a clamped 0 gives -1 to 0. The reply goes to
            // clientNetwork_ReplyGetLadderLeaderboardEvent.
            ClientNetworkService.Instance.ServerService.GetLadderLeaderboard(character.LastLadderGroup, ladderGroupRank - 1, ladderGroupRank);
        }
        else {
            NextPanel();
        }
    }

    private void clientNetwork_ReplyGetLadderLeaderboardEvent(RankResult result, LeaderboardReplyMessage message)
    {
        if (result == RankResult.Success)
        {
            CloseNetworkMessageBox();

            // A null message, an empty list or a null first entry each skip the rank-up display
            // and go to the statistic panel.
            if (null == message || message.entryList.Count < 1)
            {
                NextPanel();
                return;
            }

            // Only the first entry is used; it becomes the player the rank change is shown
            // against.
            LeaderboardEntry downLeaderboardEntry = message.entryList.First();

            if (null == downLeaderboardEntry)
            {
                NextPanel();
                return;
            }

            rankDownFriendItem.Icon = downLeaderboardEntry.icon;
            rankDownFriendItem.Name = downLeaderboardEntry.userName;
            rankDownFriendItem.Score = downLeaderboardEntry.score;
            rankDownFriendItem.Rank = downLeaderboardEntry.rank;
            // The rank-up box is opened before PlayerLevelRankUp decides whether to raise
            // RankChangeEvent or move on.
            MessageBoxManager.Instance.Open(RankUpMessageBox);

            EnableRankChange = true;

            //Check is rank up (show message box)
            PlayerLevelRankUp();
        }
        else {
            EnableRankChange = false;
            NextPanel();
        }
    }
    #endregion
    #region Treasure


    /// <summary>
    /// The backing list is created in Start, and SetTreasureItemList clears and refills it in
    /// place.
    /// </summary>
    public ObservableList<RewardItemModel> TreasureItemList
    {
        get
        {
            return treasureItemList;
        }
        set
        {
            SetProperty(ref treasureItemList, value);
        }
    }

    /// <summary>
    /// Set true when the level-end reply arrives and again when the last reward entry has been
    /// shown.
    /// </summary>
    public bool IsOpenTreasureDone
    {
        get
        {
            return isOpenTreasureDone;
        }
        set
        {
            SetProperty(ref isOpenTreasureDone, value);
        }
    }
    public bool ShowTrigger
    {
        get
        {
            return showTrigger;
        }
        set
        {
            SetProperty(ref showTrigger, value);
        }
    }

    public BoolUnityEvent OpenTirgger {
        get {
            return openTirgger;
        }
        set {
            SetProperty(ref openTirgger, value);
        }
    }
    public string EndlessGachaboxTypeName
    {
        get { return endlessGachaboxTypeName; }
        set { SetProperty(ref endlessGachaboxTypeName, value); }
    }

    public string TopName
    {
        get
        {
            return topName;
        }
        set
        {
            SetProperty(ref topName, value);
        }
    }
    public string DownName
    {
        get
        {
            return downName;
        }
        set
        {
            SetProperty(ref downName, value);
        }
    }
    public string WholeName
    {
        get
        {
            return wholeName;
        }
        set
        {
            SetProperty(ref wholeName, value);
        }
    }

    /// <summary>
    /// True from a successful gachabox claim until ContinueShowReward runs out of entries.
    /// </summary>
    public bool OpenGachabox
    {
        get
        {
            return openGachabox;
        }
        set
        {
            SetProperty(ref openGachabox, value);
        }
    }

    public ICommand ContinueOpenCommand { get; private set; }
    public ICommand PlayRewardItemCommand { get; private set; }
    public ICommand ShowCompleteCommand { get; private set; }
    private void InitTreasure()
    {
        // entryList starts empty and ContinueShowReward consumes it one entry at a time. The
        // single rewardItemModel is registered once and reused for every entry shown.
        entryList = new List<EntryReplyMessage>();
        rewardItemModel = new RewardItemModel();
        ContinueOpenCommand = new RelayCommand(ContinueShowReward);
        PlayRewardItemCommand = new RelayCommand(PlayRewardItemAnimation);
        ShowCompleteCommand = new RelayCommand(ShowRewardAnimatorComplete);

        var model = BindingManager.Instance;
        if (null != model)
        {
            model.AddSource(rewardItemModel, "RewardItemModel");
        }
    }

    private void ClearTreasure()
    {
        var model = BindingManager.Instance;
        if (null != model)
        {
            model.RemoveSource(rewardItemModel);
        }
    }

    private void OpenTreasureBoxPanel()
    {
    }

    private void ExitTreasureBoxPanel()
    {
    }

    /// <summary>
    /// On client request claim treasure box, server' reply message.
    /// </summary>
    /// <param name="result"></param>
    /// <param name="replyMsg"></param>
    private void OnReplyClaimEndlessLevelGachaboxEvent(GachaboxResult result, TimeGachaboxReplyMessage replyMsg) 
    {
        // Only success replaces the item list and marks the gachabox open; NextPanel runs in
        // either case.
        if (result == GachaboxResult.Success) {
            isOpenTreasureDone = false;
            SetTreasureItemList(replyMsg);
            SetReplyMessage(replyMsg);
        }
        NextPanel();
    }

    /// <summary>
    /// Set current Treasurebox items is List member for UI show
    /// </summary>
    /// <param name="replyMsg"></param>
    private void SetTreasureItemList(TimeGachaboxReplyMessage replyMsg)
    {
        // Clears the list first, so a repeat reply replaces items rather than appending them.
        // IsRewardEmpty then follows the resulting count and is true for an empty EntryList.
        RewardItemModel item = null;
        treasureItemList.Clear();
        foreach (var entry in replyMsg.EntryList)
        {
            item = new RewardItemModel();
            item.SetRewardItemInfo(entry.ItemType, entry.ItemID, entry.Amount);
            treasureItemList.Add(item);
        }
        if (treasureItemList.Count <= 0)
        {
            IsRewardEmpty = true;
        }
        else {
            IsRewardEmpty = false;
        }

    }

    /// <summary>
    ///  Some message use in Panel Model
    /// </summary>
    /// <param name="msg"></param>
    private void SetReplyMessage(TimeGachaboxReplyMessage msg) {
        // The message is not read; the call only raises OpenGachabox.
        OpenGachabox = true;
    }

    /// <summary>
    /// Shows reward entries one per press. Each call pops the head of entryList into the shared
    /// rewardItemModel, fires openTirgger, and then blocks further presses via disableContinueBtn
    /// until ShowRewardAnimatorComplete clears it. Once the list is empty, a press sets the type
    /// name to None, marks opening done, clears OpenGachabox and moves to the statistic panel.
    /// </summary>
    private void ContinueShowReward() {
        if (disableContinueBtn) {
            return;
        }

        // Hides the previous item before either branch; PlayRewardItemAnimation sets it back to
        // true.
        ShowTrigger = false;
        if (null == entryList)
        {
            return;
        }

        if (entryList.Count <= 0)
        {
            //next  
            EndlessGachaboxTypeName = "None";
            IsOpenTreasureDone = true;
            OpenGachabox = false;
            NextPanel();
        }
        else {
            EntryReplyMessage entry = entryList.First();
            entryList.Remove(entry);
            rewardItemModel.SetRewardItemInfo(entry.ItemType, entry.ItemID, entry.Amount);
            // The refresh is forced because the same model instance is reused for every entry.
            rewardItemModel.ForceRefreshItemInfo();
            //Play PowerUp animation
            openTirgger.Invoke(true);
            disableContinueBtn = true;
        }
    }

    private void PlayRewardItemAnimation() {
        // Sets ShowTrigger back to true after ContinueShowReward reset it.
        ShowTrigger = true;
    }

    /// <summary>
    /// Bound to the end of the reward animation. It re-enables continue presses and, when no
    /// entries remain, sets the type name to None ahead of the final press.
    /// </summary>
    private void ShowRewardAnimatorComplete() {
        disableContinueBtn = false;
        if (entryList.Count <= 0)
        {
            EndlessGachaboxTypeName = "None";
        }
    }
    #endregion

    #region
    #region Binding member
    /// <summary>
    /// Only ClickAgainChallengeAction writes this, bumping it and then resetting it.
    /// </summary>
    public int ContinueButton {
        get {
            return continueButton;
        }
        set {
            SetProperty(ref continueButton,value);
        }
    }
    public bool ShowScaleItems
    {
        get
        {
            return showScaleItems;
        }
        set
        {
            SetProperty(ref showScaleItems, value);
        }
    }
    public bool IsBestScore
    {
        get
        {
            return isBestScore;
        }
        set
        {
            SetProperty(ref isBestScore, value);
        }
    }
    public long Score {
        get {
            return score;
        }
        set {
            SetProperty(ref score, value);
        }
    }
    public long Coin {
        get {
            return coin;
        }
        set { 
            SetProperty(ref coin, value);
        }
    }

    public int CoinScale {
        get {
            return coinScale;
        }
        set {
            // SetProperty returns true only when the value changed. In that case the derived
            // ViewCoinScale is announced too, because it has no setter of its own to raise a
            // notification.
            if (SetProperty(ref coinScale, value))
            {
                NotifyPropertyChanged("ViewCoinScale");
            }
        }
    }

    public int ScoreScale {
        get {
            return scoreScale;
        }
        set {
            if (SetProperty(ref scoreScale,value))
            {
                NotifyPropertyChanged("ViewScoreScale");
            }
        }
    }

    public float ViewCoinScale
    {
        get
        {
            // One less than coinScale and never below zero: 0 or 1 give 0, and 3 gives 2.
            return Mathf.Clamp(coinScale - 1, 0, float.MaxValue);
        }
    }
    public float ViewScoreScale
    {
        get
        {
            // Same rule applied to scoreScale: 20 gives 19, and 0 gives 0.
            return Mathf.Clamp(scoreScale - 1, 0, float.MaxValue);
        }
    }

    /// <summary>
    /// SendData sets this true before the reply arrives; SetTreasureItemList then sets it from its
    /// item count.
    /// </summary>
    public bool IsRewardEmpty {
        get {
            return isRewardEmpty;
        }
        set {
            SetProperty(ref isRewardEmpty, value);
        }
    }
    /// <summary>
    /// Starts true in Start; the level-end reply clears it when dog food or diamonds were picked
    /// up.
    /// </summary>
    public bool IsPickUpEmpty {
        get {
            return isPickUpEmpty;
        }
        set {
            SetProperty(ref isPickUpEmpty, value);
        }
    }

    /// <summary>
    /// Follows TreasureBoxCount in EndlessStatisticSuccess: false whenever the count is above zero.
    /// </summary>
    public bool IsBoxRewardEmpty {
        get {
            return isBoxRewardEmpty;
        }
        set {
            SetProperty(ref isBoxRewardEmpty, value);
        }
    }

    public int TreasureBoxCount {
        get {
            return treasureBoxCount;
        }
        set {
            SetProperty(ref treasureBoxCount,value);
        }
    }

    /// <summary>
    /// The level-end reply appends to this list: server rewards first, then dog food, then
    /// diamonds. This class never clears it.
    /// </summary>
    public ObservableList<RewardItemModel> RewardList {
        get {
            return rewardList;
        }
        set {
            SetProperty(ref rewardList, value);
        }
    }
    /// <summary>
    /// Button command
    /// </summary>
    /// <returns></returns>
    /// 
    public ICommand AgainChallengeCommand {
        get;
        private set;
    }
    public ICommand ContinueCommand {
        get;
        private set;
    }
    public ICommand ShareCommand {
        get;
        private set;
    }
    #endregion

    #endregion
    #region Override Method
    /// <summary>
    /// Order matters here. Commands are created before this object is registered as a binding
    /// source, since the command properties raise no change notification. Reply handlers are
    /// attached before SendData, so the level-end reply is not missed.
    /// </summary>
    void Start() {

        IsPickUpEmpty = true;  //  PickUp item invisible

        gameDataManager = GameDataManager.GetInstance();
        playerInfo = PlayerCharacter.Instance;
        // The best score is read before the run is reported, and ScoreAndCoinScroll compares the
        // final score against this value.
        lastBestEndlessScore = playerInfo.BestScore;
        treasureItemList = new ObservableList<RewardItemModel>();
        rewardList = new ObservableList<RewardItemModel>();

   
        AgainChallengeCommand = new RelayCommand(ClickAgainChallengeAction);
        ContinueCommand = new RelayCommand(ClickContinueAction);
        ShareCommand = new RelayCommand(ClickShareAction);

        InitTreasure();
        InitRank();

        ResetArgs();

        BindUtility.AddSource(this, EndlessStatisticViewModelString);
        if (null != playerInfo) {
            BindUtility.AddSource(playerInfo, "PlayerInfo");
        }
        if (ScreenManager.Instance)
        {
            // Entering the statistic panel calls EnterStatisticPanel, which starts the score
            // display.
            ScreenManager.Instance.RegisterStateEvent(EndlessStatisticPanel, EnterStatisticPanel, null);
        }

        var ce = ClientService.Instance;
        if (null != ce) {
            ce.ReplyEndEndlessLevelEvent += Instance_ReplyEndEndlessLevelEvent;
        }

        var cn = ClientNetworkService.Instance;
        cn.ReplyEndLadderTournamentEvent += Instance_ReplyEndLadderTournamentEvent;

        if (null != LocalServerService.Instance) {
            LocalServerService.Instance.NetworkModeChanged += OnNetworkModeChanged;
        }

        SendData();
        StatisticPowerUpItem();
    }

    private void OnDisable()
    {
        // Stops any pending network timeout so its callback does not run after the component is
        // disabled.
        StopTimeout();
    }

    private void OnDestroy()
    {
        // Reverses each registration made in Start; ClearRank and ClearTreasure drop the binding
        // sources added by InitRank and InitTreasure.
        if (null != LocalServerService.Instance)
        {
            LocalServerService.Instance.NetworkModeChanged -= OnNetworkModeChanged;
        }
        var ce = ClientService.Instance;
        if (null != ce)
        {
            ce.ReplyEndEndlessLevelEvent -= Instance_ReplyEndEndlessLevelEvent;
        }

        var cn = ClientNetworkService.Instance;
        if (null != cn)
        {
            cn.ReplyEndLadderTournamentEvent -= Instance_ReplyEndLadderTournamentEvent;
        }

        if (ScreenManager.Instance)
        {
            ScreenManager.Instance.UnregisterStateEvent(EndlessStatisticPanel, EnterStatisticPanel, null);
        }
        BindUtility.RemoveSource(this);
        if (null != playerInfo)
        {
            BindUtility.RemoveSource(playerInfo);
        }
        BindingManager model = BindingManager.Instance;
        ClearRank();
        ClearTreasure();
        playerInfo = null;
    }
    #endregion
    #region Button click 
    private void ClickAgainChallengeAction() {
        // Records a menu stack holding only MainMenuPanel, loads the MainMenu scene and sets the
        // player's flag that disables the endless gachabox tip. Without a GameDataManager, only
        // the audio and the button bump happen.
        PlayConfirmAudio();

        // 儘管這麼做，畫面上的按鈕不會馬上有視覺回饋
        // 原因是有樣式切換的時間延遲，並且被 Unity 的 SceneLoader 吃掉…
        ContinueButton++;
        // Bumping the value and then resetting it sends bound views two change notifications while
        // leaving the value at zero.
        ContinueButton = 0;

        if (GameDataManager.GetInstance() != null) {
            GameDataType.OpenMenuRecord record = new GameDataType.OpenMenuRecord();
            record.Rset();
            record.MenuPanels.Add("MainMenuPanel");
            GameDataManager.GetInstance().OpenMenuRecord.SetData(record);
            SceneLoaderManager.LoadScene("MainMenu");
            PlayerCharacter.Instance.disableEndlessgachaboxTipPop = true;
        }
    }
    private void ClickContinueAction() {
        // Same as the again-challenge path, except the record also lists EndlessPanel after
        // MainMenuPanel and the gachabox tip flag is left unchanged.
        PlayConfirmAudio();
        if (GameDataManager.GetInstance() != null) {

            GameDataType.OpenMenuRecord record = new GameDataType.OpenMenuRecord();
            record.Rset();
            record.MenuPanels.Add("MainMenuPanel");
            record.MenuPanels.Add("EndlessPanel");
            GameDataManager.GetInstance().OpenMenuRecord.SetData(record);
            SceneLoaderManager.LoadScene("MainMenu");
        }
    }
    private void ClickShareAction() {
        PlayConfirmAudio();
    }
    #endregion
    #region

    private void ResetArgs() {
        // Clears the best-score and scale-item flags that ScoreAndCoinScroll raises at its end.
        IsBestScore = false;
        ShowScaleItems = false;
    }

    /// <summary>
    /// 傳送收集的資料到server
    /// </summary>
    /// <returns></returns>
    private void SendData() {
        // Relies on Start having assigned gameDataManager, which the loop below reads.
        GameDataManager mSGameDataMgr = GameDataManager.GetInstance();
        GameDataType.StatisticData data = mSGameDataMgr.statisticData;

        EndlessLevelEndMessage statisticsMsg = new EndlessLevelEndMessage();
        // Marks rewards as empty until a reply fills them.
        IsRewardEmpty = true;

        statisticsMsg.treasureboxCount = data.treasureBoxCount;

        foreach (KeyValuePair<KPIType, GameTaskModel> kv in gameDataManager.taskModelDataDic)
        {
            // Each task's progress is rounded up for the server, so 2.1 becomes 3.
            statisticsMsg.valueDictionary.Add(kv.Key, Mathf.CeilToInt(kv.Value.CurrentDoneProgress));
        }

        // Opened before the request is sent. Unless offline, it also starts the timer that closes
        // the box and moves on after networkTimeout seconds.
        OpenNetworkMessageBox();
        ClientService.Instance.ServerService.EndEndlessLevel(statisticsMsg);
        // The task dictionary is dropped after sending, so CollectionStatisticData returns
        // immediately from then on.
        gameDataManager.taskModelDataDic = null;
    }


    public void StatisticPowerUpItem() {
    }


    void StateMsg_PropertyChanged(object obj, string propertyName) {
        if (propertyName == "EndlessScore") {
        }
        
    }

    private void NextPanel() 
    {
        // Does nothing without a ScreenManager.
        if (null == ScreenManager.Instance) 
        {
            return;
        }

        var sm = ScreenManager.Instance;
        // Enters the panel only when it is not already current, so repeated calls from different
        // reply paths do not re-enter it.
        if (sm.GetCurrentMenuName() != EndlessStatisticPanel)
        {
            ScreenManager.Instance.EnterMenu(EndlessStatisticPanel);
        }
    }

    private void OnNetworkModeChanged()
    {
        LocalServerService service = LocalServerService.Instance;
        if (service.Mode == LocalServerService.NetworkMode.Online)
        {
            NextPanel();
        }
        else
        {
            PopReConnectionMessageBox();
        }
        CloseNetworkMessageBox();
    }

    private void Instance_ReplyEndEndlessLevelEvent(LevelResult result, LevelEndReplyMessage message)
    {
        // Set on any result; rewards are added only on success.
        IsOpenTreasureDone = true;

        if (result == LevelResult.Success) {
            RewardItemModel item = null;
            foreach (var entry in message.Rewards) {
                item = new RewardItemModel();
                item.SetRewardItemInfo(entry.ItemType, entry.ItemID, entry.Amount);
                rewardList.Add(item);
            }

            if (null != gameDataManager) {
                var stat = gameDataManager.statisticData;
                
                // dogfood
                if (stat.dogFoodCount > 0)
                {
                    RewardItemModel item2 = null;
                    item2 = new RewardItemModel();
                    // Picked-up dog food is shown as a fragment reward, with the collected count
                    // as its amount.
                    item2.SetRewardItemInfo(ItemType.Fragment, "PetFood_Small", stat.dogFoodCount);
                    rewardList.Add(item2);
                    IsPickUpEmpty = false;
                }

                // 金結晶
                if (stat.diamondCount > 0)
                {
                    // The collected diamond count is narrowed to int and used as the amount of the
                    // DiamondOne currency item.
                    int materialDiamondId = (int)stat.diamondCount;
                    RewardItemModel item2 = null;
                    item2 = new RewardItemModel();
                    item2.SetRewardItemInfo(ItemType.Currency, "DiamondOne", materialDiamondId);
                    rewardList.Add(item2);
                    IsPickUpEmpty = false;
                }
            }
        }
        // Checked after the rewards are filled, so the list is populated even when the
        // reconnection box opens.
        if (LocalServerService.Instance.Mode == LocalServerService.NetworkMode.Offline)
        {
            PopReConnectionMessageBox();
        }
    }
    private void Instance_ReplyEndLadderTournamentEvent(LadderTournamentResult result)
    {
        // Success leads to the self rank query behind the network box, or to the reconnection box
        // when offline. Failure closes the network box and moves on.
        if (result == LadderTournamentResult.Success)
        {
            if (LocalServerService.Instance.Mode == LocalServerService.NetworkMode.Offline)
            {
                PopReConnectionMessageBox();
                return;
            }
            OpenNetworkMessageBox();
            GetSelfRank();
        }
        else
        {
            CloseNetworkMessageBox();
            NextPanel();
        }
    }


    private void EnterStatisticPanel()
    {
        EndlessStatisticSuccess();
    }

    /// <summary>
    /// Claim TreasureBox succss, set Binding member
    /// </summary>
    /// <returns></returns>
    private void EndlessStatisticSuccess() {
        // Runs each time the statistic panel is entered, through EnterStatisticPanel.
        GameDataType.StatisticData data = gameDataManager.statisticData;
        BagManager mBagManager = BagManager.Instance;
        GameMainMenuModelManager mGMMManager = GameMainMenuModelManager.GetInstance();

        // The int cast applies to coinScale alone, before the multiplication by 100.
        CoinScale = (int)gameDataManager.statisticData.coinScale * 100;
        ScoreScale = (int)gameDataManager.statisticData.scoreScale;
        TreasureBoxCount = gameDataManager.statisticData.treasureBoxCount;
        // init with gachabox state

        if (TreasureBoxCount > 0)
        {
            // The gachabox effect group is shown only when at least one box was collected.
            IsBoxRewardEmpty = false;
            // set "quest effect object" to actived
            mGMMManager.ActiveModelGroup(EndlessGachaboxBox, true);
        }
        else
        {
            IsBoxRewardEmpty = true;
            // set "quest effect object" to deactived
            mGMMManager.ActiveModelGroup(EndlessGachaboxBox, false);
        }

        // The avatar follows the bag's current character item.
        CharacterEnum type = mBagManager.CurrentCharacterItem.CharacterType;
        InitRoleAvater(type);


        // Counts up from the current Score and Coin toward the run's totals, then compares against
        // the best score captured in Start.
        StartCoroutine(ScoreAndCoinScroll(lastBestEndlessScore, data.score, data.coinCount));

    }

    private void CollectionStatisticData(Dictionary<KPIType, int> dataMsgDic) {
        // Copies nonzero task progress into the given dictionary, rounded down: 2.9 becomes 2, and
        // 0 is skipped. Iteration stops at the first task whose dataType is DiscardWeapon or later
        // in the enum, so entry order matters. It returns at once for a null target or once
        // SendData has nulled the task dictionary, and Dictionary.Add throws if two tasks share a
        // dataType.
        if (null == dataMsgDic || null == gameDataManager.taskModelDataDic) {
            return;
        }
        foreach (KeyValuePair<KPIType, GameTaskModel> kv in gameDataManager.taskModelDataDic)
        {
            if(kv.Value.dataType >= KPIType.DiscardWeapon)
            {
                // skip to TaskDataModel Count
                break;
            }

            if (kv.Value.dataType != KPIType.None && !MathUtility.Approximately(0, kv.Value.CurrentDoneProgress))
            {
                // Only send the valid data and valid weight
                dataMsgDic.Add(kv.Value.dataType, Mathf.FloorToInt(kv.Value.CurrentDoneProgress));
            }
        }
    }

    /// <summary>
    /// Set role avater
    /// </summary>
    /// <param name="role"></param>
    /// <remarks> Change to use Model for display roll and change rolle avater and update equip item for display mecha, see GameMainMenuModel</remarks>
    private void InitRoleAvater(CharacterEnum roleType) {
        GameMainMenuModelManager mMMModelMgr = GameMainMenuModelManager.GetInstance();
        CharacterCustomManager mCharacterModelMgr = CharacterCustomManager.GetInstance();
        BagManager mBagManager = BagManager.Instance;
        // Returns early if either manager singleton is absent.
        if (mMMModelMgr == null) return;
        if (mCharacterModelMgr == null) return;

        // Set corresponding model to active
        mMMModelMgr.ActiveModelGroup(EndlessCharacterModel, true);
        // Passes the current mecha's star level, or 1 when no mecha item is set.
        mCharacterModelMgr.ChangeRoleAvater(mBagManager.CurrentCharacterItem.AssetName, mBagManager.CurrentMechaItem != null ? mBagManager.CurrentMechaItem.StarLevel : 1);
    }

    private void PlaySettlementScoreAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.SettlementScore);
        }
    }

    private IEnumerator ScoreAndCoinScroll(long bestScore ,long score, long coin) {
        // Adds a fixed step per frame for scorllScoreAndCoinFrameCount frames, then writes the
        // exact totals. With 60 frames and a score of 1000, integer division gives a step of 16,
        // so the loop reaches 960 before the final write sets 1000. A total under 60 gives a step
        // of zero, and the value jumps at the end.
        long duration = scorllScoreAndCoinFrameCount; //計數跑60次
        long scoreStep =score / duration;
        long coinStep =coin / duration;
        while (duration > 0) {
            // A total of zero or less is not stepped and appears only at the final write.
            if (score > 0) {
                Score += scoreStep;
            }
            if (coin > 0) {
                Coin += coinStep;
            }

            duration--;
            yield return 0;
        }

        //set real value
        Score = score;
        Coin = coin;

        // Strictly greater: matching the previous best does not count as a new best.
        if (Score > bestScore)
        {
            IsBestScore = true;
        }

        // Play scale item action
        ShowScaleItems = true;
    }

    /// <summary>
    /// Aniamtion each item from treasure, sencond by second
    /// </summary>
    /// <param name="rewardItemModelList"></param>
    /// <returns></returns>
    private IEnumerator AnimatorTreasureBoxItem(IList<RewardItemModel> rewardItemModelList) {
        // An empty list ends at once. Otherwise it waits treasureBoxOpenTime once, then adds items
        // one at a time with treasureItemInvterval between them. With three items and the 0.3 s
        // defaults, items are added at 0.3, 0.6 and 0.9 s, and the coroutine ends at 1.2 s.
        if (rewardItemModelList.Count < 1) {
            yield break;
        }
        yield return new WaitForSeconds(treasureBoxOpenTime);
        foreach (var item in rewardItemModelList) {
            // Items are appended, so the list grows as each scale animation starts; it is not
            // cleared here.
            treasureItemList.Add(item);
            // Play Anim
            item.IsScaleAnimate.Invoke(true);
            yield return new WaitForSeconds(treasureItemInvterval);

        }
    }

    private void OpenNetworkMessageBox()
    {
        // Offline mode shows no box and starts no timer.
        if (LocalServerService.Instance.Mode == LocalServerService.NetworkMode.Offline)
        {
            return;
        }

        MessageBoxManager.Instance.Open("NetworkMessageBox");
        // If the timer fires, it closes the box, enters the statistic panel and clears timeoutTask
        // so a later StartTimeout can run.
        StartTimeout(delegate
        {
            MessageBoxManager.Instance.Close("NetworkMessageBox");
            NextPanel();
            timeoutTask = null;
        });
    }
    private void CloseNetworkMessageBox()
    {
        if (null != MessageBoxManager.Instance)
        {
            MessageBoxManager.Instance.Close("NetworkMessageBox");
        }

        // Stopping the timer keeps a late timeout from calling NextPanel after the reply has been
        // handled.
        StopTimeout();
    }
    private void StartTimeout(System.Action action)
    {
        // At most one timer runs; a call while one is pending is ignored and neither resets the
        // countdown nor swaps the callback.
        if (null != timeoutTask)
        {
            return;
        }
        timeoutTask = TimeService.Instance.CreateScheduledAction(action, System.TimeSpan.FromSeconds(networkTimeout));
        TimeService.Instance.StartTask(timeoutTask);
    }
    private void StopTimeout()
    {
        // Does nothing when no timer is pending.
        if (null != timeoutTask)
        {
            TimeService.Instance.StopTask(timeoutTask);
            timeoutTask = null;
        }
    }

    /// <summary>
    /// Shared by StartTimeout, StopTimeout and the timeout callbacks; null means no timer is
    /// pending.
    /// </summary>
    private IEnumerator timeoutTask = null;

    private void PopReConnectionMessageBox()
    {
        MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs();
        args.titleText = GameDataSet.GetHintText("Reconnection_Title_Text");
        args.messageText = GameDataSet.GetHintText("Reconnection_Message_Text");
        // The player's answer goes to ReconnectionCallback.
        args.resultCallback = ReconnectionCallback;
        MessageBoxManager.Instance.Open("GameExitMessagebox", args);
    }
    private void JudgeConnectionState()
    {
        // Runs when the reconnect timer fires: online moves on, and any other mode opens the
        // reconnection box again for another try.
        CloseNetworkMessageBox();
        if (LocalServerService.Instance.Mode == LocalServerService.NetworkMode.Online)
        {
            NextPanel();
        }
        else
        {
            PopReConnectionMessageBox();
        }
    }

    private void ReconnectionCallback(MessageBoxResult result)
    {
        // Yes shows the network box and starts a timer, unless one is already pending, before
        // calling Reconnect. The outcome then arrives through OnNetworkModeChanged or, when the
        // timer fires, through JudgeConnectionState. Any other answer closes both boxes, stops the
        // timer and moves on.
        if (result == MessageBoxResult.Yes)
        {
            PlayConfirmAudio();
            MessageBoxManager.Instance.Close("GameExitMessagebox");
            MessageBoxManager.Instance.Open("NetworkMessageBox");
            StartTimeout(delegate { JudgeConnectionState(); timeoutTask = null; });
            ConnectionController.Instance.Reconnect();
        }
        else
        {
            MessageBoxManager.Instance.Close("GameExitMessagebox");
            CloseNetworkMessageBox();
            PlayConfirmAudio();
            NextPanel();
        }
    }
    private void PlayConfirmAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }
    #endregion
    #region Member
    private bool enableRankChange = false;

    // If current player's rank low than change the friend item, and also got the UI show
    private long lastLevelRank = 0;
    /// <summary>
    /// Rank from the latest ladder rank reply; PlayerLevelRankUp reads it.
    /// </summary>
    private long currentLevelRank = 0;
    private FriendItem selfFriendItem;
    private FriendItem rankDownFriendItem;

    private BoolUnityEvent rankChangeEvent;

    private RewardItemModel rewardItemModel;

    private List<EntryReplyMessage> entryList;
    /// <summary>
    /// True from the moment an entry starts animating until ShowRewardAnimatorComplete;
    /// ContinueShowReward ignores presses while it is set.
    /// </summary>
    private bool disableContinueBtn = false;

    private ObservableList<RewardItemModel> treasureItemList;
    private bool isOpenTreasureDone = false;
    private bool showTrigger = false;
    private BoolUnityEvent openTirgger;

    // treaure box open style
    private string endlessGachaboxTypeName;
    private string topName;
    private string downName;
    private string wholeName;
    private bool openGachabox = false;
    public float treasureBoxOpenTime = 0.3f; //Flip, Pop up, Display animator duration
    /// <summary>
    /// Delay between consecutive item additions in AnimatorTreasureBoxItem.
    /// </summary>
    public float treasureItemInvterval = 0.3f;

    /// <summary>
    /// Seconds before a StartTimeout callback runs.
    /// </summary>
    public float networkTimeout = 10f;


    private bool showScaleItems = false;
    private bool isBestScore = false;
    private long score = 0;
    private long coin = 0;

    private int coinScale = 0;//1000 means 10X coin
    private int scoreScale = 0;//20 means 2X score

    private int continueButton = 0;

    private bool isRewardEmpty = true;
    private bool isPickUpEmpty = true;
    private bool isBoxRewardEmpty = true;

    /// <summary>
    /// Currently only one gacha box in one level, Content on quest effect : treasurebox_count
    /// </summary>
    private int treasureBoxCount;

    private ObservableList<RewardItemModel> rewardList;
    
    private PlayerCharacter playerInfo;
    private GameDataManager gameDataManager;

    /// <summary>
    /// Best score read in Start, before the run is reported.
    /// </summary>
    private long lastBestEndlessScore;

    /// <summary>
    /// Number of frames ScoreAndCoinScroll spreads the count-up over; it is also the divisor for
    /// each step.
    /// </summary>
    public int scorllScoreAndCoinFrameCount;

    private bool pressEscapeKey = false;
    #endregion
}
