/*
 * Binds one level node on the level map. It combines static LevelData, the KPI config for the
 * level's task type, and a LevelState holding stars, score and challenge count. The constructor
 * installs an empty LevelState, so these properties can be read before SetLevelNodeInfoStateMsg
 * supplies the real one. After that call, changes inside the state are relayed as notifications
 * for the node's own properties. A best-star change also makes GameStateManager recount stars over
 * unlocked levels. Lock status compares the level ID with the global unlocked-level count.
 */
using System.Collections.Generic;
using Gravity.DataBinding;
using Gravity.DataBinding.Converter;
using Gravity.IxvoVia;
using TaskBestStarDic = System.Collections.Generic.Dictionary<int, int>;

public class LevelNodeInfo : BindableObject {
    LevelState nestLevelStateMsg;
    LevelData nestLevelData;
    KPIConfig nestKPIConfig;
    /// <summary>
    /// Snapshot of BestStarLevel, taken in the constructor and in SetLevelNodeInfoStateMsg. Later
    /// star changes do not update it, and its setter raises no notification.
    /// </summary>
    int lastBestStarNumber;
    int addBestStarNumber;
    ObservableList<RewardItemModel> rewardList;
    ICommand clickLevelNode;

    bool playUnlockFx;
    bool playLatestLevelFx;

    int clickNodeButton;

    public LevelNodeInfo(LevelData levelData) {
        nestLevelData = levelData;
        nestLevelStateMsg = new LevelState();
        GameDataSet kPIConfigr = GameDataSet.Instance;
        nestKPIConfig = kPIConfigr.GetKPIConfigData(nestLevelData.TaskType);
        lastBestStarNumber = (int)this.nestLevelStateMsg.BestStarLevel;
} public int ClickNodeButton {
        get { return clickNodeButton; }
        set {
            SetProperty(ref clickNodeButton, value, "ClickNodeButton");
        }
    }

    public LevelState NestLevelStateMsg {
        get { return nestLevelStateMsg; }
    }

    public LevelData NestLevelData {
        get { return nestLevelData; }
    }

    public KPIConfig NestKPIConfig {
        get { return nestKPIConfig; }
    }

    public int NodeId {
        get { return nestLevelData.LevelID; }
    }

    public int NodeNo {
        get { return nestLevelData.LevelID; }
    }

    public int ChapterID {
        get { return nestLevelData.ChapterID; }
    }

    public string NodeName {
        get { return string.Format("{0}", this.nestLevelData.LevelID); }
    }

    public string LevelName {
        get { return string.Format("第{0}关", this.nestLevelData.LevelID); }
    }

    public string HintFxName {
        get { return "PointHint"; }
    }

    public string OpenFxName {
        get { return "PointOpen"; }
    }

    public int ChallengeCount {
        get { return this.nestLevelStateMsg.ChallengeCount; }
    }

    public int RecommendTip {
        get { return nestLevelData.adviceAttack; }
    }

    public ObservableList<RewardItemModel> RewardList {
        get { return rewardList; }
        set { SetProperty(ref rewardList, value, "RewardList"); }
    }

    public bool IsLock {
        // Locked when the unlocked count is below this ID, e.g. with 5 unlocked levels, level 5 is
        // open and level 6 is locked.
        get { return GameStateManager.Instance.StateMsg.UnlockedLevels < NodeId; }
    }

    public int NodeStarNumber {
        get { return (int)this.nestLevelStateMsg.BestStarLevel; }
    }

    public int LastStarNumber {
        get { return (int)this.nestLevelStateMsg.LastStarLevel; }
    }

    public bool IsPerfect {
        get { return this.nestLevelStateMsg.BestStarLevel == LevelStarNumber.Three; }
    }

    public ICommand ClickLevelNode {
        get { return clickLevelNode; }
        set { SetProperty(ref clickLevelNode, value, "ClickLevelNode"); }
    }

    public bool IsBossLevel {
        get { return nestLevelData.levelCategory == LevelCategory.Boss; }
    }

    public bool PlayUnlockFx {
        get { return playUnlockFx; }
        set { SetProperty(ref playUnlockFx, value, "PlayUnlockFx"); }
    }

    public bool PlayLatestLevelFx {
        get { return playLatestLevelFx; }
        set { SetProperty(ref playLatestLevelFx, value, "PlayLatestLevelFx"); }
    }

    public int LastBestStarNumber {
        get { return lastBestStarNumber; }
        set { lastBestStarNumber = value; }
    }

    public int AddBestStarNumber {
        get { return addBestStarNumber; }
        set { SetProperty(ref addBestStarNumber, value, "AddBestStarNumber"); }
    }

    public long BestLevelScore {
        get { return this.nestLevelStateMsg.BestScore; }
    }

    public void SetLevelNodeInfoStateMsg(LevelState msg) {
        if (msg == null) {
            // A null state is ignored, and the current state, placeholder or real, stays in place.
            return;
        }
        nestLevelStateMsg = msg;
        lastBestStarNumber = (int)this.nestLevelStateMsg.BestStarLevel;
        // Each non-null call adds this handler to the new state, which starts the relaying done
        // below.
        nestLevelStateMsg.PropertyChanged += nestLevelStateMsg_PropertyChanged;
    }

    void nestLevelStateMsg_PropertyChanged(object obj, string propertyName) {
        switch (propertyName) {
            case "BestStarLevel":
                // A new best-star result resets AddBestStarNumber to 0 before the node's star
                // number is re-announced.
                AddBestStarNumber = 0;
                NotifyPropertyChanged("NodeStarNumber");
                GameStateManager.Instance.UpdateUnlockLevelsStarCount();
                break;
            case "LastStarLevel":
                NotifyPropertyChanged("LastStarNumber");
                break;
            case "ChallengeCount":
                NotifyPropertyChanged("ChallengeCount");
                break;
            default:
                break;
        }
    }
}
