/*
 * Backs the story level start dialog for whichever level node GameStateManager has selected.
 * LoadData gives every level node a click command that, for unlocked nodes, makes it the selected
 * node, re-announces all bound properties and opens the start dialog. Starting sends the level ID
 * to the server; a successful reply fires FlyEvent and blocks further starts, and FlyCommand then
 * records the level and loads its scene after delayTime seconds, which re-enables starting.
 */
using System;
using System.Collections;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using Gravity.Platform;
using UnityEngine;

public class LevelBeginViewModel : BindableMonoBehaviour
{
    private const string bindName = "LevelBeginViewModel";
    [SerializeField] private bool isDebug;

    /// <summary>
    /// Seconds DelayLoadScene waits before loading the level scene.
    /// </summary>
    public float delayTime = 1f;

    /// <summary>
    /// Gate for StartStoryLevel: cleared after a successful start reply and set again just before
    /// the scene loads.
    /// </summary>
    bool canStartLevel;

    LevelNodeInfo selectNode;
    private int levelBeginButton;
    private ObservableList<RewardItemModel> rewardList;
    /// <summary>
    /// Invoked with true on a successful start reply, after which the field is set to null.
    /// </summary>
    BoolUnityEvent flyEvent = new BoolUnityEvent();

    public int LevelBeginButton
    {
        get { return levelBeginButton; }
        set { SetProperty(ref levelBeginButton, value); }
    }

    public BoolUnityEvent FlyEvent
    {
        get { return flyEvent; }
        set { SetProperty(ref flyEvent, value); }
    }

    public bool CanStartLevel
    {
        get { return canStartLevel; }
        set { SetProperty(ref canStartLevel, value); }
    }

    //UI
    public string LevelName
    {
        get
        {
            return selectNode.LevelName;
        }
    }

    public long BestScore
    {
        get { return selectNode.BestLevelScore; }
    }

    public string TaskIconName
    {
        get { return selectNode.NestLevelData.TaskTypeIconName; }
    }

    /// <summary>
    /// Formats the mission text with the target of the next star to earn: CurrentStar 0 uses
    /// TargetValueA, 1 uses TargetValueB, 2 uses TargetValueC, and any other value returns a fixed
    /// completion message.
    /// </summary>
    public string TaskDescription
    {
        get
        {
            if (CurrentStar == 0) //0 show StarA
            {
                return String.Format(selectNode.NestLevelData.TaskTypeDescription, TargetValueA);
            }
            else if(CurrentStar == 1)//1 show StarB
            {
                return String.Format(selectNode.NestLevelData.TaskTypeDescription, TargetValueB);
            }
            else if(CurrentStar == 2)//2 show StarC
            {
                return String.Format(selectNode.NestLevelData.TaskTypeDescription, TargetValueC);
            }
            return "恭喜你!已完成所有挑战!";
        }
    }

    public int StoryUseHeart
    {
        get
        {
            return selectNode.NestLevelData.HeartCount;
        }
    }

    public int RecommandCapacity
    {
        get
        {
            return selectNode.NestLevelData.adviceAttack;
        }
    }

    //ABC评级
    public int TargetValueA
    {
        get
        {
            return selectNode.NestLevelData.TargetValueA;
        }
    }

    public int TargetValueB
    {
        get
        {
            return selectNode.NestLevelData.TargetValueB;
        }
    }

    public int TargetValueC
    {
        get
        {
            return selectNode.NestLevelData.TargetValueC;
        }
    }

    //历史最高分
    public long HistroyMaxScore
    {
        get { return selectNode.BestLevelScore; }
    }

    //0是A  1是B 2是C
    public int CurrentStar
    {
        get 
        { 
            return selectNode.NestLevelStateMsg
                .BestStarLevel.GetHashCode();
        }
    }  

    /// <summary>
    /// Share of the three stars reached, clamped to 0..1: CurrentStar 2 gives 2/3, about 0.67, and
    /// 3 gives 1.
    /// </summary>
    public float TagetProgress
    {
        get
        {
            float progress = Mathf.Clamp01(CurrentStar * 1.0f / 3);
            return progress;
        }
    }

    public ObservableList<RewardItemModel> RewardList
    {
        get { return rewardList; }
        set { SetProperty(ref rewardList, value); }
    }

    public ICommand BackCommand { get; private set; }
    public ICommand StartStoryLevelCommand { get; private set; }
    public ICommand FlyCommand {get;private set;}

    /// <summary>
    /// Starting is allowed first, and commands exist before this object is added as a binding
    /// source.
    /// </summary>
    void Start()
    {
        CanStartLevel = true;
        LoadData();
        RegisterCommand();
        BindUtility.AddSource(this, bindName);
        ClientService.Instance.ReplyStartStoryLevelEvent += OnReplyStartStoryLevelEvent;
    }

    void OnDestroy()
    {
        ClientService.Instance.ReplyStartStoryLevelEvent -= OnReplyStartStoryLevelEvent;
        BindUtility.RemoveSource(this);       
    }

    /// <summary>
    /// selectNode is taken from GameStateManager first; each node's click command captures its own
    /// node, so clicking a node switches this dialog to it.
    /// </summary>
    void LoadData()
    {
        rewardList = new ObservableList<RewardItemModel>();
        GameStateManager gsm = GameStateManager.Instance;
        selectNode = gsm.SelectedLevelNode;
        foreach (var level in gsm.LevelNodeList)
        {
            var levelNode = level;
            level.ClickLevelNode = new RelayCommand(() => OnClickLevelNode(levelNode));
        }        
        SetCurrentNodeInfo(selectNode);
    }

    //初始化命令
    void RegisterCommand()
    {
        BackCommand = new RelayCommand(BackPanel);
        // The lambda reads selectNode when run, so the command starts whichever node is selected
        // at that moment.
        StartStoryLevelCommand = new RelayCommand(() => EnterLevel(selectNode));
        FlyCommand = new RelayCommand(LoadGameScene);
    }
  
    //返回不扣心
    private void BackPanel()
    {
        PlayExitAudio();
        MessageBoxManager.Instance.Close("StoryModeBeginMessageBox",true);
    }

    private void EnterLevel(LevelNodeInfo currentNode)
    {
        PlayConfirmAudio();
        // Incrementing and then resetting to 0 sends bound views a short non-zero pulse for the
        // press; the same is done to ClickNodeButton below.
        LevelBeginButton ++;
        LevelBeginButton = 0;
        StartStoryLevel(currentNode);      
    }

    private void OnClickLevelNode(LevelNodeInfo currentNode)
    {
        // Locked nodes are refused with an error log and leave the selection unchanged.
        if (currentNode.IsLock)
        {
            Debug.LogError("Attempt to begin a locked level!");
            return;
        }

        if (GameDataManager.GetInstance())
        {
            GameDataManager.GetInstance().statisticData.levelModel = GameLevelModeType.StoryMode;
        }
        currentNode.ClickNodeButton ++;
        currentNode.ClickNodeButton = 0;
        SetCurrentNodeInfo(currentNode);     

        EnterMessageBox("StoryModeBeginMessageBox");      
    }

    private void EnterMessageBox(string messageBoxName)
    {
        PlayConfirmAudio();
        MessageBoxManager.Instance.Open(messageBoxName, new MessageBoxManager.MessageBoxArgs());
    }

    //设置UI的显示
    void SetCurrentNodeInfo(LevelNodeInfo node)
    {
        // A null node leaves the current selection and rewards untouched.
        if (node == null)
            return;
        
        selectNode = node;

        // Most getters read through selectNode, so every property is re-announced after it
        // changes.
        NotifyAllPropertiesChanged();

        // Rewards are replaced in place so the bound list instance stays the same, and the choice
        // is written back so GameStateManager's selection matches this dialog.
        rewardList.Clear();
        rewardList.AddRange(node.RewardList);

        GameStateManager.Instance.SelectedLevelNode = node;
    }

    /// <summary>
    /// Does nothing without a ClientService or while a start is already accepted; otherwise sends
    /// the level ID and also stores it on LocalMode.
    /// </summary>
    void StartStoryLevel(LevelNodeInfo currentNode)
    {
        if (ClientService.Instance == null)
        {
            return;
        }   
             
        if (!CanStartLevel)
        {
            return;
        }

        //通知后端进入关卡
        ClientService.Instance.ServerService.StartStoryLevel(currentNode.NestLevelData.LevelID);
        LocalMode.Instance.levelID = currentNode.NestLevelData.LevelID;
    }

    /// <summary>
    /// On success CanStartLevel is cleared so further start presses do nothing until DelayLoadScene
    /// resets it; other results open a message box for that result.
    /// </summary>
    void OnReplyStartStoryLevelEvent(LevelResult result)
    {    
        if (result == LevelResult.Success)
        {
            flyEvent.Invoke(true);
            flyEvent = null;
            CanStartLevel = false;
        }
        else
        {
            ScreenStates.PopLevelResultMessagebox(result);
        }
    }

    //进入游戏界面
    void LoadGameScene()
    {
        // The level key joins "StoryMode_" with the node ID, e.g. node 12 gives "StoryMode_12".
        ServiceProviderManager.Instance.ToLevel("StoryMode_" + selectNode.NodeId);
        StartCoroutine(DelayLoadScene(selectNode.NestLevelData.SceneName));
    }

    IEnumerator DelayLoadScene(string sceneName)
    {
        //等几秒跳转，让其他你个面动画做完
        yield return new WaitForSeconds(delayTime);
        CanStartLevel = true;
        SceneLoaderManager.LoadScene(sceneName);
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
