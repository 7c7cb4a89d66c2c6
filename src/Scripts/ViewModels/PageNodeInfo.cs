/*
 * Binds one chapter page of the level map: static chapter data, the live LevelChapterState, and
 * the star-treasure items of this chapter. SetLevelChapterStateMsg attaches the state and
 * UpdateStarTreasureItemList gathers the items; before either runs, ChapterStarCountFormat reads
 * "0/0". Star or claim changes in the chapter state re-announce the reward properties and fire
 * CanGetRewardEvent. When the global unlocked-chapter count changes to equal this page's ID, the
 * page is marked as newly unlocked. Tapping a locked chapter shows the star requirement.
 */
using System.Collections.Generic;
using System.Linq;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class PageNodeInfo : BindableObject {
    LevelChapterData nestLevelChapterData;
    List<StarTreasureItemModel> starTreasureItemList;
    LevelChapterState nestMsg;

    GameStateManager gsm;

    int count;
    int maxStarCount;

    bool isSelect;

    ICommand selectCommand;

    bool isLevelChapterUnlock;

    bool isPlayUnlockFx;
    BoolUnityEvent unlockEvent = new BoolUnityEvent();

    BoolUnityEvent canGetRewardEvent = new BoolUnityEvent();

    /// <summary>
    /// Leaves chapter data null, so ChapterID, the names and the star formats need the data
    /// constructor.
    /// </summary>
    public PageNodeInfo() {
        gsm = GameStateManager.Instance;
        ClickUnlockCommand = new RelayCommand(ClickUnlock);
        starTreasureItemList = new List<StarTreasureItemModel>();
        ClickLockedCommand = new RelayCommand(ClickLockedChapter);
    }

    public PageNodeInfo(LevelChapterData data) {
        nestLevelChapterData = data;
        gsm = GameStateManager.Instance;
        ClickUnlockCommand = new RelayCommand(ClickUnlock);
        starTreasureItemList = new List<StarTreasureItemModel>();
        ClickLockedCommand = new RelayCommand(ClickLockedChapter);
    }

    public bool IsPlayUnlockFx {
        get { return isPlayUnlockFx; }
        set { SetProperty(ref isPlayUnlockFx, value, "IsPlayUnlockFx"); }
    }

    public LevelChapterData NestLevelChapterData {
        get { return nestLevelChapterData; }
    }

    public LevelChapterState NestMsg {
        get { return nestMsg; }
    }

    public int ChapterID {
        get { return nestLevelChapterData.ChapterID; }
    }

    public string ChapterName {
        get { return nestLevelChapterData.ChapterName; }
    }

    /// <summary>
    /// Plain field with no change notification.
    /// </summary>
    public int Count {
        get { return count; }
        set {
            count = value;
        }
    }

    public bool IsLevelChapterUnlock {
        get { return isLevelChapterUnlock; }
        set { SetProperty(ref isLevelChapterUnlock, value, "IsLevelChapterUnlock"); }
    }

    /// <summary>
    /// Computed from the global count on every read, unlike IsLevelChapterUnlock, which is a
    /// snapshot set in SetLevelChapterStateMsg.
    /// </summary>
    public bool IsUnlock {
        get { return (gsm.StateMsg.UnlockedLevelChapters >= ChapterID); }
    }

    public bool IsSelect {
        get { return isSelect; }
        set { SetProperty(ref isSelect, value, "IsSelect"); }
    }

    public string ChapterStarCountFormat {
        get {
            if (nestMsg == null) {
                return string.Format("{0}/{1}", 0, maxStarCount);
            }
            return string.Format("{0}/{1}", nestMsg.LevelChapterStarNumber, maxStarCount);
        }
    }

    public string UnlockInfo {
        get { return string.Format("{0}星解锁", nestLevelChapterData.UnlockStarNumber);}
    }

    public string StarNumberFormat {
        get {
            // Chapters 2 up to the page-node count show the player's total level stars against the
            // requirement, e.g. 42 stars for a 60-star unlock gives "<color=red>42</color>/60".
            // Chapter 1 and IDs past the count show 0.
            if (this.ChapterID > 1 && this.ChapterID <= gsm.PageNodeList.Count) {
                int levelStarAmount = gsm.StateMsg.LevelStarAmount;
                return string.Format("<color=red>{0}</color>/{1}", levelStarAmount, nestLevelChapterData.UnlockStarNumber);
            }
            return string.Format("<color=red>{0}</color>/{1}", 0, nestLevelChapterData.UnlockStarNumber);
        }
    }

    public bool CanGetReward {
        get {
            foreach (StarTreasureItemModel itemModel in starTreasureItemList) {
                // A reward is pending when its target is reached and it has not been claimed; one
                // such item is enough.
                if (itemModel.CanGetAward && !itemModel.IsGetedAward) {
                    return true;
                }
            }
            return false;
        }
    }

    public BoolUnityEvent CanGetRewardEvent {
        get { return canGetRewardEvent; }
        set {
            SetProperty(ref canGetRewardEvent, value, "CanGetRewardEvent");
        }
    }

    public BoolUnityEvent UnlockEvent {
        get { return unlockEvent; }
        set { SetProperty(ref unlockEvent, value, "UnlockEvent"); }
    }

    public bool OpenTreasureBox {
        get {
            // True only when all three chapter reward flags are set in ClaimState. It reads
            // nestMsg, so the state must be attached first.
            return (nestMsg.ClaimState & ClaimLevelChapterRewardFlag.LevelA) != 0 && (nestMsg.ClaimState & ClaimLevelChapterRewardFlag.LevelB) != 0 && (nestMsg.ClaimState & ClaimLevelChapterRewardFlag.LevelC) != 0;
        }
    }

    public bool IsNeedCostUnlock {
        get {
            return false;
        }
    }

    public ICommand SelectCommand {
        get { return selectCommand; }
        set { SetProperty(ref selectCommand, value, "SelectCommand"); }
    }

    public ICommand ClickUnlockCommand {
        get;
        private set;
    }

    public ICommand ClickLockedCommand {
        get;
        private set;
    }

    public void SetLevelChapterStateMsg(LevelChapterState msg) {
        nestMsg = msg;
        // Each call adds handlers to both the chapter state and the global state, then snapshots
        // IsLevelChapterUnlock from the current unlocked-chapter count.
        nestMsg.PropertyChanged += nestMsg_PropertyChanged; ;
        gsm.StateMsg.PropertyChanged += StateMsg_PropertyChanged; ;
        this.IsLevelChapterUnlock = gsm.StateMsg.UnlockedLevelChapters >= ChapterID;
    }

    void nestMsg_PropertyChanged(object obj, string propertyName) {
        if (propertyName == "LevelChapterStarNumber") {
            NotifyPropertyChanged("ChapterStarCountFormat");
            NotifyPropertyChanged("CanGetReward");
            // The event receives the freshly recomputed CanGetReward value.
            CanGetRewardEvent.Invoke(this.CanGetReward);
        } else if (propertyName == "ClaimState") {
            NotifyPropertyChanged("CanGetReward");
            NotifyPropertyChanged("OpenTreasureBox");
            CanGetRewardEvent.Invoke(this.CanGetReward);
        }
    }

    void StateMsg_PropertyChanged(object obj, string propertyName) {
        if (propertyName == "UnlockedLevelChapters") {
            // Only the chapter whose ID equals the new count becomes NewUnlockPageNode, e.g. a
            // count rising to 4 selects chapter 4.
            if (gsm.StateMsg.UnlockedLevelChapters == ChapterID)
                gsm.NewUnlockPageNode = this;
        }
    }

    public void UpdateStarTreasureItemList() {
        GameStateManager gsm = GameStateManager.Instance;
        // Appends every item of this chapter from the global dictionary without clearing the list
        // first. maxStarCount rises to the largest target, e.g. targets 10, 20 and 30 give 30.
        foreach (KeyValuePair<int, StarTreasureItemModel> item in gsm.StarTreasureItemDic) {
            if (item.Value.NestStarItemData.ChapterID == this.ChapterID) {
                starTreasureItemList.Add(item.Value);
                if (maxStarCount < item.Value.TargetStarNumber) {
                    maxStarCount = item.Value.TargetStarNumber;
                }
            }
        }
    }

    public void UpdateChapterRedPoint() {
        foreach (StarTreasureItemModel item in starTreasureItemList) {
            item.UpdateRedPoint();
        }
    }
    #region Function
    public void OpenTreasureBoxDetail() {
        InstanceManager im = InstanceManager.Instance;
        if (im) {
            // The caption runs from the chapter's lowest to its highest level ID, e.g. IDs 11 to
            // 20 give "第11关-第20关". Both IDs must be keys of LevelNodeDic.
            int levelIDMin = this.nestLevelChapterData.levelIDs.Min();
            int levelIDMax = this.nestLevelChapterData.levelIDs.Max();
            Dictionary<int, LevelNodeInfo> nodeDic = gsm.LevelNodeDic;
            string chapterCaption = string.Format("{0}-{1}", nodeDic[levelIDMin].LevelName, nodeDic[levelIDMax].LevelName);
            im.starTreasureViewModel.ShowStarTreasureBox(chapterCaption, starTreasureItemList);
        }
    }

    void ClickUnlock() {
        if (this.IsNeedCostUnlock) {
        }
    }
    void ClickLockedChapter() {
        int star = GameStateManager.Instance.StateMsg.LevelStarAmount;
        // With too few total stars, the scene's UnlockLevelViewModel gets the first chance to
        // handle the chapter. Otherwise a toast names the previous chapter and the required stars.
        if (star < this.nestLevelChapterData.UnlockStarNumber) {
            UnlockLevelViewModel unlockLevel = UnityEngine.Object.FindObjectOfType<UnlockLevelViewModel>();
            if (unlockLevel.CheckChapterNeedUnlock(this)) {
                unlockLevel.UnlockLevelNode(this);
                return;
            }
            LevelChapterData levelChapter = null;
            // For a chapter ID of 1 or more, the chapter with ID minus one is named; for lower
            // IDs, the chapter itself is named.
            if (this.ChapterID >= 1) {
                levelChapter = GameDataSet.Instance.GetLevelChapterData(this.ChapterID - 1);
            } else {
                levelChapter = GameDataSet.Instance.GetLevelChapterData(this.ChapterID);
            } 
            string message = string.Format(GameDataSet.GetHintText("ChapterLocked"), levelChapter.ChapterName, this.NestLevelChapterData.UnlockStarNumber);
            InstanceManager.Instance.toast.ShowGeneralText(message);
        } else {
            string message = GameDataSet.GetHintText("ChapterLockedNeedDoneAllLevel");
            InstanceManager.Instance.toast.ShowGeneralText(message);
        }
    }
    #endregion
}
