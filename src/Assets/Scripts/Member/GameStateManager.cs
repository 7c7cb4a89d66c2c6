/*
 * Holds the client-side view models for the game's menus (mail, friends, level map, missions,
 * advertising items) and keeps them in step with server and local state messages. CreateInstance
 * must run first: it builds every container, fills the static models from GameDataSet tables, and
 * attaches handlers to a fresh StateMessage and to ClientService and LocalServerService events.
 * After that, collection-change handlers copy incoming entries onto the matching models, looked up
 * by key or mission ID. Claim buttons store the chosen model in a field and send a request, and
 * the matching reply handler reads that field to grant rewards or show a toast. CleanInstance
 * detaches the ClientService handlers and the inbox handler and unregisters the object from
 * BindUtility.
 */
using DevTools;
using Gravity;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using Lidgren.Network;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 此类集中维护了游戏所需的所有状态数据，向Data Bind公开,相当于全局单例类
/// </summary>
public class GameStateManager
{
    /// <summary>
    /// 全局单例类
    /// </summary>
    #region
    public static GameStateManager Instance
    {
        // The single instance is the static field of Nested, so the runtime's type initialization
        // creates it exactly once, with no locking here.
        get { return Nested.instance; }
    }

    /// <summary>
    /// Nested exists only to hold the instance field, which keeps construction out of
    /// GameStateManager's own static initialization.
    /// </summary>
    private class Nested
    {
        internal static readonly GameStateManager instance = new GameStateManager();
    }
    #endregion

    /// <summary>
    /// Construction does no work, so every container field stays null until CreateInstance runs;
    /// any property read before then returns null.
    /// </summary>
    private GameStateManager()
    {
    }

    /// <summary>
    /// Name under which this object is registered as a binding source at the end of CreateInstance;
    /// removal in CleanInstance goes by the object, not by this name.
    /// </summary>
    public const string GameStateManagerString = "GameStateManager";
    public bool mainMenuAdsViewed = false;

    /// <summary>
    /// 广告物品模型字典
    /// </summary>
    Dictionary<string, AdvertisementItemModel> adItemModelDic;
    /// <summary>
    /// Null until InitAdvertisementData runs inside CreateInstance; keyed by the advertisement item
    /// ID, not by category.
    /// </summary>
    public Dictionary<string, AdvertisementItemModel> AdItemModelDic { get { return adItemModelDic; } }
    /// <summary>
    /// Builds one model for each entry of the category dictionary, keyed by that entry's ItemID;
    /// two categories sharing an ItemID would make Dictionary.Add throw ArgumentException.
    /// </summary>
    private void InitAdvertisementData()
    {
        // Static table data only; per-item state arrives later through AdItemStates and is applied
        // by OnAdItemStatesCollectionChanged.
        GameDataSet gameData = GameDataSet.Instance;

        adItemModelDic = new Dictionary<string, AdvertisementItemModel>();
        foreach (var item in gameData.advertisementItemCategoryDictionary.Values)
        {
            AdvertisementItemModel adItemModel = new AdvertisementItemModel(item.ItemID);
            adItemModelDic.Add(item.ItemID, adItemModel);
        }
    }
    /// <summary>
    /// Applies advertisement item states pushed into stateMsg.AdItemStates to the models built from
    /// static data; only Add is acted on, and every other action leaves the models as they are.
    /// </summary>
    private void OnAdItemStatesCollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    AdvertisementItemModel adItemModel = null;
                    foreach (object item in args.NewItems)
                    {
                        // The collection is expected to raise string-keyed pairs; any other
                        // element type makes this cast throw InvalidCastException.
                        KeyValuePair<string, AdvertisementItemState> pair = (KeyValuePair<string, AdvertisementItemState>)item;
                        // A state whose key has no model from the static table is silently
                        // ignored.
                        if (adItemModelDic.TryGetValue(pair.Key, out adItemModel))
                        {
                            adItemModel.SetItemState(pair.Value);
                        }
                    }
                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Replace:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Move:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Reset:
                {
                    break;
                }
        }
    }
    /// <summary>
    /// Resolves in two steps: category to static item data through GameDataSet, then that item's
    /// ItemID to the model; returns null when no model exists for the ID.
    /// </summary>
    public AdvertisementItemModel GetAdvertisementItemModel(AdCategory catetory)
    {
        AdvertisementItemModel item = null;
        AdvertisementItem advertisementItem = GameDataSet.Instance.GetAdvertisementItemData(catetory);
        if (!adItemModelDic.TryGetValue(advertisementItem.ItemID, out item))
            { }
        return item;
    }

    #region Mail模型类
    /// <summary>
    /// 邮件附件列表(用于查看邮件时)
    /// </summary>
    public ObservableList<RewardItemModel> SelectedMailAwardList
    {
        // Filled only by ReadMailItem, so the UI shows the attachments of the most recently read
        // mail.
        get
        {
            return selectedMailAwardList;
        }
    }
    public MailItemModel SelectedMailItem
    {
        get
        {
            return selectedMailItem;
        }
    }
    /// <summary>
    /// Holds every mail model, keyed by the inbox key; each model is also in the system or user
    /// list, or in neither if its type is something else.
    /// </summary>
    public Dictionary<int, MailItemModel> MailItemDic
    {
        get
        {
            return mailItemDic;
        }
    }
    public ObservableList<MailItemModel> SystemMailItemList
    {
        get
        {
            return systemMailItemList;
        }
    }
    public ObservableList<MailItemModel> UserMailItemList
    {
        get
        {
            return userMailItemList;
        }
    }

    /// <summary>
    /// Lets inbox Add events skip keys that already have a model and lets Remove find the model to
    /// detach.
    /// </summary>
    Dictionary<int, MailItemModel> mailItemDic;
    ObservableList<MailItemModel> systemMailItemList;
    ObservableList<MailItemModel> userMailItemList;
    ObservableList<RewardItemModel> selectedMailAwardList;
    /// <summary>
    /// Last mail passed to ReadMailItem; compared by reference to decide whether the attachment
    /// list must be rebuilt.
    /// </summary>
    MailItemModel selectedMailItem;

    /// <summary>
    /// Invoked through each mail model's ReadMailCommand. Reading a different mail replaces the
    /// attachment list; reading the same one again keeps the list, but ReadMail is still called
    /// every time.
    /// </summary>
    private void ReadMailItem(MailItemModel itemModel)
    {
        if (itemModel != selectedMailItem)
        {
            // Clear then AddRange raises change notifications on the bound list, so the view is
            // refreshed only when the selection really changes.
            selectedMailAwardList.Clear();
            selectedMailAwardList.AddRange(itemModel.RewardItemList);
        }
        selectedMailItem = itemModel;
        itemModel.ReadMail();
    }

    #endregion

    #region 社交模型类
    /// <summary>
    /// Kept in sorted order with Rank numbers assigned by Friends_CollectionChanged on each Add.
    /// </summary>
    public ObservableList<FriendItemModel> FriendItemList
    {
        get
        {
            return friendItemList;
        }
    }
    public ObservableList<FriendNotificationItemModel> NotificationItemList
    {
        get
        {
            return notificationItemList;
        }
    }

    /// <summary>
    /// Each list/dictionary pair holds the same model objects: the list is for binding, and the
    /// dictionary maps the social message key to its model.
    /// </summary>
    ObservableList<FriendItemModel> friendItemList;
    Dictionary<int, FriendItemModel> friendItemDic;
    ObservableList<FriendNotificationItemModel> notificationItemList;
    Dictionary<int, FriendNotificationItemModel> notificationItemDic;
    #endregion

    #region 主菜单UI教学处理
    /// <summary>
    /// Stays null until the game-begin notification triggers the search, and again whenever no
    /// tutorial mission is still uncompleted.
    /// </summary>
    MissionMessage curTutorialMission = null;
    /// <summary>
    /// Created in CreateInstance and filled in place by Deserialize on each state push; every
    /// StateMessage handler in this class reads it.
    /// </summary>
    StateMessage stateMsg = null;
    public MissionMessage CurTutorialMission
    {
        get { return curTutorialMission; }
    }
    /// <summary>
    /// Runs from OnNotifyBeginGameEvent, after the server has announced the game start.
    /// </summary>
    private void InitTutorialMission()
    {
        FindCurrentTutorialMission();
    }
    /// <summary>
    /// Picks the first Uncompleted entry in the enumeration order of TutorialMissions; a mission in
    /// any other state is passed over, and if none is left the result is null.
    /// </summary>
    private void FindCurrentTutorialMission()
    {
        MissionMessage missionMsg = null;
        foreach (var item in stateMsg.TutorialMissions)
        {
            if (item.Value.State == MissionState.Uncompleted)
            {
                missionMsg = item.Value;
                break;
            }
        }
        curTutorialMission = missionMsg;
    }
    /// <summary>
    /// When the mission currently shown completes, the search runs again and moves to the next
    /// uncompleted one; completions of other missions change nothing.
    /// </summary>
    private void OnNotifyTutorialMissionStateEvent(int missionID, MissionState state)
    {
        if (missionID == curTutorialMission.MissionID &&
            state == MissionState.Completed)
        {
            FindCurrentTutorialMission();
        }
    }
    #endregion

    /// <summary>
    /// StateManager类构造函数
    /// </summary>
    public void CreateInstance()
    {
        // A new StateMessage is made on each call, and its handlers are attached before any push
        // arrives, so the first Deserialize already reaches the models.
        stateMsg = new StateMessage();

        stateMsg.PropertyChanged += StateMsg_PropertyChanged;

        // Chapter states update both star treasure models and page nodes; level states update
        // level nodes and the running star count.
        stateMsg.LevelChapterStates.CollectionChanged += LevelChapterStates_CollectionChanged;
        stateMsg.LevelStates.CollectionChanged += LevelStates_CollectionChanged;

        stateMsg.DailyMissions.CollectionChanged += DailyMissions_CollectionChanged;
        // Achievement mission changes are handled by ArrestMissions_CollectionChanged, which
        // writes into the achievement models.
        stateMsg.AchievementMissions.CollectionChanged += ArrestMissions_CollectionChanged;
        stateMsg.VipMissions.CollectionChanged += VipMissions_CollectionChanged;
        stateMsg.StarMissions.CollectionChanged += StarMissions_CollectionChanged;
        stateMsg.ActivityMissions.CollectionChanged += ActivityMissions_CollectionChanged;
        // Advertisement states depend on adItemModelDic, which is filled later in this method by
        // InitAdvertisementData.
        stateMsg.AdItemStates.CollectionChanged += OnAdItemStatesCollectionChanged;

        // Friend and notification containers have to exist before Instance_MessageCreated, which
        // clears them.
        CreateSocialState();

        // Every container must exist before the Init calls below add to it, otherwise they would
        // throw NullReferenceException.
        mailItemDic = new Dictionary<int, MailItemModel>();
        systemMailItemList = new ObservableList<MailItemModel>();
        userMailItemList = new ObservableList<MailItemModel>();
        selectedMailAwardList = new ObservableList<RewardItemModel>();

        starTreasureItemDic = new Dictionary<int, StarTreasureItemModel>();

        pageNodeList = new ObservableList<PageNodeInfo>();
        pageNodeDic = new Dictionary<int, PageNodeInfo>();

        levelNodeDic = new Dictionary<int, LevelNodeInfo>();
        levelNodeList = new ObservableList<LevelNodeInfo>();

        //任务成就/星球奖励任务
        dailyMissionsItemModelList = new ObservableList<DailyMissionsItemModel>();
        dailyMissionsItemModelDic = new Dictionary<int, DailyMissionsItemModel>();
        achievementMissionItemDic = new Dictionary<int, AchievementMissionItemModel>();
        vipItemModelList = new ObservableList<VipItemModel>();
        vipItemModelDic = new Dictionary<int, VipItemModel>();
        storyTreasureItemModelList = new ObservableList<StoryTreasureItemModel>();
        storyTreasureItemModelDic = new Dictionary<int, StoryTreasureItemModel>();
        //活动任务
        activityMissionItemModelDic = new Dictionary<int, ActivityMissionItemModel>();

        // Without a ClientService there are no state pushes, claim replies or game-begin notices,
        // so the models keep only their static data.
        if (ClientService.Instance != null)
        {
            ClientService instance = ClientService.Instance;
            instance.PushStateDataEvent += clientService_PushStateDataEvent;
            instance.ReplyClaimDailyMissionEvent += OnReplyClaimDailyMissionEvent;
            instance.ReplyClaimActivityMissionEvent += OnReplyClaimActivityMissionEvent;
            // NotifyBeginGameEvent is the only trigger of the tutorial mission search.
            instance.NotifyBeginGameEvent += OnNotifyBeginGameEvent;
            instance.ReplyClaimArrestMissionEvent += OnReplyClaimAchievementMissionEvent;
        }

        // Static models are built after their containers and before any state push can arrive, so
        // the collection handlers find the models they look up.
        InitStarTreasureData();
        // Level data is built before the level and chapter state handlers can run, because those
        // handlers update existing nodes and create none.
        InitLevelData();
        InitAchievementMissionData();
        InitVIPTaskData();
        InitStoryTreasureData();
        InitActivityMissionData();
        InitAdvertisementData();

        // Each time LocalServerService reports new messages, the mail and social models are
        // rebuilt from its current collections.
        LocalServerService.Instance.MessageCreated += Instance_MessageCreated;

        // Registration comes last, so bindings resolve against fully built containers.
        BindUtility.AddSource(this, GameStateManagerString);
    }

    /// <summary>
    /// Drops the mail and social models and attaches handlers to the current mailbox and social
    /// collections. Attaching does not replay entries already present, so models appear only for
    /// changes raised after this point.
    /// </summary>
    void Instance_MessageCreated()
    {
        MailboxMessage mailboxMsg = LocalServerService.Instance.MailboxMessage;
        SocialMessage socialMsg = LocalServerService.Instance.SocialMessage;

        // Old models are discarded here so entries from a previous message cannot mix with the new
        // ones.
        systemMailItemList.Clear();
        userMailItemList.Clear();
        mailItemDic.Clear();

        friendItemList.Clear();
        friendItemDic.Clear();
        notificationItemList.Clear();
        notificationItemDic.Clear();

        // If several messages are created, the handlers are attached to each new collection in
        // turn.
        mailboxMsg.Inbox.CollectionChanged += Inbox_CollectionChanged;
        socialMsg.Friends.CollectionChanged += Friends_CollectionChanged;
        socialMsg.FriendNotifications.CollectionChanged += FriendNotifications_CollectionChanged;
    }


    /// <summary>
    /// StateManager类退出清理函数
    /// </summary>
    public void CleanInstance()
    {
        // Detaches the ClientService handlers attached in CreateInstance so that later pushes and
        // replies no longer reach this object.
        if (ClientService.Instance != null)
        {
            ClientService instance = ClientService.Instance;
            instance.PushStateDataEvent -= clientService_PushStateDataEvent;
            instance.ReplyClaimDailyMissionEvent -= OnReplyClaimDailyMissionEvent;
            instance.ReplyClaimActivityMissionEvent -= OnReplyClaimActivityMissionEvent;
            instance.ReplyClaimArrestMissionEvent -= OnReplyClaimAchievementMissionEvent;
        }

        ClearSocialState();

        // The null check guards against cleaning up before any mailbox message exists.
        MailboxMessage mailboxMsg = LocalServerService.Instance.MailboxMessage;
        if (mailboxMsg != null)
        {
            mailboxMsg.Inbox.CollectionChanged -= Inbox_CollectionChanged;
        }

        // Takes the object out of the binding sources added at the end of CreateInstance.
        BindUtility.RemoveSource(this);
    }

    /// <summary>
    /// Reads the pushed buffer into the same stateMsg whose collections and property changes are
    /// observed by the handlers attached in CreateInstance, then mirrors the unlocked level and
    /// chapter IDs into the public properties.
    /// </summary>
    void clientService_PushStateDataEvent(NetBuffer buffer)
    {
        stateMsg.Deserialize(buffer);
        currentUnlockLevelID = stateMsg.UnlockedLevels;
        currentUnlockChapterID = stateMsg.UnlockedLevelChapters;
    }

    /// <summary>
    /// Creates the friend and notification list/dictionary pairs used by the social handlers and by
    /// Instance_MessageCreated.
    /// </summary>
    private void CreateSocialState()
    {
        friendItemList = new ObservableList<FriendItemModel>();
        friendItemDic = new Dictionary<int, FriendItemModel>();
        notificationItemList = new ObservableList<FriendNotificationItemModel>();
        notificationItemDic = new Dictionary<int, FriendNotificationItemModel>();

        if (ClientNetworkService.Instance != null)
        {
        }
    }
    private void ClearSocialState()
    {
        if (ClientNetworkService.Instance != null)
        {
        }
    }

    /// <summary>
    /// Mirrors the social Friends collection into friend models. Add creates models for unseen
    /// keys, then sorts and renumbers; Remove takes models out by key; other actions do nothing.
    /// </summary>
    private void Friends_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    FriendItemModel temp_item = null;
                    foreach (object item in args.NewItems)
                    {
                        KeyValuePair<int, Friend> pair = (KeyValuePair<int, Friend>)item;
                        // A key that already has a model is skipped, so a repeated Add does not
                        // produce a duplicate row.
                        if (!friendItemDic.ContainsKey(pair.Key))
                        {
                            temp_item = new FriendItemModel(pair.Value);
                            friendItemDic.Add(pair.Key, temp_item);
                            friendItemList.Add(temp_item);
                        }
                    }

                    // Sorting and ranking run after every Add batch, even one that added no new
                    // model; the order comes from the model's own comparison.
                    friendItemList.Sort();
                    // Ranks start at 1 in sorted order, so three friends get 1, 2 and 3. Remove
                    // does not renumber, so gaps stay until the next Add.
                    int index = 1;
                    foreach (var item in friendItemList)
                    {
                        item.Rank = index;
                        index++;
                    }

                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                {
                    FriendItemModel temp_item = null;
                    foreach (object item in args.OldItems)
                    {
                        KeyValuePair<int, Friend> pair = (KeyValuePair<int, Friend>)item;
                        if (friendItemDic.TryGetValue(pair.Key, out temp_item))
                        {
                            // The model is taken out of both the list and the dictionary so the
                            // pair stays in step.
                            friendItemList.Remove(temp_item);
                            friendItemDic.Remove(pair.Key);
                        }
                    }
                    break;
                }
            case NotifyCollectionChangedAction.Move:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Replace:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Reset:
                {
                    break;
                }
        }
    }
    /// <summary>
    /// Mirrors friend notifications the same way as friends, without sorting or ranking: Add
    /// creates models for unseen keys, and Remove deletes them by key.
    /// </summary>
    private void FriendNotifications_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    FriendNotificationItemModel temp_item = null;
                    foreach (object item in args.NewItems)
                    {
                        KeyValuePair<int, FriendNotification> pair = (KeyValuePair<int, FriendNotification>)item;
                        // Skipping known keys keeps one model per notification key.
                        if (!notificationItemDic.ContainsKey(pair.Key))
                        {
                            temp_item = new FriendNotificationItemModel(pair.Value);
                            notificationItemDic.Add(pair.Key, temp_item);
                            notificationItemList.Add(temp_item);
                        }
                    }
                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                {
                    FriendNotificationItemModel temp_item = null;
                    foreach (object item in args.OldItems)
                    {
                        KeyValuePair<int, FriendNotification> pair = (KeyValuePair<int, FriendNotification>)item;
                        if (notificationItemDic.TryGetValue(pair.Key, out temp_item))
                        {
                            notificationItemList.Remove(temp_item);
                            notificationItemDic.Remove(pair.Key);
                        }
                    }
                    break;
                }
            case NotifyCollectionChangedAction.Move:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Replace:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Reset:
                {
                    break;
                }
        }
    }

    void Instance_ReplyAcceptFriendInvitationEvent(FriendResult result)
    {
    }
    void Instance_ReplyDeleteFriendEvent(FriendResult result)
    {
    }
    void Instance_ReplyDeleteFriendNotificationEvent(FriendResult result)
    {
    }

    /// <summary>
    /// Reacts only to the two unlock property names, compared as exact strings; any other property
    /// change is ignored.
    /// </summary>
    private void StateMsg_PropertyChanged(object obj, string propertyName)
    {
        if (propertyName == "UnlockedLevels")
            UpdateUnlockLevels();
        else if (propertyName == "UnlockedLevelChapters")
            UpdateUnlockChapters();
    }

    /// <summary>
    /// Mirrors the mailbox inbox into mail models and the system and user lists. Add creates models
    /// with a read command, Remove detaches single mails, and Reset detaches all of them.
    /// </summary>
    private void Inbox_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    MailItemModel temp_item;
                    foreach (object item in args.NewItems)
                    {
                        KeyValuePair<int, MailMessage> pair = (KeyValuePair<int, MailMessage>)item;
                        // Keys that already have a model are skipped, so a repeated Add leaves the
                        // existing model and its command in place.
                        if (!mailItemDic.ContainsKey(pair.Key))
                        {
                            temp_item = new MailItemModel(pair.Value, pair.Key);
                            // temp_item is declared outside the loop and reassigned on each pass,
                            // so the delegate captures this per-pass copy; capturing temp_item
                            // itself would make every command read the last mail of the batch.
                            MailItemModel currentItem = temp_item;
                            temp_item.ReadMailCommand = new RelayCommand(delegate() { ReadMailItem(currentItem); });
                            mailItemDic.Add(pair.Key, temp_item);

                            // A mail whose type is neither System nor User is stored only in the
                            // dictionary and appears in neither bound list.
                            if (pair.Value.Type == MailType.System)
                            {
                                systemMailItemList.Add(temp_item);
                            }
                            else if (pair.Value.Type == MailType.User)
                            {
                                userMailItemList.Add(temp_item);
                            }
                        }
                    }
                    // Both lists are re-sorted once per Add batch, using the model's comparison.
                    systemMailItemList.Sort();
                    userMailItemList.Sort();
                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                {
                    MailItemModel temp_item;
                    foreach (object item in args.OldItems)
                    {
                        KeyValuePair<int, MailMessage> pair = (KeyValuePair<int, MailMessage>)item;
                        // Removal is driven by the old pair's key; the old message's Type chooses
                        // which list to remove from.
                        if (mailItemDic.TryGetValue(pair.Key, out temp_item))
                        {
                            mailItemDic.Remove(pair.Key);

                            if (pair.Value.Type == MailType.System)
                            {
                                systemMailItemList.Remove(temp_item);
                            }
                            else if (pair.Value.Type == MailType.User)
                            {
                                userMailItemList.Remove(temp_item);
                            }

                            // The mail's red point marker is removed and the model is told it was
                            // removed, in addition to dropping it from the containers.
                            RedPointUtility.RemoveItem(BaseNodeType.MailItem, temp_item);
                            temp_item.RemoveMailItem();
                        }
                    }
                    break;
                }
            // Reset carries no reliable old items, so every known model is detached using the type
            // stored in its own message.
            case NotifyCollectionChangedAction.Reset:
                {
                    foreach (var item in mailItemDic)
                    {
                        if (item.Value.NestMailMsg.Type == MailType.System)
                        {
                            systemMailItemList.Remove(item.Value);
                        }
                        else if (item.Value.NestMailMsg.Type == MailType.User)
                        {
                            userMailItemList.Remove(item.Value);
                        }

                        RedPointUtility.RemoveItem(BaseNodeType.MailItem, item.Value);
                        item.Value.RemoveMailItem();
                    }
                    // The dictionary is cleared after the loop, because changing it inside the
                    // foreach would throw InvalidOperationException.
                    mailItemDic.Clear();
                    break;
                }
            case NotifyCollectionChangedAction.Move:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Replace:
                {
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// 进入副本选关界面所需的所有数据
    /// 星球奖励数据模型类
    /// </summary>
    #region

    /// <summary>
    /// 进入副本选关界面所需的所有数据
    /// </summary>
    private int currentUnlockLevelID;
    /// <summary>
    /// Updated from stateMsg.UnlockedLevels on every state push; the public setter lets other code
    /// overwrite it between pushes.
    /// </summary>
    public int CurrentUnlockLevelID
    {
        get { return currentUnlockLevelID; }
        set { currentUnlockLevelID = value; }
    }
    private int currentUnlockChapterID;
    /// <summary>
    /// Updated from stateMsg.UnlockedLevelChapters on every state push, in the same way as the
    /// level ID.
    /// </summary>
    public int CurrentUnlockChapterID
    {
        get { return currentUnlockChapterID; }
        set { currentUnlockChapterID = value; }
    }
    #endregion

    /// <summary>
    /// 任务成就数据模型类
    /// </summary>
    #region
    /// <summary>
    /// 每日任务模型列表
    /// </summary>
    public ObservableList<DailyMissionsItemModel> DailyMissionsItemModelList
    {
        get
        {
            return dailyMissionsItemModelList;
        }
    }

    /// <summary>
    /// List and dictionary hold the same daily mission models; the dictionary is keyed by the key
    /// of the DailyMissions entry.
    /// </summary>
    ObservableList<DailyMissionsItemModel> dailyMissionsItemModelList;
    Dictionary<int, DailyMissionsItemModel> dailyMissionsItemModelDic;
    /// <summary>
    /// Set when a daily reward claim is sent and read by OnReplyClaimDailyMissionEvent to know
    /// which rewards to show.
    /// </summary>
    DailyMissionsItemModel selectedDailyMissionItemModel;
    #endregion

    /// <summary>
    /// 关卡模型类
    /// </summary>
    #region
    public LevelNodeInfo SelectedLevelNode
    {
        get
        {
            return selectedLevelNode;
        }
        set
        {
            selectedLevelNode = value;
        }
    }
    /// <summary>
    /// Set by UpdateUnlockChapters to the page whose chapter ID equals the unlocked chapter; it can
    /// also be set from outside.
    /// </summary>
    public PageNodeInfo NewUnlockPageNode
    {
        get
        {
            return newUnlockPageNode;
        }
        set
        {
            newUnlockPageNode = value;
        }
    }
    public StateMessage StateMsg
    {
        get
        {
            return stateMsg;
        }
    }
    /// <summary>
    /// Set by UpdateUnlockLevels to the node whose level ID equals the unlocked level; it keeps its
    /// old value if no node matches.
    /// </summary>
    public LevelNodeInfo CurrentUnlockedLevelNode
    {
        get
        {
            return currentUnlockedLevelNode;
        }
    }
    public ObservableList<LevelNodeInfo> LevelNodeList
    {
        get
        {
            return levelNodeList;
        }
    }
    /// <summary>
    /// After InitLevelNodeData this is a rebuilt dictionary ordered by level ID, not the one
    /// created in CreateInstance.
    /// </summary>
    public Dictionary<int, LevelNodeInfo> LevelNodeDic
    {
        get
        {
            return levelNodeDic;
        }
    }
    public ObservableList<PageNodeInfo> PageNodeList
    {
        get
        {
            return pageNodeList;
        }
    }
    public Dictionary<int, PageNodeInfo> PageNodeDic
    {
        get
        {
            return pageNodeDic;
        }

    }
    public Dictionary<int, StarTreasureItemModel> StarTreasureItemDic
    {
        get
        {
            return starTreasureItemDic;
        }
    }
    public Dictionary<int, AchievementMissionItemModel> AchievementMissionItemDic
    {
        get
        {
            return achievementMissionItemDic;
        }
    }
    public ObservableList<VipItemModel> VipItemModelList
    {
        get
        {
            return vipItemModelList;
        }
    }
    public Dictionary<int, VipItemModel> VipItemModelDic
    {
        get
        {
            return vipItemModelDic;
        }
    }
    public ObservableList<StoryTreasureItemModel> StoryTreasureItemModelList { get { return storyTreasureItemModelList; } }
    /// <summary>
    /// Raised incrementally by LevelStates_CollectionChanged and recomputed from scratch by
    /// UpdateUnlockLevelsStarCount.
    /// </summary>
    public int StarCount
    {
        get
        {
            return starCount;
        }
    }
    public Dictionary<int, ActivityMissionItemModel> ActivityMissionItemModelDic
    {
        get
        {
            return activityMissionItemModelDic;
        }
    }
    public bool IsGetNoticeboard
    {
        get
        {
            return isGetNoticeboard;
        }
        set
        {
            isGetNoticeboard = value;
        }
    }
    public bool IsPopVIPBundle
    {
        get
        {
            return isPopVIPBundle;
        }
        set
        {
            isPopVIPBundle = value;
        }
    }

    /// <summary>
    /// Keyed by the keys of GameDataSet.levelChapterStarItemDataDictionary.
    /// </summary>
    Dictionary<int, StarTreasureItemModel> starTreasureItemDic;

    ObservableList<PageNodeInfo> pageNodeList;
    Dictionary<int, PageNodeInfo> pageNodeDic;
    Dictionary<int, LevelNodeInfo> levelNodeDic;
    ObservableList<LevelNodeInfo> levelNodeList;
    /// <summary>
    /// Updated only when stateMsg raises a change for UnlockedLevels.
    /// </summary>
    LevelNodeInfo currentUnlockedLevelNode;
    LevelNodeInfo selectedLevelNode;
    PageNodeInfo newUnlockPageNode;
    int starCount;

    private void ClickRewardItem(RewardItemModel rewardItem)
    {

    }
    /// <summary>
    /// 解锁最新的关卡
    /// </summary>
    private void UpdateUnlockLevels()
    {
        // Nodes are visited in levelNodeList order, which InitLevelNodeData built from the
        // level-ID-sorted dictionary.
        foreach (LevelNodeInfo item in levelNodeList)
        {
            //如果走马灯关卡ID 比 解锁的关卡ID大，不做处理
            if (item.NestLevelData.LevelID > stateMsg.UnlockedLevels)
            {
            }
            // 如果走马灯关卡ID 等于 解锁的关卡ID,currentUnlockedLevelNode 等于 遍历到当前的关卡
            else if (item.NestLevelData.LevelID == stateMsg.UnlockedLevels)
            {
                currentUnlockedLevelNode = item;
            }
            // 否则... 关卡图标动画直接放最后一帧
            else
            {
                item.PlayUnlockFx = false;
                item.PlayLatestLevelFx = false;
            }
        }
    }
    /// <summary>
    /// 解锁最新的章节
    /// </summary>
    private void UpdateUnlockChapters()
    {
        // Same rule per chapter: lower IDs stop their unlock effect, the equal ID becomes
        // newUnlockPageNode, and higher IDs are untouched.
        foreach (PageNodeInfo item in pageNodeList)
        {

            //如果走马灯章节ID 比 解锁的章节ID大，不做处理
            if (item.NestLevelChapterData.ChapterID > stateMsg.UnlockedLevelChapters)
            {
            }
            // 如果走马灯章节ID 等于 解锁的章节ID,newUnlockPageNode 等于 遍历到的章节地图
            else if (item.NestLevelChapterData.ChapterID == stateMsg.UnlockedLevelChapters)
            {
                newUnlockPageNode = item;
            }
            // 否则... 章节图标动画直接放最后一帧
            else
            {
                item.IsPlayUnlockFx = false;
            }
        }
    }
    /// <summary>
    /// Resets starCount and sums NodeStarNumber over every level node, which replaces whatever the
    /// incremental additions in LevelStates_CollectionChanged had built up.
    /// </summary>
    public void UpdateUnlockLevelsStarCount()
    {
        starCount = 0;
        foreach (LevelNodeInfo item in levelNodeList)
        {
            starCount += item.NodeStarNumber;
        }

    }
    /// <summary>
    /// Routes each added chapter state to every star treasure model and every page node with the
    /// same chapter ID; both are linear scans, and more than one match is possible.
    /// </summary>
    private void LevelChapterStates_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    foreach (var item in args.NewItems)
                    {
                        KeyValuePair<int, LevelChapterState> pair = (KeyValuePair<int, LevelChapterState>)item;
                        //更新 宝箱的状态
                        foreach (var item1 in starTreasureItemDic)
                        {
                            if (item1.Value.NestStarItemData.ChapterID == pair.Value.LevelChapterID)
                            {
                                item1.Value.SetLevelChapterState(pair.Value);
                            }
                        }
                        foreach (var item2 in pageNodeList)
                        {
                            if (item2.ChapterID == pair.Value.LevelChapterID)
                            {
                                item2.SetLevelChapterStateMsg(pair.Value);
                            }
                        }
                    }
                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Replace:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Move:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Reset:
                {
                    break;
                }
        }
    }
    private void LevelStates_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    LevelNodeInfo levelNode = null;
                    foreach (object item in args.NewItems)
                    {
                        KeyValuePair<int, LevelState> pair = (KeyValuePair<int, LevelState>)item;
                        // The node is found by the LevelID inside the state, not by the collection
                        // key; states for unknown levels are ignored.
                        if (levelNodeDic.TryGetValue(pair.Value.LevelID, out levelNode))
                        {
                            levelNode.SetLevelNodeInfoStateMsg(pair.Value);
                            // Adds this node's stars after its state is applied, so starCount
                            // grows with each Add until UpdateUnlockLevelsStarCount recomputes it.
                            starCount += levelNode.NodeStarNumber;
                        }
                    }
                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Replace:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Move:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Reset:
                {
                    break;
                }
        }
    }
    #endregion

    /// <summary>
    /// 执行初始化Location数据
    /// </summary>
    private void InitStarTreasureData()
    {
        // Creates one star treasure model per table entry; chapter state is applied to it later by
        // LevelChapterStates_CollectionChanged.
        GameDataSet gameData = GameDataSet.Instance;
        StarTreasureItemModel itemModel = null;
        foreach (var item in gameData.levelChapterStarItemDataDictionary)
        {
            itemModel = new StarTreasureItemModel(item.Value);
            starTreasureItemDic.Add(item.Key, itemModel);
        }
    }
    /// <summary>
    /// Chapter pages are built before level nodes; both must exist before any level or chapter
    /// state is pushed.
    /// </summary>
    private void InitLevelData()
    {
        InitLevelChapterData();
        InitLevelNodeData();
    }
    private void InitLevelChapterData()
    {
        // Pages are added in the enumeration order of levelChapterDataDictionary, so that order
        // decides the order of pageNodeList.
        GameDataSet gameData = GameDataSet.Instance;
        PageNodeInfo pageNodeInfo = null;
        //初始化副本关卡章节
        foreach (var item in gameData.levelChapterDataDictionary)
        {

            pageNodeInfo = new PageNodeInfo(item.Value);

            //初始化星球奖励
            pageNodeInfo.UpdateStarTreasureItemList();

            pageNodeList.Add(pageNodeInfo);
            pageNodeDic.Add(item.Key, pageNodeInfo);
        }
    }
    /// <summary>
    /// Builds one level node per static level with its reward preview, then rebuilds the dictionary
    /// in ascending level ID order and fills levelNodeList from it.
    /// </summary>
    private void InitLevelNodeData()
    {
        LevelNodeInfo levelNodedInfo = null;
        RewardItemModel rewardItem = null;
        GameDataSet gameData = GameDataSet.Instance;
        //初始化副本关卡
        foreach (var item in gameData.levelDataDictionary.Values)
        {
            levelNodedInfo = new LevelNodeInfo(item);

            // Fixed rewards come first in the preview and random drops follow, each shown at its
            // minimum amount.
            levelNodedInfo.RewardList = new ObservableList<RewardItemModel>();

            foreach (Reward fixedReward in item.FixedRewards)
            {
                rewardItem = new RewardItemModel(fixedReward);
                levelNodedInfo.RewardList.Add(rewardItem);
            }

            //随机掉落
            foreach (LevelData.RandomReward randomReward in item.RandomRewards)
            {
                rewardItem = new RewardItemModel();
                // MinAmount is converted with an int cast before it is displayed.
                rewardItem.SetRewardItemInfo(randomReward.ItemRef.ItemType, randomReward.ItemRef.ItemID, (int)randomReward.MinAmount);
                levelNodedInfo.RewardList.Add(rewardItem);
            }
            // Keyed by LevelID, so two static levels with the same ID make Add throw
            // ArgumentException.
            levelNodeDic.Add(item.LevelID, levelNodedInfo);
        }
        // OrderBy followed by ToDictionary inserts entries in ascending key order; the field then
        // refers to this new dictionary.
        levelNodeDic = levelNodeDic.OrderBy(x => x.Key).ToDictionary(k => k.Key, v => v.Value);
        levelNodeList.AddRange(levelNodeDic.Values);
    }
    /// <summary>
    /// Navigation target for the GoToTaskMenu commands. The click sound plays even for finished
    /// missions; a finished mission or one without a way item goes nowhere.
    /// </summary>
    void GoToMissionTargetMenu(IMissionItemModel current)
    {
        PlayConfirmAudio();
        if (current.IsDone) return;

        if (current.NestWayItem != null)
        {
            current.NestWayItem.GotoCommand.Execute();
        }
    }
    #region 任务成就

    /// <summary>
    /// Keyed by the keys of achievementMissionDataDictionary; ArrestMissions_CollectionChanged
    /// looks models up by MissionID.
    /// </summary>
    Dictionary<int, AchievementMissionItemModel> achievementMissionItemDic;
    /// <summary>
    /// Set when an achievement claim is sent and cleared after a successful reply.
    /// </summary>
    AchievementMissionItemModel selectedAchievement;
    /// <summary>
    /// Sends a claim only when a ClientService exists, the mission is done and its reward has not
    /// been taken; otherwise only the click sound plays.
    /// </summary>
    void GetDailyMissionItemAward(DailyMissionsItemModel currentItem)
    {
        PlayConfirmAudio();
        if (ClientService.Instance != null && currentItem.IsDone && !currentItem.IsGetAward)
        {
            selectedDailyMissionItemModel = currentItem;
            ClientService.Instance.ServerService.ClaimDailyMission(currentItem.NestMissionMsg.MissionID);
        }
    }
    /// <summary>
    /// On failure shows the server result as a toast and stops. On success shows the stored daily
    /// model's awards; the stored model is not cleared afterwards.
    /// </summary>
    private void OnReplyClaimDailyMissionEvent(MissionResult result)
    {
        if (result != MissionResult.Success)
        {
            InstanceManager instanceManager = InstanceManager.Instance;
            // InstanceManager is tested through Unity's object conversion, which is false for a
            // destroyed object as well as for null.
            if (instanceManager)
            {
                instanceManager.toast.ShowGeneralText(GameDataSet.Instance.GetMissionResultHintText(result));

            }
            return;
        }
        if (selectedDailyMissionItemModel == null) return;
        InstanceManager instance = InstanceManager.Instance;
        if (instance != null)
        {
            instance.collectReward.CollectRewardItems(selectedDailyMissionItemModel.AwardList);

        }
        PlayConfirmAudio();

    }

    /// <summary>
    /// Creates one achievement model per table entry and gives it two commands that capture the
    /// per-pass copy currentItem, so each button acts on its own model.
    /// </summary>
    private void InitAchievementMissionData()
    {
        AchievementMissionItemModel achievementMissionitemModel = null;
        foreach (var item in GameDataSet.Instance.achievementMissionDataDictionary)
        {
            achievementMissionitemModel = new AchievementMissionItemModel(item.Value);

            achievementMissionItemDic.Add(item.Key, achievementMissionitemModel);
            AchievementMissionItemModel currentItem = achievementMissionitemModel;

            //前往成就
            achievementMissionitemModel.GoToTaskMenu = new RelayCommand(delegate()
            {
                GoToMissionTargetMenu(currentItem);
            });

            //获取成就
            achievementMissionitemModel.GetAwardCommand = new RelayCommand(delegate()
            {
                GetAchievementMissionItemAward(currentItem);
            });
        }
    }


    /// <summary>
    /// Same shape as the daily reply: a failure gives a toast; a success shows the stored
    /// achievement's awards, clears the selection and plays the click sound.
    /// </summary>
    private void OnReplyClaimAchievementMissionEvent(MissionResult result)
    {
        if (result != MissionResult.Success)
        {
            InstanceManager instanceManager = InstanceManager.Instance;
            if (instanceManager)
            {
                instanceManager.toast.ShowGeneralText(GameDataSet.Instance.GetMissionResultHintText(result));

            }
            return;
        }
        // A success reply with no stored selection is ignored.
        if (selectedAchievement == null) return;

        if (InstanceManager.Instance)
        {
            InstanceManager.Instance.collectReward.CollectRewardItems(this.selectedAchievement.AwardList);
        }
        selectedAchievement = null;
        PlayConfirmAudio();
    }
    /// <summary>
    /// Stores the item and sends the claim without checking done or claimed state; the server reply
    /// decides the outcome.
    /// </summary>
    private void GetAchievementMissionItemAward(AchievementMissionItemModel currentItem)
    {
        if (currentItem != null)
        {
            selectedAchievement = currentItem;
            ClientService.Instance.ServerService.ClaimArrestMission(currentItem.NestArrestMissionData.MissionID);
        }
    }

    #endregion


    #region 新手任务 VIP任务

    ObservableList<VipItemModel> vipItemModelList;
    Dictionary<int, VipItemModel> vipItemModelDic;

    /// <summary>
    /// Creates VIP models from the static table and sorts the list once with the model's
    /// comparison; later state messages change models in place without re-sorting.
    /// </summary>
    private void InitVIPTaskData()
    {
        VipItemModel vipItemModel = null;
        foreach (var item in GameDataSet.Instance.vipDataDictionary)
        {
            vipItemModel = new VipItemModel(item.Value);

            vipItemModelList.Add(vipItemModel);
            vipItemModelDic.Add(item.Key, vipItemModel);
        }
        vipItemModelList.Sort();
    }
    /// <summary>
    /// Applies VIP mission messages to their models for both Add and Replace, looking models up by
    /// MissionID; messages for unknown IDs are ignored.
    /// </summary>
    private void VipMissions_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    VipItemModel temp_item = null;
                    foreach (object item in args.NewItems)
                    {
                        KeyValuePair<int, MissionMessage> pair = (KeyValuePair<int, MissionMessage>)item;
                        if (vipItemModelDic.TryGetValue(pair.Value.MissionID, out temp_item))
                        {
                            temp_item.SetVIPItemModelMsg(pair.Value);
                        }
                    }
                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Replace:
                {
                    VipItemModel temp_item = null;
                    foreach (object item in args.NewItems)
                    {
                        KeyValuePair<int, MissionMessage> pair = (KeyValuePair<int, MissionMessage>)item;
                        if (vipItemModelDic.TryGetValue(pair.Value.MissionID, out temp_item))
                        {
                            temp_item.SetVIPItemModelMsg(pair.Value);
                        }
                    }
                    break;
                }
            case NotifyCollectionChangedAction.Move:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Reset:
                {
                    break;
                }
        }
    }

    #endregion

    #region 星球奖励数据模型类

    ObservableList<StoryTreasureItemModel> storyTreasureItemModelList;
    Dictionary<int, StoryTreasureItemModel> storyTreasureItemModelDic;

    /// <summary>
    /// Creates one story treasure model per star mission table entry, keyed by the table key.
    /// </summary>
    private void InitStoryTreasureData()
    {
        GameDataSet gameData = GameDataSet.Instance;
        StoryTreasureItemModel storyTreasureItemModel = null;
        foreach (var item in gameData.starMissionDataDictionary)
        {
            storyTreasureItemModel = new StoryTreasureItemModel(item.Value);

            storyTreasureItemModelList.Add(storyTreasureItemModel);
            storyTreasureItemModelDic.Add(item.Key, storyTreasureItemModel);
        }
    }
    /// <summary>
    /// Looks models up by the message's MissionID, so a model is found only when its table key
    /// equals that mission ID.
    /// </summary>
    private void StarMissions_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    StoryTreasureItemModel temp_item = null;
                    foreach (object item in args.NewItems)
                    {
                        KeyValuePair<int, MissionMessage> pair = (KeyValuePair<int, MissionMessage>)item;
                        if (storyTreasureItemModelDic.TryGetValue(pair.Value.MissionID, out temp_item))
                        {
                            temp_item.SetMissionStateMsg(pair.Value);
                        }
                    }
                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Replace:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Move:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Reset:
                {
                    break;
                }
        }
    }
    #endregion

    #region 活动任务
    Dictionary<int, ActivityMissionItemModel> activityMissionItemModelDic;
    /// <summary>
    /// Set when an activity reward claim is sent and read, then cleared, by
    /// OnReplyClaimActivityMissionEvent.
    /// </summary>
    ActivityMissionItemModel currentActivityMissionItemModel;
    bool isGetNoticeboard;
    bool isPopVIPBundle;
    /// <summary>
    /// Creates one activity model per table entry with a claim command that captures the per-pass
    /// copy currentItem.
    /// </summary>
    private void InitActivityMissionData()
    {
        GameDataSet gameData = GameDataSet.Instance;

        ActivityMissionItemModel activityMissionItemModel = null;
        foreach (var item in gameData.activityMissionDataDictionary)
        {
            activityMissionItemModel = new ActivityMissionItemModel(item.Value);
            activityMissionItemModelDic.Add(item.Key, activityMissionItemModel);

            ActivityMissionItemModel currentItem = activityMissionItemModel;
            activityMissionItemModel.ClickGetRewardCommand = new RelayCommand(delegate() { ClickGetRewardAction(currentItem); });
        }
    }
    /// <summary>
    /// 活动任务领取按钮的处理
    /// </summary>
    /// <param name="itemModel"></param>
    private void ClickGetRewardAction(ActivityMissionItemModel itemModel)
    {
        PlayConfirmAudio();
        if (itemModel.NestMissionMessage.State == MissionState.Completed)
        {
            currentActivityMissionItemModel = itemModel;
            ClientService.Instance.ServerService.ClaimActivityMission(itemModel.NestMissionMessage.MissionID);
        }
        else if (itemModel.NestMissionMessage.State == MissionState.Claimed)
        {
            InstanceManager instance = InstanceManager.Instance;
            if (instance)
            {
                instance.toast.ShowGeneralText(GameDataSet.GetHintText("ActivityMissionItem_Claimed"));
            }
        }
        else
        {
            InstanceManager instance = InstanceManager.Instance;
            if (instance)
            {
                instance.toast.ShowGeneralText(GameDataSet.GetHintText("ActivityMissionScoreNotEnough"));
            }
        }
    }

    /// <summary>
    /// On success the rewards come from the stored model's static mission data, not from the reply;
    /// the stored model is then cleared.
    /// </summary>
    void OnReplyClaimActivityMissionEvent(MissionResult result)
    {
        if (result != MissionResult.Success)
        {
            //领取奖励失败
            InstanceManager instance = InstanceManager.Instance;
            if (instance)
            {
                instance.toast.ShowGeneralText(GameDataSet.Instance.GetMissionResultHintText(result));

            }
            return;
        }
        List<Reward> rewards = currentActivityMissionItemModel.NestActivityMissionData.Rewards;
        if (InstanceManager.Instance)
        {
            InstanceManager.Instance.collectReward.CollectRewardItems(rewards);
        }
        currentActivityMissionItemModel = null;
    }
    #endregion


    /// <summary>
    /// Finds the first uncompleted tutorial mission once the game-begin notice arrives.
    /// </summary>
    void OnNotifyBeginGameEvent()
    {
        InitTutorialMission();
    }


    /// <summary>
    /// Applies activity mission messages to existing models, looked up by the collection key rather
    /// than by MissionID; only Add is handled.
    /// </summary>
    void ActivityMissions_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    ActivityMissionItemModel temp_item = null;
                    foreach (object item in args.NewItems)
                    {
                        KeyValuePair<int, MissionMessage> pair = (KeyValuePair<int, MissionMessage>)item;
                        if (activityMissionItemModelDic.TryGetValue(pair.Key, out temp_item))
                        {
                            temp_item.SetMissionMessage(pair.Value);
                        }
                    }
                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Replace:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Move:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Reset:
                {
                    break;
                }
        }
    }
    /// <summary>
    /// Handles the AchievementMissions collection: LevelMissionMessage entries are applied to
    /// achievement models found by MissionID.
    /// </summary>
    void ArrestMissions_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    AchievementMissionItemModel temp_item = null;
                    foreach (object item in args.NewItems)
                    {
                        KeyValuePair<int, LevelMissionMessage> pair = (KeyValuePair<int, LevelMissionMessage>)item;
                        if (achievementMissionItemDic.TryGetValue(pair.Value.MissionID, out temp_item))
                        {
                            temp_item.SetAchievementMissionItemModelMsg(pair.Value);
                        }
                    }
                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Replace:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Move:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Reset:
                {
                    break;
                }
        }
    }


    /// <summary>
    /// Daily missions have no static table, so models are created from the messages themselves. Add
    /// uses Dictionary.Add, so a key already present throws ArgumentException.
    /// </summary>
    void DailyMissions_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    DailyMissionsItemModel itemModel = null;
                    foreach (object item in args.NewItems)
                    {
                        KeyValuePair<int, MissionMessage> pair = (KeyValuePair<int, MissionMessage>)item;
                        //1.创建每日任务模型
                        itemModel = new DailyMissionsItemModel(pair.Value);
                        //2.放入列表dailyMissionsItemList
                        dailyMissionsItemModelList.Add(itemModel);
                        //3.放入字典dailyMissionsItemDic
                        dailyMissionsItemModelDic.Add(pair.Key, itemModel);

                        // Per-pass copy so each model's commands act on that model and not on the
                        // last one created in the batch.
                        DailyMissionsItemModel currentItem = itemModel;
                        itemModel.GoToTaskMenu = new RelayCommand(
                            delegate()
                            {
                                GoToMissionTargetMenu(currentItem);
                            }
                            );
                        //获取每日任务宝箱奖励
                        itemModel.GetAwardCommand = new RelayCommand(
                            delegate()
                            {
                                GetDailyMissionItemAward(currentItem);
                            }
                            );
                    }

                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                {
                    DailyMissionsItemModel itemModel = null;
                    foreach (object item in args.OldItems)
                    {
                        KeyValuePair<int, MissionMessage> pair = (KeyValuePair<int, MissionMessage>)item;
                        // Removal by key keeps the list and dictionary in step; keys without a
                        // model are ignored.
                        if (dailyMissionsItemModelDic.TryGetValue(pair.Key, out itemModel))
                        {
                            dailyMissionsItemModelList.Remove(itemModel);
                            dailyMissionsItemModelDic.Remove(pair.Key);
                        }
                    }

                    break;
                }
            case NotifyCollectionChangedAction.Replace:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Move:
                {
                    break;
                }
            case NotifyCollectionChangedAction.Reset:
                {
                    break;
                }
        }
    }


    /// <summary>
    /// Marks pop-ups as shown by OR-ing bits into gamePopItemStates; nothing in this class clears
    /// them.
    /// </summary>
    public void AddPopItemState(BeginGamePopItem itemState)
    {
        gamePopItemStates |= itemState;
    }
    public bool CheckHasPoped(BeginGamePopItem itemState)
    {
        // True if any of the given bits is set: with A and B stored, checking B returns true, and
        // checking A|C also returns true because A is set.
        return (gamePopItemStates & (itemState)) != 0;
    }

    /// <summary>
    /// Starts at the enum's zero value, meaning no pop-up has been recorded yet.
    /// </summary>
    BeginGamePopItem gamePopItemStates;

    /// <summary>
    /// Play General clicking Audio
    /// </summary>
    private void PlayConfirmAudio()
    {
        //GameAudioManager.GetInstance() is False  ,Avoid crash
        if (GameAudioManager.GetInstance())
        {
            // Used for navigation clicks, claim requests, and successful daily and achievement
            // claim replies.
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }
}
