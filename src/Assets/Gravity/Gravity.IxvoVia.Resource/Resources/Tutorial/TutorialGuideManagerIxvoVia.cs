/*
 * Runs a staged tutorial whose progress is kept on the server. Linear guide stages are sent as a
 * stage number, and optional condition tutorials and system unlocks are kept as a bit mask. Init
 * builds the stage dictionaries and requests both saved values; the reply handlers mark steps
 * done, place each stage's step cursor and apply the current step. UI items register against a
 * stage and step, and reaching the step's target value completes it, advances the cursor and, once
 * a stage is finished, asks the server for the next stage number. While a step is shown, the
 * target object is moved under renderRoot with a hand, mask and message panel, and restored
 * afterwards; registrations arriving during UnlockingSystem are queued and replayed when it turns
 * false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Gravity.IxvoVia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 教学系统的manager.
/// </summary>
public class TutorialGuideManagerIxvoVia : MonoBehaviour
{

    /// <summary>
    /// 各个教学环节的配置列表.
    /// </summary>
    public List<TutorialStageState> tutorialConfigData;
    /// <summary>
    /// 解锁系统的各种配置.
    /// </summary>
    public List<UnlockSystemConfig> unlockSystemData;

    /// <summary>
    /// 各种条件类型教学环节的配置.
    /// </summary>
    public List<ConditionTutorialStageState> conditionTutorialConfig;

    /// <summary>
    /// 教学覆盖数据的配置.
    /// </summary>
    public List<TutorialStepOverrider> overriderConfig;

    /// <summary>
    /// 条件教学覆盖数据的配置.
    /// </summary>
    public List<ConditionTutorialOverrider> conditionOverriderConfig;

    /// <summary>
    /// 教学数据渲染根节点.
    /// </summary>
    public Transform renderRoot;

    /// <summary>
    /// 教学手势转换节点.
    /// </summary>
    public Transform hand;

    /// <summary>
    /// 教学摄像机.
    /// </summary>
    public Camera renderCamera;

    /// <summary>
    /// 屏蔽输入的遮罩.
    /// </summary>
    public Image mask;

    /// <summary>
    /// 底部的消息板.
    /// </summary>
    public GameObject contentPanel;

    /// <summary>
    /// 底部消息板的文本.
    /// </summary>
    public Text contentText;

    /// <summary>
    /// 中间的消息板.
    /// </summary>
    public GameObject centerContent;

    /// <summary>
    /// 中间消息板的文本.
    /// </summary>
    public Text centerContentText;

    /// <summary>
    /// 扭蛋的消息板.
    /// </summary>
    public GameObject gachaContent;

    /// <summary>
    /// 扭蛋消息板文本.
    /// </summary>
    public Text gachaContentText;

    /// <summary>
    /// 输入遮罩.
    /// </summary>
    public GameObject inputMask;

    /// <summary>
    /// 教学物体的渲染深度.
    /// </summary>
    public float distance;

    /// <summary>
    /// 是否输出调试信息.
    /// </summary>
    public bool enableDebug;

    /// <summary>
    /// 使用模板时,强制禁用教学环节.
    /// </summary>
    public bool disableForceTutorial;

    /// <summary>
    /// 教学内容消息板关闭延时时间.
    /// </summary>
    public float delayExitContentTime = 0.5f;

    /// <summary>
    /// 跳过教学流程按钮.
    /// </summary>
    private Button skip;

    /// <summary>
    /// 文本或提示.
    /// </summary>
    public Image[] contentMasks;

    /// <summary>
    /// 是否使用不透明遮罩.
    /// </summary>
    internal bool useOpaqueMask;

    /// <summary>
    /// 教学物体.
    /// </summary>
    private Transform tutorialObj;

    /// <summary>
    /// 教学物体的原始父节点.
    /// </summary>
    private Transform orginParent;

    /// <summary>
    /// 教学物体的原始位置.
    /// </summary>
    private Vector3 orginPosition;

    /// <summary>
    /// 教学物体的原始顺序.
    /// </summary>
    private int orginIndex;

    /// <summary>
    /// 参与教学域的字符.
    /// </summary>
    public static readonly string TutorialLoacalize = "Tutorial.";

    /// <summary>
    /// 怪物的教学槽位.
    /// </summary>
    public static readonly int CustomTutorialSlotID = 1;

    /// <summary>
    /// 配置好的保存点数据.
    /// </summary>
    private uint conditionTutorialFlag;

    /// <summary>
    /// 待处理的注册函数队列.
    /// </summary>
    internal Queue<Action> pendingRegisterActions;

    /// <summary>
    /// 是否自动drag到副本界面.
    /// </summary>
    internal bool autoMoveToLevelNodePanel;

    /// <summary>
    /// 遮罩的原始颜色.
    /// </summary>
    private Color originalMaskColor;

    /// <summary>
    /// Backing field for UnlockingSystem; while it is true, RegisterTutorialChildNode queues
    /// registrations instead of binding them.
    /// </summary>
    private bool unlockingSystem;

    /// <summary>
    /// Linear stage the player is on, taken from the server reply. Comparisons use the enum's
    /// numeric order: every configured stage below it counts as completed in RefreshTutorialData
    /// and CheckSatgeStateComplete, and the stage itself does not.
    /// </summary>
    private GuideStageType currentStage;

    /// <summary>
    /// 教学环节字典.
    /// </summary>
    private Dictionary<GuideStageType, TutorialStageState> stageDictionary;

    /// <summary>
    /// 条件教学环节字典.
    /// </summary>
    private Dictionary<ConditionTutorialStage, ConditionTutorialStageState> conditionStageDictionary;

    /// <summary>
    /// 当前处理控件.
    /// </summary>
    private ITutorialItem currentProcessingItem;

    /// <summary>
    /// 教学系统实例.
    /// </summary>
    private static TutorialGuideManagerIxvoVia instance;

    /// <summary>
    /// 当前教学项目.
    /// </summary>
    public ITutorialItem CurrentItem { get; set; }

    /// <summary>
    /// 是否正在使用解锁系统.
    /// </summary>
    public bool UnlockingSystem
    {
        get { return unlockingSystem; }
        set
        {
            // Setting the same value again returns here, so queued registrations are not replayed
            // twice and the mask is not toggled again.
            if (unlockingSystem == value)
            {
                return;
            }
            unlockingSystem = value;
            if (!unlockingSystem)
            {
                // When unlocking ends, every registration deferred by RegisterTutorialChildNode is
                // replayed in queue order. unlockingSystem is already false at this point, so the
                // replayed calls bind directly rather than enqueueing again; an enqueue during
                // this foreach would make the queue enumerator throw. The foreach does not
                // dequeue, so the queue is cleared afterwards.
                foreach (Action action in pendingRegisterActions)
                {
                    action();
                }
                pendingRegisterActions.Clear();
            }
            // The blocking mask is shown only while unlocking. Without the opaque option it goes
            // fully transparent on entry and back to its original color on exit; with the opaque
            // option it keeps the original color.
            mask.gameObject.SetActive(unlockingSystem);
            if (!useOpaqueMask)
            {
                EnableTransparenMask(unlockingSystem);
            }
            else
            {
                mask.color = originalMaskColor;
            }
        }
    }

    /// <summary>
    /// 教学系统实例.
    /// </summary>
    public static TutorialGuideManagerIxvoVia Instance
    {
        get
        {
            // Unity's overloaded bool check also treats a destroyed object as missing, so after
            // OnDisable clears the field the next access searches the scene again.
            if (!instance)
            {
                instance = FindObjectOfType<TutorialGuideManagerIxvoVia>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        // Taken before anything changes the mask, because EnableTransparenMask,
        // SetContentTransparent and UnlockingSystem restore colors to this value.
        originalMaskColor = mask.color;
        // The skip button is found by the child name "Skip" under this object, and its handler is
        // attached further down.
        skip = UITools.RecursiveSearch(transform, "Skip").GetComponent<Button>();
        // Created before any registration can be deferred, since RegisterTutorialChildNode
        // enqueues into it while UnlockingSystem is true.
        pendingRegisterActions = new Queue<Action>();
        DontDestroyOnLoad(gameObject);
        // With forced tutorials disabled, all three config lists are emptied, so
        // SetupTutorialStageState builds empty dictionaries, every stage lookup fails and
        // registrations return false.
        if (disableForceTutorial)
        {
            tutorialConfigData = new List<TutorialStageState>();
            conditionTutorialConfig = new List<ConditionTutorialStageState>();
            unlockSystemData = new List<UnlockSystemConfig>();
        }
        // Assigned directly so Instance needs no scene search; the event subscription that follows
        // happens only if ClientService already exists during Awake.
        instance = this;
        RegisterClientService();
        // Listeners are cleared first so a second Awake on the same button cannot attach
        // SkipTutorialGuide twice.
        skip.onClick.RemoveAllListeners();
        skip.onClick.AddListener(SkipTutorialGuide);
    }

    private void OnDisable()
    {
        // Cleared so Instance searches the scene again while this object is disabled.
        instance = null;
    }

    private void OnDestroy()
    {
        // Unsubscribes from the four reply events attached in RegisterClientService.
        UnregisterClientService();
    }

    /// <summary>
    /// Builds one lookup per stage from the serialized lists. Dictionary.Add throws
    /// ArgumentException on a duplicate key, so each stage value may appear only once per list.
    /// Init must run this before the server replies or registrations use the dictionaries.
    /// </summary>
    private void SetupTutorialStageState()
    {
        stageDictionary = new Dictionary<GuideStageType, TutorialStageState>();
        foreach (TutorialStageState stageState in tutorialConfigData)
        {
            stageDictionary.Add(stageState.stage, stageState);
        }
        conditionStageDictionary = new Dictionary<ConditionTutorialStage, ConditionTutorialStageState>();
        foreach (ConditionTutorialStageState stageState in conditionTutorialConfig)
        {
            conditionStageDictionary.Add(stageState.stage, stageState);
        }
    }

    #region ClientServiceEvent

    /// <summary>
    /// Subscribes the four tutorial reply handlers; UnregisterClientService removes the same four.
    /// </summary>
    private void RegisterClientService()
    {
        if (ClientService.Instance != null)
        {
            ClientService service = ClientService.Instance;
            service.ReplySetTutorialStateEvent += Client_ReplySetTutorialStateEvent;
            service.ReplyGetTutorialStateEvent += Client_ReplyGetTutorialStateEvent;
            service.ReplySetTriggerTutorialStateEvent += Client_ReplySetTutorialFlagEvent;
            service.ReplyGetTriggerTutorialStateEvent += Client_ReplyGetTutorialFlagEvent;
        }
    }

    private void UnregisterClientService()
    {
        if (ClientService.Instance != null)
        {
            ClientService service = ClientService.Instance;
            service.ReplySetTutorialStateEvent -= Client_ReplySetTutorialStateEvent;
            service.ReplyGetTutorialStateEvent -= Client_ReplyGetTutorialStateEvent;
            service.ReplySetTriggerTutorialStateEvent -= Client_ReplySetTutorialFlagEvent;
            service.ReplyGetTriggerTutorialStateEvent -= Client_ReplyGetTutorialFlagEvent;
        }
    }

    /// <summary>
    /// Receives the saved condition mask, one bit per ConditionTutorialStage value. A step is
    /// Completed when its related stage bit is set: with flag 5 (binary 101), a step whose
    /// ralateConditionStage is 4 gives 4 &amp; 5 = 4 and is Completed, and one whose stage is 2
    /// gives 0 and is Uncompleted.
    /// </summary>
    private void Client_ReplyGetTutorialFlagEvent(uint flag)
    {
        conditionTutorialFlag = flag;
        foreach (KeyValuePair<ConditionTutorialStage, ConditionTutorialStageState> conditionStageState in conditionStageDictionary)
        {
            foreach (ConditionTutorialStepItem stepItem in conditionStageState.Value.stepList)
            {
                if (((int) stepItem.ralateConditionStage & flag) != 0)
                {
                    stepItem.State = MissionState.Completed;
                }
                else
                {
                    stepItem.State = MissionState.Uncompleted;
                }
            }
            // The cursor is reset to the first step; if that step is already completed,
            // MoveNextStep walks forward to the first uncompleted step, or leaves the cursor null
            // when none remain.
            conditionStageState.Value.InitStageData();
            if (conditionStageState.Value.currentStepInfo != null &&
                conditionStageState.Value.currentStepInfo.State == MissionState.Completed )
            {
                conditionStageState.Value.MoveNextStep();
            }
        }

        // Each unlock entry's unlocked flag is recomputed from the same mask, using its systemType
        // bit.
        foreach (UnlockSystemConfig systemConfig in unlockSystemData)
        {
            if ( ( (int)systemConfig.systemType & flag )!= 0)
            {
                systemConfig.unlocked = true;
            }
            else
            {
                systemConfig.unlocked = false;
            }
        }
    }

    /// <summary>
    /// The echoed mask is stored only on success, so CheckConditionStageStateComplete reflects what
    /// the server accepted; on failure the local mask is left as it was.
    /// </summary>
    private void Client_ReplySetTutorialFlagEvent(TutorialResult result, uint flag)
    {
        if (result == TutorialResult.Success)
        {
            conditionTutorialFlag = flag;
        }
    }

    /// <summary>
    /// Handles the stage-number reply; the result code is not checked. RefreshTutorialData(true)
    /// marks earlier stages complete and applies overriders for the current one.
    /// </summary>
    private void Client_ReplyGetTutorialStateEvent(TutorialResult result, int state)
    {
        currentStage = (GuideStageType)state;
        RefreshTutorialData(true);
        if (enableDebug)
        {
            Debug.Log("Current stage is " + currentStage);
        }
        int level = GameStateManager.Instance.StateMsg.UnlockedLevels;
        // A player still on ChallengeLevel1 who already has more than one unlocked level is moved
        // on by asking the server for the next stage; Client_ReplySetTutorialStateEvent then
        // handles the answer.
        if (currentStage == GuideStageType.ChallengeLevel1 && level > 1)
        {
            ClientService service = ClientService.Instance;
            service.ServerService.SetTutorialState((int)currentStage + 1);
        }
    }

    /// <summary>
    /// Handles the server's reply to a stage change. The new stage is adopted only when the stage
    /// being left is no longer Uncompleted by its State property, and only if its current step is
    /// not Low importance. A pending autoMoveToLevelNodePanel request is consumed on either path.
    /// </summary>
    private void Client_ReplySetTutorialStateEvent(TutorialResult result, int state)
    {
        if (result == TutorialResult.Success)
        {
            if (enableDebug)
            {
                Debug.LogFormat("Current stage change from {0} to {1}", currentStage, (GuideStageType)state);
            }
            TutorialStageState stageState;
            if (stageDictionary.TryGetValue(currentStage, out stageState)
                && stageState.State == MissionState.Uncompleted)
            {
                // autoMoveToLevelNodePanel is a one-shot request; it is cleared after the move so
                // later replies do not repeat it.
                if (autoMoveToLevelNodePanel)
                {
                    MoveToLevelNodePanel();
                    autoMoveToLevelNodePanel = false;
                }
                return;
            }
            // TryGetValue leaves stageState null when currentStage has no config entry; in that
            // case nothing further is done.
            if (stageState == null)
                return;
            // A stage finishing on a Low step keeps the local stage here; for Low steps
            // CompleteTutorialStageState advances currentStage itself without a server round trip.
            if (stageState.currentStepInfo.stepImportance != StepImportance.Low)
            {
                currentStage = (GuideStageType) state;
                RefreshTutorialData();
            }
            if (autoMoveToLevelNodePanel)
            {
                MoveToLevelNodePanel();
                autoMoveToLevelNodePanel = false;
            }
        }
    }

    #endregion

    /// <summary>
    /// 刷新教学数据.
    /// </summary>
    /// <param name="isInit">是否是初次刷新.</param>
    private void RefreshTutorialData(bool isInit = false)
    {
        // Resets every stage from currentStage: configured stages below it become Completed and
        // all others Uncompleted, each with its cursor on the first step. For example, with
        // currentStage at ChallengeLevel2, the ChallengeLevel1 entry is set Completed.
        foreach (TutorialStageState stageInfo in tutorialConfigData)
        {
            if (stageInfo.stage < currentStage)
            {
                stageInfo.InitStageData(MissionState.Completed);
            }
            else
            {
                stageInfo.InitStageData(MissionState.Uncompleted);
            }
            // Only on the first refresh, each overrider for the current stage replaces that
            // stage's step list. The list reference is assigned, not copied, so the stage and the
            // overrider then share one list; if several overriders match, the last one wins.
            if (stageInfo.stage == currentStage && isInit)
            {
                foreach (TutorialStepOverrider overrider in overriderConfig)
                {
                    if (overrider.stageType != currentStage)
                        continue;
                    stageInfo.stepList = overrider.stepList;
                    stageInfo.InitStageData(MissionState.Uncompleted);
                }
            }
        }
        // Finally the current stage's first step is applied, so an item already bound to it shows
        // its hint or content panel right away.
        TutorialStageState stage;
        if(!stageDictionary.TryGetValue(currentStage,out stage))
            return;
        stage.currentStepInfo.ApplyStepCommand();
    }

    /// <summary>
    /// 完成条件教学节点.
    /// </summary>
    private void CompleteConditionTutorial(ITutorialItem childNode, bool force)
    {
        ConditionTutorialStageState state;
        if (!conditionStageDictionary.TryGetValue(childNode.ConditionStage, out state))
        {
            return;
        }
        if (state.currentStepInfo == null || state.currentStepInfo.stepType != childNode.Step)
        {
            return;
        }
        if (!force && !state.currentStepInfo.CheckConditionSatisfied())
        {
            if (enableDebug)
                Debug.LogFormat("{0}/{1} completed , but other condition not satisfied ", childNode.Stage, childNode.Step);
            return;
        }
        if (enableDebug)
            Debug.LogFormat("{0}/{1} completed ", childNode.Stage, childNode.Step);
        childNode.EnableTutorial = false;
        state.currentStepInfo.State = MissionState.Completed;
        if (state.currentStepInfo.savePoint)

        {
            GameStateManager localState = GameStateManager.Instance;
            SaveConditonTutorialState(state.currentStepInfo.ralateConditionStage);

        }
        state.MoveNextStep();
    }

    /// <summary>
    /// 注册条件教学环节教学节点.
    /// </summary>
    private bool RegisterConditionChildNode(ITutorialItem childNode)
    {
        ConditionTutorialStageState state;
        if (!conditionStageDictionary.TryGetValue(childNode.ConditionStage, out state))
        {
            return false;
        }
        ConditionTutorialStepItem stepItem = null;
        foreach (ConditionTutorialStepItem conditionTutorialStepItem in state.stepList)
        {
            if (conditionTutorialStepItem.State == MissionState.Completed
                 && conditionTutorialStepItem.stepType == childNode.Step)
            {
                return false;
            }
            if (conditionTutorialStepItem.stepType == childNode.Step
                && childNode.IsSameExtraCondition(conditionTutorialStepItem.extraValue))
            {
                stepItem = conditionTutorialStepItem;
                break;
            }
        }
        if (stepItem != null && stepItem.tutorialItem == null)
        {
            stepItem.tutorialItem = childNode;
            // The item is given its text, extra value and completion callback from the step
            // config, and its own tutorial view starts disabled until the refresh below enables
            // it.
            childNode.Content = GetTutorialContent(stepItem);
            childNode.EnableTutorial = false;
            childNode.ExtraConditionValue = stepItem.extraValue;
            childNode.CompleteFunction = stepItem.completeFunction;
            RefreshConditionTutorialState(childNode);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Answers whether a registration would bind without binding anything;
    /// RegisterTutorialChildNode returns this while it defers the real registration. Both branches
    /// repeat the matching rules of the real registration, taking the last matching step and
    /// rejecting an item when a completed step of the same type comes first or the step is already
    /// bound.
    /// </summary>
    private bool CheckRegisterSuccess(ITutorialItem childNode)
    {
        if (childNode.IsConditionTutorial)
        {
            ConditionTutorialStageState state;
            if (!conditionStageDictionary.TryGetValue(childNode.ConditionStage, out state))
            {
                return false;
            }
            ConditionTutorialStepItem stepItem = null;
            foreach (ConditionTutorialStepItem conditionTutorialStepItem in state.stepList)
            {
                if (conditionTutorialStepItem.State == MissionState.Completed
                    && conditionTutorialStepItem.stepType == childNode.Step)
                {
                    return false;
                }
                if (conditionTutorialStepItem.stepType == childNode.Step
                     && childNode.IsSameExtraCondition(conditionTutorialStepItem.extraValue))
                {
                    stepItem = conditionTutorialStepItem;
                }
            }
            if (stepItem != null && stepItem.tutorialItem == null)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        else
        {
            TutorialStageState stageState;
            if (!stageDictionary.TryGetValue(childNode.Stage, out stageState))
            {
                return false;
            }
            TutorialGuideStepItem stepItem = null;
            foreach (TutorialGuideStepItem guideStepItem in stageState.stepList)
            {
                if (guideStepItem.State == MissionState.Completed && guideStepItem.stepType == childNode.Step)
                {
                    return false;
                }
                if (guideStepItem.stepType == childNode.Step && childNode.IsSameExtraCondition(guideStepItem.extraValue))
                {
                    stepItem = guideStepItem;
                }
            }
            if (stepItem != null && stepItem.tutorialItem == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    /// <summary>
    /// Hides the content-area images by setting alpha to 0 while keeping their RGB. Restoring sets
    /// each image to the blocking mask's original color, not to the image's own earlier color.
    /// </summary>
    private void SetContentTransparent(bool flag)
    {
        foreach (var image in contentMasks)
        {
            if (flag)
            {
                Color color = image.color;
                color.a = 0;
                image.color = color;
            }
            else
            {
                image.color = originalMaskColor;
            }
        }
    }

    public void SetEnableInputMask(bool flag)
    {
        // inputMask may be left unassigned; Unity's bool check skips the call then.
        if (inputMask)
        {
            inputMask.SetActive(flag);
        }
    }

    /// <summary>
    /// 用覆盖教学配置替换原始数据.
    /// </summary>
    public void ReplaceWithOverrideConfig(ConditionTutorialStage stage)
    {
        // An override is skipped entirely once the stage's bit is already in the saved mask.
        if (CheckConditionStageStateComplete(stage))
        {
            return;
        }
        // Each overrider for this stage replaces the step list by reference, moves the cursor to
        // the first step and resets every step to Uncompleted. If the stage has no state in the
        // dictionary, the method stops.
        foreach (var overrider in conditionOverriderConfig)
        {
            if (overrider.conditionStage != stage)
                continue;
            ConditionTutorialStageState state;
            if (!conditionStageDictionary.TryGetValue(stage, out state))
            {
                return;
            }
            state.stepList = overrider.stepList;
            state.InitStageData();
            foreach (ConditionTutorialStepItem item in state.stepList)
            {
                item.State = MissionState.Uncompleted;
            }
        }
    }

    /// <summary>
    /// 检查是否开启了教学模式.
    /// </summary>
    public bool CheckTutorialEnabled()
    {
        if (disableForceTutorial)
        {
            return false;
        }
        int worldLevel = GameStateManager.Instance.StateMsg.UnlockedLevels - 1;
        foreach (UnlockSystemConfig systemConfig in unlockSystemData)
        {
            if (!CheckConditionStageStateComplete(systemConfig.systemType) && worldLevel >= systemConfig.targetLevel)
            {
                return true;
            }
            ConditionTutorialStageState stageState;
            if (!conditionStageDictionary.TryGetValue(systemConfig.relateCondition, out stageState))
            {
                continue;
            }
            if (!CheckConditionStageStateComplete(systemConfig.relateCondition) && worldLevel >= systemConfig.targetLevel)
            {
                return true;
            }
        }

        // Otherwise the early linear stages keep the tutorial on up to and including
        // ChallengeLevel2.
        if (currentStage <= GuideStageType.ChallengeLevel2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 刷新条件教学节点的状态.
    /// </summary>
    public void RefreshConditionTutorialState(ITutorialItem childNode)
    {
        ConditionTutorialStageState state;
        if (!conditionStageDictionary.TryGetValue(childNode.ConditionStage, out state))
        {
            return;
        }
        if (state.currentStepInfo == null ||
            state.currentStepInfo.stepType != childNode.Step)
        {
            return;
        }
        if (!childNode.IsSameExtraCondition(state.currentStepInfo.extraValue))
        {
            return;
        }
        if (state.currentStepInfo.CheckConditionSatisfied())
        {
            state.currentIndex += state.currentStepInfo.autoSkipCount;
            childNode.EnableTutorial = false;
            state.MoveNextStep();
        }
        else if (string.IsNullOrEmpty(childNode.Content) || state.currentStepInfo.disableContent)
        {
            childNode.EnableTutorial = true;
            if (childNode.DisableView)
            {
                CompleteTutorialStageState(childNode);
                childNode.EnableTutorial = false;
            }
        }
        else
        {
            EnableContentPanel(childNode);
        }
    }

    /// <summary>
    /// 刷新教学节点的状态.
    /// </summary>
    public void RefreshTutorialStageState(ITutorialItem childNode)
    {
        if (currentStage != childNode.Stage)
        {
            return;
        }
        TutorialStageState state;
        if (!stageDictionary.TryGetValue(currentStage, out state))
        {
            return;
        }
        if (state.currentStepInfo == null ||
            state.currentStepInfo.stepType != childNode.Step)
        {
            return;
        }
        if (!childNode.IsSameExtraCondition(state.currentStepInfo.extraValue))
        {
            return;
        }
        if (state.currentStepInfo.CheckConditionSatisfied())
        {
            // Marks the current step and the autoSkipCount steps after it as Completed before
            // moving on. For example, at index 2 with autoSkipCount 1, steps 2 and 3 are marked,
            // currentIndex becomes 3 and MoveNextStep starts searching at 4.
            for (int i = state.currentIndex; i <= state.currentIndex + state.currentStepInfo.autoSkipCount; i++)
            {
                state.stepList[i].State = MissionState.Completed;
            }
            state.currentIndex += state.currentStepInfo.autoSkipCount;
            childNode.EnableTutorial = false;
            state.MoveNextStep();
        }
        else if (string.IsNullOrEmpty(childNode.Content) || state.currentStepInfo.disableContent)
        {
            childNode.EnableTutorial = true;
        }
        else
        {
            EnableContentPanel(childNode);
        }
    }

    /// <summary>
    /// 开启文本消息板.
    /// </summary>
    public void EnableContentPanel(ITutorialItem tutorialItem)
    {
        // ContentPosition selects which of the three panels and texts are used. The item is
        // recorded as currentProcessingItem so that ExitNow can hand control back to it when the
        // panel closes.
        GameObject panel = null;
        Text text = null;
        skip.gameObject.SetActive(true);

        switch (tutorialItem.ContentPosition)
        {
            case ContentPosition.Buttom:
                panel = contentPanel;
                text = contentText;
                break;
            case ContentPosition.Center:
                panel = centerContent;
                text = centerContentText;
                break;
            case ContentPosition.Gacha:
                panel = gachaContent;
                text = gachaContentText;
                break;
            default:
                break;
        }
        currentProcessingItem = tutorialItem;
        panel.SetActive( true );
        text.text = currentProcessingItem.Content;
        // The hand and blocking mask are hidden while text is shown, so the panel itself carries
        // the step.
        hand.gameObject.SetActive(false);
        mask.gameObject.SetActive(false);
        skip.gameObject.SetActive(true);
        // The panel's first Animator in children, if any, receives the "Open" bool;
        // DelayExitContentPanel sets it false to play the close.
        Animator messagePanelAnimator = panel.GetComponentInChildren<Animator>();
        if (messagePanelAnimator)
        {
            messagePanelAnimator.SetBool("Open", true);
        }
        
        if (tutorialItem.EnableHightLight)
        {
            tutorialItem.EnableHightLight = true;
        }
        // The content images go transparent only for a TutorialItemBinder that has both
        // useTransparentMask and onlyContent set; any other item gets the normal color.
        TutorialItemBinder binder = tutorialItem as TutorialItemBinder;
        if (binder && binder.useTransparentMask && binder.onlyContent)
        {
            SetContentTransparent(true);
        }
        else
        {
            SetContentTransparent(false);
        }
    }

    /// <summary>
    /// Closes the panel that is showing: the bottom panel is checked first, then the center one,
    /// and the gacha panel is used when neither is active. Its close animation plays, and the
    /// coroutine hides everything after delayExitContentTime.
    /// </summary>
    public void DelayExitContentPanel()
    {
        GameObject panel = null;
        if (contentPanel.activeInHierarchy)
        {
            panel = contentPanel;
        }
        else
            if (centerContent.activeInHierarchy)
        {
            panel = centerContent;
        }
        else
        {
            panel = gachaContent;
        }
        
        Animator messagePanelAnimator = panel.GetComponentInChildren<Animator>();
        if (messagePanelAnimator)
        {
            messagePanelAnimator.SetBool("Open", false);
        }
        
        StopCoroutine(ExitContentPanel());
        StartCoroutine(ExitContentPanel());
    }

    public IEnumerator ExitContentPanel()
    {
        
        // WaitForSeconds uses scaled time, so the close delay stretches or stops with
        // Time.timeScale.
        yield return new WaitForSeconds(delayExitContentTime);
        ExitNow();
    }

    /// <summary>
    /// Hides all three panels, the skip button and the input mask at once, then returns control to
    /// the item that opened the panel.
    /// </summary>
    private void ExitNow()
    {
        contentPanel.gameObject.SetActive(false);
        centerContent.SetActive(false);
        gachaContent.SetActive(false);
        skip.gameObject.SetActive(false);
        SetEnableInputMask(false);
        if (currentProcessingItem != null)
        {
            ITutorialItem item = currentProcessingItem;
            // The field is cleared before completing the item, because completion can advance to a
            // step that opens a new panel and sets currentProcessingItem again; clearing
            // afterwards would drop that new value.
            currentProcessingItem = null;
            // A highlighted item just loses its highlight; otherwise its own tutorial view is
            // enabled after the text.
            if (item.EnableHightLight)
            {
                item.EnableHightLight = false;
            }
            else
            {
                item.EnableTutorial = true;
            }
            if (item.DisableView)
            {
                // DisableView items are completed with force, so their step finishes without
                // reaching targetValue.
                instance.CompleteTutorialStageState(item, true);
                item.EnableTutorial = false;
            }
        }
    }

    /// <summary>
    /// 保存指定的条件教学配置.
    /// </summary>
    public void SaveConditonTutorialState(ConditionTutorialStage stage)
    {
        // ORs the stage bit into the last mask the server confirmed and sends the result. For
        // example, a mask of 3 with a stage value of 8 sends 11. The local mask changes only when
        // the set reply succeeds.
        Debug.Log("Save stage info " + stage.ToString());
        uint flag = conditionTutorialFlag | (uint)stage;
        ClientService.Instance.ServerService.SetTriggerTutorialState(flag);
    }

    /// <summary>
    /// 检查曾经教学环节是否完成.
    /// </summary>
    public bool CheckSatgeStateComplete(GuideStageType stage)
    {
        // A stage counts as done only once currentStage has moved past it; the current stage
        // itself returns false.
        return currentStage > stage;
    }

    /// <summary>
    /// 检查关联条件教学是否完成.
    /// </summary>
    public bool CheckConditionStageStateComplete(ConditionTutorialStage stage)
    {
        // True when this stage's bit is present in the mask last received or confirmed by the
        // server.
        return (conditionTutorialFlag & (uint) stage) != 0;
    }

    /// <summary>
    /// 检查系统是否已解锁.
    /// </summary>
    public bool CheckIsUnlocked(ConditionTutorialStage stage)
    {
        // With forced tutorials disabled, every system counts as unlocked.
        if (disableForceTutorial)
            return true;
        int worldLevel =GameStateManager.Instance.StateMsg.UnlockedLevels - 1;
        
        // A system is unlocked if any entry for it has its bit saved or has reached its level. For
        // example, with 3 unlocked levels, worldLevel is 2 and targetLevel 2 qualifies. A stage
        // with no entry returns false.
        foreach (UnlockSystemConfig config in unlockSystemData)
        {
            if (config.systemType == stage && (conditionTutorialFlag & (uint)config.systemType) != 0)
            {
                return true;
            }

            if (config.systemType == stage && config.targetLevel <= worldLevel)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 检查和指定条件关联的系统即将解锁.
    /// </summary>
    public bool SystemWillUnlock(ConditionTutorialStage condition)
    {
        // True for a system whose bit is not yet saved when an entry for it has reached its level
        // or has been forced through ForceEnableCondition.
        int worldLevel = GameStateManager.Instance.StateMsg.UnlockedLevels - 1;
        foreach (UnlockSystemConfig config in unlockSystemData)
        {
            if (config.targetLevel <= worldLevel && config.systemType == condition && (conditionTutorialFlag & (uint)condition) == 0)
            {
                return true;
            }
            if (config.systemType == condition  && config.extraCondition
                 && (conditionTutorialFlag & (uint)condition) == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 强制开启解锁系统的某个额外条件.
    /// </summary>
    public void ForceEnableCondition( ConditionTutorialStage stage )
    {
        // Sets extraCondition on every entry for the system. The flag lives only in this object
        // and is not part of the saved mask.
        foreach (UnlockSystemConfig config in unlockSystemData)
        {
            if (config.systemType == stage)
            {
                config.extraCondition = true;
            }
        }
    }

    /// <summary>
    /// 获得解锁条件.
    /// </summary>
    public int GetUnlockCondition(ConditionTutorialStage stage)
    {
        // Returns the level of the first entry for the system, or 0 when none matches.
        foreach (UnlockSystemConfig config in unlockSystemData)
        {
            if (config.systemType == stage)
            {
                return config.targetLevel;
            }
        }

        return 0;
    }

    /// <summary>
    /// 保存解锁系统的信息.
    /// </summary>
    public ConditionTutorialStage SaveUnlockSystemInfo(int currentLevel)
    {
        return ConditionTutorialStage.None;
    }

    /// <summary>
    /// 初始化教学数据.
    /// </summary>
    public void Init()
    {
        SetupTutorialStageState();
        ClientService service = ClientService.Instance;
        service.ServerService.GetTutorialState();
        service.ServerService.GetTriggerTutorialState();
    }

    /// <summary>
    /// 教学专用摄像机和渲染专用摄像机参数的转换.
    /// </summary>
    /// <param name="position">转换前位置.</param>
    /// <param name="camera">教学摄像机.</param>
    /// <returns>参与渲染的摄像机的位置.</returns>
    public Vector3 TransformPosition(Vector3 position, Camera camera)
    {
        // Converts a point from another camera into the tutorial camera's space through screen
        // coordinates. The screen z is zeroed before unprojecting, and the result's z is then
        // replaced with distance so every tutorial object sits at the same depth.
        Vector3 screenPoint = camera.WorldToScreenPoint(position);
        screenPoint.z = 0;
        Vector3 worldPoint = renderCamera.ScreenToWorldPoint(screenPoint);
        worldPoint.z = distance;
        return worldPoint;
    }

    /// <summary>
    /// 设置教学遮罩是否透明.
    /// </summary>
    public void EnableTransparenMask(bool flag)
    {
        // Alpha 0 hides the mask while keeping its RGB; false restores the color captured in
        // Awake.
        if (flag)
        {
            Color color = mask.color;
            color.a = 0;
            mask.color = color;
        }
        else
        {
            mask.color = originalMaskColor;
        }
    }

    /// <summary>
    /// 设置手势显示.
    /// </summary>
    public void SetInputUnlockedHand(bool flag)
    {
        // Shows or hides only the hand; the mask is left as it is.
        hand.gameObject.SetActive(flag);
    }

    /// <summary>
    /// 禁用手势及遮罩.
    /// </summary>
    public void DisableHand()
    {
        hand.gameObject.SetActive(false);
        mask.gameObject.SetActive(false);
    }

    /// <summary>
    /// 不使用手垫，直接设置教学用节点.
    /// </summary>
    /// <param name="position">教学位置.</param>
    /// <param name="other">教学节点.</param>
    /// <param name="beforeContent">是否在文本框前显示.</param>
    /// <param name="updateSibling">是否调整节点顺序，保留特效节点之前显示.</param>
    public void SetPositionIgnoreHand(Vector3 position, Transform other, bool beforeContent = false,bool updateSibling = false)
    {
        // Only one moved object is tracked: its parent, local position and sibling index are saved
        // for ResetTurialObj, so a second call before a reset overwrites the saved values.
        tutorialObj = other;
        orginPosition = other.localPosition;
        orginParent = other.parent;
        orginIndex = other.GetSiblingIndex();
        other.SetParent(renderRoot);
        // Ordering changes only with updateSibling. beforeContent puts the object last under
        // renderRoot and then moves an active input mask above it; otherwise the object goes to
        // index 1, right after the first child.
        if(updateSibling)
        {
            if (beforeContent)
            {
                other.SetAsLastSibling();
                if (inputMask.activeInHierarchy)
                {
                    inputMask.transform.SetAsLastSibling();
                }
            }
            else
            {
                other.SetSiblingIndex(1);
            }
        }
        other.transform.position = position;
        other.transform.localScale = Vector3.one;
        // All descendants, inactive ones included, take renderRoot's layer so the tutorial camera
        // draws them. ResetTurialObj does not restore layers or scale.
        Transform[] children = other.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children)
        {
            child.gameObject.layer = renderRoot.gameObject.layer;
        }
    }

    /// <summary>
    /// 设置教学节点显示的坐标系和显示遮罩.
    /// </summary>
    /// <param name="position">教学位置.</param>
    /// <param name="other">教学节点.</param>
    public void SetPositionData(Vector3 position, Transform other )
    {
        tutorialObj = other;
        orginPosition = other.localPosition;
        orginParent = other.parent;
        orginIndex = other.GetSiblingIndex();
        other.SetParent(renderRoot);
        other.SetSiblingIndex(1);

        other.transform.position = position;
        other.transform.localScale = Vector3.one;
        Transform[] children = other.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children)
        {
            child.gameObject.layer = renderRoot.gameObject.layer;
        }

        hand.transform.position = position;
        // The hand and blocking mask are turned on together only when the hand is hidden, and the
        // skip button is shown either way.
        if (!hand.gameObject.activeInHierarchy)
        {
            hand.gameObject.SetActive(true);
            mask.gameObject.SetActive(true); 
        }
        skip.gameObject.SetActive(true);
    }

    /// <summary>
    /// 恢复教学节点的坐标系和父子关系.
    /// </summary>
    public void ResetTurialObj()
    {
        // Puts the saved object back at its old parent, local position and sibling index. The
        // reference is kept afterwards, so a later call applies the same values again.
        if (tutorialObj != null)
        {
            tutorialObj.SetParent(orginParent);
            tutorialObj.localPosition = orginPosition;
            tutorialObj.SetSiblingIndex(orginIndex);
        }
    }

    /// <summary>
    /// 游戏结束后，把教学环节提前到副本界面首次展示抽卡之前.
    /// </summary>
    public void ResetToLevelPanel()
    {
        TutorialStageState state;
        if (!stageDictionary.TryGetValue(currentStage, out state))
        {
            return;
        }
        if (state.currentStepInfo == null ||
            state.currentStepInfo.stepType != GuideStepType.ContinueChallenge)
        {
            return;
        }
        foreach (TutorialGuideStepItem tutorialGuideStepItem in state.stepList)
        {
            if (tutorialGuideStepItem.stepType != GuideStepType.ChallengeButton
                && tutorialGuideStepItem.stepType != GuideStepType.PlayIntroduce)
            {
                tutorialGuideStepItem.State = MissionState.Uncompleted;
            }
            else
            {
                tutorialGuideStepItem.State = MissionState.Completed;
            }
        }
        state.currentIndex = 2;
        state.currentStepInfo = state.stepList[state.currentIndex];
    }

    /// <summary>
    /// 游戏结束后，把教学环节提前到副本列表界面.
    /// </summary>
    public void ResetToLevelNodePanel()
    {
        TutorialStageState state;
        if (!stageDictionary.TryGetValue(currentStage, out state))
        {
            return;
        }
        if (state.currentStepInfo == null ||
            state.currentStepInfo.stepType != GuideStepType.ContinueChallenge)
        {
            return;
        }
        foreach (TutorialGuideStepItem tutorialGuideStepItem in state.stepList)
        {
            if (tutorialGuideStepItem.stepType != GuideStepType.ChallengeButton
                && tutorialGuideStepItem.stepType != GuideStepType.LevelNode
                && tutorialGuideStepItem.stepType != GuideStepType.PlayIntroduce)
            {
                tutorialGuideStepItem.State = MissionState.Uncompleted;
            }
            else
            {
                tutorialGuideStepItem.State = MissionState.Completed;
            }
        }
        state.currentIndex = 3;
        state.currentStepInfo = state.stepList[state.currentIndex];
    }

    /// <summary>
    /// 游戏结束后教学环节跳到进入副本列表.
    /// </summary>
    public void MoveToLevelNodePanel()
    {
        if (currentStage != GuideStageType.ChallengeLevel1)
        {
            return;
        }
        TutorialStageState state;
        if (!stageDictionary.TryGetValue(currentStage, out state))
        {
            return;
        }
        foreach (TutorialGuideStepItem tutorialGuideStepItem in state.stepList)
        {
            if (tutorialGuideStepItem.stepType == GuideStepType.ChallengeButton
                || tutorialGuideStepItem.stepType == GuideStepType.LevelNode
                || tutorialGuideStepItem.stepType == GuideStepType.PlayIntroduce)
            {
                tutorialGuideStepItem.State = MissionState.Completed;
            }
            else
            {
                tutorialGuideStepItem.State = MissionState.Uncompleted;
            }
        }
        state.currentIndex = 3;
        state.currentStepInfo = state.stepList[state.currentIndex];
    }

    /// <summary>
    /// 游戏结束后把教学环节拖回到进入游戏按钮.
    /// </summary>
    public void ResetToChallengeButton()
    {
        TutorialStageState state;
        if (!stageDictionary.TryGetValue(currentStage, out state))
        {
            return;
        }
        if (state.currentStepInfo == null ||
            state.currentStepInfo.stepType != GuideStepType.ContinueChallenge)
        {
            return;
        }
        foreach (TutorialGuideStepItem tutorialGuideStepItem in state.stepList)
        {
            if (tutorialGuideStepItem.stepType != GuideStepType.PlayIntroduce)
            {
                tutorialGuideStepItem.State = MissionState.Uncompleted;
            }
            else
            {
                tutorialGuideStepItem.State = MissionState.Completed;
            }
        }
        state.currentIndex = 1;
        state.currentStepInfo = state.stepList[state.currentIndex];
    }

    /// <summary>
    /// 强制完成挑战教学环节.
    /// </summary>
    public void ForceCompleteChallengeTutorial()
    {
        TutorialStageState state;
        if (!stageDictionary.TryGetValue(currentStage, out state))
        {
            return;
        }
        if (state.currentStepInfo == null ||
            (state.currentStepInfo.stepType != GuideStepType.ContinueChallenge &&
              state.currentStepInfo.stepType != GuideStepType.ChallengeButton ) )
        {
            return;
        }
        state.currentStepInfo.State = MissionState.Completed;
        if (state.State != MissionState.Completed)
        {
            state.MoveNextStep();
        }
        else
        {
            ClientService service = ClientService.Instance;
            service.ServerService.SetTutorialState((int)currentStage + 1);
        }
    }

    /// <summary>
    /// 完成教学节点.
    /// </summary>
    public void CompleteTutorialStageState(ITutorialItem childNode, bool force = false)
    {
        if (childNode.IsConditionTutorial)
        {
            CompleteConditionTutorial( childNode, force);
            return;
        }
        if (currentStage != childNode.Stage)
        {
            return;
        }
        TutorialStageState state;
        if (!stageDictionary.TryGetValue(currentStage, out state))
        {
            return;
        }
        if (state.currentStepInfo == null ||
            state.currentStepInfo.stepType != childNode.Step)        
        {
            return;
        }

        if (!force && !state.currentStepInfo.CheckConditionSatisfied())
        {
            if (enableDebug)
                Debug.LogFormat("{0}/{1} completed , but other condition not satisfied ", childNode.Stage, childNode.Step);
            return;
        }

        if (enableDebug)
            Debug.LogFormat("{0}/{1} completed ", childNode.Stage, childNode.Step);
        childNode.EnableTutorial = false;
        state.currentStepInfo.State = MissionState.Completed;
        StepImportance currentImportance = state.currentStepInfo.stepImportance;

        // MoveNextStep runs only while some step is still uncompleted; when all are done the
        // cursor stays on the step just completed.
        if (state.RealState != MissionState.Completed)
        {

            state.MoveNextStep();
        }      
        
        if (state.State == MissionState.Completed && currentImportance != StepImportance.Low)
        {
            ClientService service = ClientService.Instance;
            service.ServerService.SetTutorialState((int)currentStage + 1);
        }
        else if (state.currentStepInfo.stepImportance == StepImportance.Low
                 && state.RealState == MissionState.Completed)
        {
            currentStage++;
            RefreshTutorialData();
        }
    }

    /// <summary>
    /// 解除条件教学节点的绑定.
    /// </summary>
    public void UnRegisterConditionChildNode(ITutorialItem childNode)
    {
        ConditionTutorialStageState state;
        if (!conditionStageDictionary.TryGetValue(childNode.ConditionStage, out state))
        {
            return;
        }
        ConditionTutorialStepItem stepItem = null;
        foreach (ConditionTutorialStepItem conditionTutorialStepItem in state.stepList)
        {
            if (conditionTutorialStepItem.stepType == childNode.Step && conditionTutorialStepItem.tutorialItem == childNode)
            {
                stepItem = conditionTutorialStepItem;
            }
        }
        if (stepItem == null || stepItem.tutorialItem != childNode)
        {
            return;
        }
        stepItem.tutorialItem = null;
    }

    /// <summary>
    /// 注册教学节点.
    /// </summary>
    public bool RegisterTutorialChildNode(ITutorialItem childNode)
    {
        if (UnlockingSystem)
        {
            pendingRegisterActions.Enqueue(() => { RegisterTutorialChildNode(childNode);});
            return CheckRegisterSuccess(childNode);
        }
        if (childNode.IsConditionTutorial)
        {
            return RegisterConditionChildNode(childNode);
        }

        TutorialStageState state;
        if (!stageDictionary.TryGetValue(childNode.Stage, out state))
        {
            return false;
        }
        TutorialGuideStepItem stepItem = null;
        // The scan keeps the last step with the same type and extra value, but returns false as
        // soon as a completed step of that type comes first. A step with an item already bound is
        // not taken again.
        foreach (TutorialGuideStepItem guideStepItem in state.stepList)
        {
            if (guideStepItem.State == MissionState.Completed && guideStepItem.stepType == childNode.Step)
            {
                return false;
            }
            if (guideStepItem.stepType == childNode.Step && childNode.IsSameExtraCondition(guideStepItem.extraValue))
            {
                stepItem = guideStepItem;
            }
        }
        if (stepItem != null && stepItem.tutorialItem == null)
        {
            stepItem.tutorialItem = childNode;
            childNode.Content = GetTutorialContent(stepItem);
            childNode.EnableTutorial = false;
            childNode.ExtraConditionValue = stepItem.extraValue;
            childNode.CompleteFunction = stepItem.completeFunction;
            // After binding, the refresh decides whether the step is passed over at once, shown as
            // a highlight, or shown in a content panel.
            RefreshTutorialStageState(childNode);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 注销教学节点.
    /// </summary>
    public void UnRegisterTutorialChildNode(ITutorialItem childNode)
    {
        if (childNode.IsConditionTutorial)
        {
            UnRegisterConditionChildNode( childNode );
            return;
        }
        TutorialStageState state;
        if (!stageDictionary.TryGetValue(childNode.Stage, out state))
        {
            return;
        }
        TutorialGuideStepItem stepItem = null;
        foreach (TutorialGuideStepItem guideStepItem in state.stepList)
        {
            if (guideStepItem.stepType == childNode.Step && guideStepItem.tutorialItem == childNode)
            {
                stepItem = guideStepItem;
            }
        }
        if (stepItem == null || stepItem.tutorialItem != childNode)
        {
            return;
        }
        stepItem.tutorialItem = null;
    }

    /// <summary>
    /// 获得教学步骤的文本.
    /// </summary>
    public string GetTutorialContent(TutorialGuideStepItem item)
    {
        // Returns the configured text as stored; no lookup is done here.
        return item.content;
    }

    /// <summary>
    /// 获得条件教学步骤的文本.
    /// </summary>
    public string GetTutorialContent(ConditionTutorialStepItem item)
    {
        return item.content;
    }

    /// <summary>
    /// Inspector context-menu command that replaces tutorialConfigData with one empty stage per
    /// GuideStageType value, skipping None and MaxCount, so every configured step list is
    /// discarded.
    /// </summary>
    [ContextMenu("Init Stage List")]
    private void InitStageList()
    {
        var enums = Enum.GetValues(typeof (GuideStageType));
        tutorialConfigData = new List<TutorialStageState>();
        foreach (var value in enums)
        {
            if ((int)value == (int)GuideStageType.None || (int)value == (int)GuideStageType.MaxCount)
                continue;
            tutorialConfigData.Add(new TutorialStageState((GuideStageType)(int)value));
        }
    }

    static void OutputStage()
    {
        int value = 12101;
        Console.WriteLine(8192);
        value &= ~(1<<13);
        Console.Write(value.ToString());
    }

    /// <summary>
    /// 导出需要本地化的教学域.
    /// </summary>
    static void OutputTutorialKey()
    {
        // Prints one key per GuideStepType name with the "Tutorial." prefix, such as
        // "Tutorial.ChallengeButton". CharacterButton gets three keys with suffixes 1 to 3, for
        // example "Tutorial.CharacterButton1".
        StringBuilder builder = new StringBuilder();
        var values = Enum.GetNames(typeof (GuideStepType));
        foreach (var value in values)
        {
            if (value == GuideStepType.CharacterButton.ToString())
            {
                builder.AppendLine(string.Format("{0}{1}{2}", TutorialLoacalize, value,"1") );
                builder.AppendLine(string.Format("{0}{1}{2}", TutorialLoacalize, value, "2"));
                builder.AppendLine(string.Format("{0}{1}{2}", TutorialLoacalize, value, "3"));
            }
            else
            {
                builder.AppendLine(string.Format("{0}{1}", TutorialLoacalize, value));
            }
        }
        Console.Write(builder.ToString());
    }

    /// <summary>
    /// 跳过教学事件.
    /// </summary>
    private void SkipTutorialGuide()
    {
        // Handler for the skip button. The current item's tutorial view is switched off first.
        if (CurrentItem != null)
        {
            CurrentItem.EnableTutorial = false;
        }
        // An unfinished linear stage is run to the end by completing the cursor step and advancing
        // until the cursor passes the last step. The server is then asked for the next stage, and
        // currentStage is advanced locally as well.
        if (!CheckSatgeStateComplete(currentStage) && currentStage != GuideStageType.MaxCount)
        {
            TutorialStageState state = stageDictionary[currentStage];
            while (state.currentIndex < state.stepList.Count)
            {
                state.currentStepInfo.State = MissionState.Completed;
                state.MoveNextStep();
            }
            ClientService service = ClientService.Instance;
            service.ServerService.SetTutorialState((int)currentStage + 1);
            currentStage++;      
        }
        // If the current item belongs to a condition stage whose bit is not saved, its remaining
        // steps are completed the same way, with each save-point step sending its bit to the
        // server.
        if (CurrentItem != null && CurrentItem.IsConditionTutorial
            && !CheckConditionStageStateComplete(CurrentItem.ConditionStage))
        {
            ConditionTutorialStageState state = conditionStageDictionary[CurrentItem.ConditionStage];
            while (state.currentIndex < state.stepList.Count)
            {
                state.currentStepInfo.State = MissionState.Completed;
                if (state.currentStepInfo.savePoint)
                {
                    GameStateManager localState = GameStateManager.Instance;
                    SaveConditonTutorialState(state.currentStepInfo.ralateConditionStage);
                }               
                state.MoveNextStep();
            }
        }
        // Advancing can apply later steps and open content panels, so ExitNow runs last to close
        // them and hand control back to the recorded item.
        ExitNow();
    }

    /// <summary>
    /// 基本的教学配置单元.
    /// </summary>
    [Serializable]
    public class TutorialGuideStepItem
    {
        /// <summary>
        /// 教学环节类型.
        /// </summary>
        public GuideStepType stepType;

        /// <summary>
        /// 教学内容.
        /// </summary>
        public string content;

        /// <summary>
        /// 通过条件达标指数.
        /// </summary>
        public int targetValue;

        /// <summary>
        /// 额外的条件指标.
        /// </summary>
        public int extraValue;

        /// <summary>
        /// 完成引导后调用的函数.
        /// </summary>
        public KPICompleteFunction completeFunction;

        /// <summary>
        /// 如果当前条件已满足，自动跳过的元素数量.
        /// </summary>
        public int autoSkipCount;

        /// <summary>
        /// 是否禁用文本框内容.
        /// </summary>
        public bool disableContent;

        /// <summary>
        /// 教学步骤的重要性.
        /// </summary>
        public StepImportance stepImportance;

        /// <summary>
        /// 教学步骤绑定的节点.
        /// </summary>
        public ITutorialItem tutorialItem;


        /// <summary>
        /// 教学步骤状态.
        /// </summary>
        internal MissionState State;

        /// <summary>
        /// 执行当前引导.
        /// </summary>
        public void ApplyStepCommand()
        {
            // Nothing happens until an item is bound. Without text, or with content disabled, the
            // item's own highlight is used, and a DisableView item completes straight away;
            // otherwise the content panel opens.
            if (tutorialItem == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(tutorialItem.Content) || disableContent)
            {
                tutorialItem.EnableTutorial = true;
                if (tutorialItem.DisableView)
                {
                    instance.CompleteTutorialStageState(tutorialItem);
                    tutorialItem.EnableTutorial = false;
                }
            }
            else
            {
                instance.EnableContentPanel(tutorialItem);
            }
        }

        /// <summary>
        /// 检查条件是否已达成.
        /// </summary>
        public bool CheckConditionSatisfied()
        {
            // An unbound step is never satisfied, so the stage waits for an item to register.
            // Otherwise the item's CurrentValue must reach targetValue: a target of 3 is met by a
            // value of 3 but not 2.
            if (tutorialItem == null)
            {
                return false;
            }
            if (tutorialItem.CurrentValue < targetValue)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// 条件教学单元.
    /// </summary>
    [Serializable]
    public class ConditionTutorialStepItem
    {
        /// <summary>
        /// 教学步骤类型.
        /// </summary>
        public GuideStepType stepType;

        /// <summary>
        /// 教学环节.
        /// </summary>
        public ConditionTutorialStage ralateConditionStage;

        /// <summary>
        /// 教学步骤的内容.
        /// </summary>
        public string content;

        /// <summary>
        /// 条件指标.
        /// </summary>
        public int targetValue;

        /// <summary>
        /// 额外的条件指标.
        /// </summary>
        public int extraValue;

        /// <summary>
        /// 达成指标调用的函数指针持有者.
        /// </summary>
        public KPICompleteFunction completeFunction;

        /// <summary>
        /// 跳过步骤数.
        /// </summary>
        public int autoSkipCount;

        /// <summary>
        /// 是否自动前进.
        /// </summary>
        [Header("Only content must set to be true")]        
        public bool autoMoveNext;

        /// <summary>
        /// 是否保存进度.
        /// </summary>
        public bool savePoint;

        /// <summary>
        /// 是否关闭消息板.
        /// </summary>
        public bool disableContent;

        /// <summary>
        /// 教学步骤重要性.
        /// </summary>
        public StepImportance stepImportance;

        /// <summary>
        /// 绑定的教学节点.
        /// </summary>
        public ITutorialItem tutorialItem;

        /// <summary>
        /// 教学环节是否已完成.
        /// </summary>
        internal MissionState State;

        /// <summary>
        /// 执行当前引导环节.
        /// </summary>
        public void ApplyStepCommand()
        {
            // Same display decision as the linear step's ApplyStepCommand, applied through the
            // shared instance.
            if (tutorialItem == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(tutorialItem.Content) || disableContent)
            {
                tutorialItem.EnableTutorial = true;
                if (tutorialItem.DisableView)
                {
                    instance.CompleteTutorialStageState(tutorialItem);
                    tutorialItem.EnableTutorial = false;
                }
            }
            else
            {
                instance.EnableContentPanel(tutorialItem);
            }
        }

        /// <summary>
        /// 检查条件是否已达标.
        /// </summary>
        public bool CheckConditionSatisfied()
        {
            // Same rule as the linear step: it requires a bound item whose CurrentValue is at
            // least targetValue.
            if (tutorialItem == null)
            {
                return false;
            }
            if (tutorialItem.CurrentValue < targetValue)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// 条件教学状态.
    /// </summary>
    [Serializable]
    public class ConditionTutorialStageState
    {

        /// <summary>
        /// 当前教学阶段的条件.
        /// </summary>
        public ConditionTutorialStage stage;

        /// <summary>
        /// 教学步骤列表.
        /// </summary>
        public List<ConditionTutorialStepItem> stepList;

        /// <summary>
        /// 当前教学环节.
        /// </summary>
        internal ConditionTutorialStepItem currentStepInfo;

        /// <summary>
        /// 当前环节索引.
        /// </summary>
        internal int currentIndex;

        /// <summary>
        /// Both constructors create an empty step list, so states built in code never hold a null
        /// list.
        /// </summary>
        public ConditionTutorialStageState()
        {
            stepList = new List<ConditionTutorialStepItem>();
        }

        public ConditionTutorialStageState(ConditionTutorialStage stageType)
        {
            stepList = new List<ConditionTutorialStepItem>();
            stage = stageType;
        }

        /// <summary>
        /// 初始化教学步骤.
        /// </summary>
        public void InitStageData()
        {
            // Only moves the cursor to the first step; step states are not touched. An empty list
            // leaves the cursor as it was.
            if (stepList.Count == 0)
            {
                return;
            }
            currentIndex = 0;
            currentStepInfo = stepList[0];
        }

        public void MoveNextStep()
        {
            // autoMoveNext is read from the step being left, before the cursor moves. The loop
            // skips steps whose State is Completed and sets the cursor to null past the end; it
            // does not check values.
            bool autoMove = currentStepInfo != null ? currentStepInfo.autoMoveNext : false;
            while ( true )
            {
                currentIndex++;
                if (currentIndex >= stepList.Count)
                {
                    currentStepInfo = null;
                    break;
                }
                currentStepInfo = stepList[currentIndex];
                if (currentStepInfo.State == MissionState.Uncompleted)
                {
                    break;
                }
            }
            // With auto move, the newly current step is shown right away, but only if an item is
            // bound to it and that item matches the step's extra value.
            if (currentStepInfo != null && autoMove)
            {
                ITutorialItem item = currentStepInfo.tutorialItem;
                if (item == null)
                {
                    return;
                }
                if (!item.IsSameExtraCondition(currentStepInfo.extraValue))
                {
                    return;
                }
                if (string.IsNullOrEmpty(item.Content) || currentStepInfo.disableContent)
                {
                    item.EnableTutorial = true;
                    if (item.DisableView)
                    {
                        instance.CompleteTutorialStageState(item);
                        item.EnableTutorial = false;
                    }
                }
                else
                {
                    instance.EnableContentPanel(item);
                }
            }
        }

        /// <summary>
        /// 教学环节是否已完成.
        /// </summary>
        public MissionState State
        {
            get
            {
                // Steps are scanned in order and the first uncompleted step decides the result: a
                // Low step makes the stage count as completed, anything else as uncompleted. For
                // example, [Completed, Uncompleted Low, Uncompleted High] gives Completed.
                foreach (ConditionTutorialStepItem stepItem in stepList)
                {
                    if (stepItem.State == MissionState.Uncompleted && stepItem.stepImportance == StepImportance.Low)
                    {
                        return MissionState.Completed;
                    }
                    if (stepItem.State == MissionState.Uncompleted)
                    {
                        return MissionState.Uncompleted;
                    }
                }
                return MissionState.Completed;
            }
        }

        /// <summary>
        /// 是否真正完成.
        /// </summary>
        public MissionState RealState
        {
            // Ignores importance: Completed only when every step is Completed, including an empty
            // list.
            get
            {
                foreach (ConditionTutorialStepItem stepItem in stepList)
                {
                    if (stepItem.State == MissionState.Uncompleted)
                    {
                        return MissionState.Uncompleted;
                    }
                }
                return MissionState.Completed;
            }
        }
    }

    /// <summary>
    /// Linear stage: an ordered step list with a cursor. Its steps are chosen by their condition
    /// values, while condition stages choose by State.
    /// </summary>
    [Serializable]
    public class TutorialStageState
    {
        /// <summary>
        /// 教学环节流程.
        /// </summary>
        public GuideStageType stage;

        /// <summary>
        /// 教学步骤列表.
        /// </summary>
        public List<TutorialGuideStepItem> stepList;

        /// <summary>
        /// 当前环节信息.
        /// </summary>
        internal TutorialGuideStepItem currentStepInfo;

        /// <summary>
        /// 当前环节编号.
        /// </summary>
        internal int currentIndex;

        public TutorialStageState()
        {
            stepList = new List<TutorialGuideStepItem>();
        }

        public TutorialStageState(GuideStageType stageType)
        {
            stepList = new List<TutorialGuideStepItem>();
            stage = stageType;
        }

        /// <summary>
        /// 初始化教学步骤.
        /// </summary>
        /// <param name="completeState">步骤的初始状态.</param>
        public void InitStageData(MissionState completeState)
        {
            // Unlike the condition version, this sets every step to the given state as well as
            // moving the cursor to the first step. An empty list leaves everything as it was.
            if (stepList.Count == 0)
            {
                return;
            }
            currentIndex = 0;
            currentStepInfo = stepList[0];
            foreach (TutorialGuideStepItem item in stepList)
            {
                item.State = completeState;
            }
        }

        /// <summary>
        /// Advances to the first step whose value is not yet reached and applies it. A step already
        /// satisfied is marked Completed together with the autoSkipCount steps after it, and the
        /// search continues. For example, from index 0, if step 1 is satisfied with autoSkipCount
        /// 1, steps 1 and 2 are marked, the index becomes 2 and the next pass checks step 3.
        /// </summary>
        public void MoveNextStep()
        {
            while (true)
            {
                currentIndex++;
                // Running past the last step leaves the cursor null; callers check for null before
                // reading the current step.
                if (currentIndex >= stepList.Count)
                {
                    currentStepInfo = null;
                    break;
                }
                currentStepInfo = stepList[currentIndex];
                if (currentStepInfo.CheckConditionSatisfied())
                {
                    for (int i = currentIndex; i <= currentIndex +currentStepInfo.autoSkipCount; i++)
                    {
                        stepList[i].State = MissionState.Completed;
                    }
                    currentIndex += currentStepInfo.autoSkipCount;
                    continue;
                }
                currentStepInfo.ApplyStepCommand();
                break;
            }
        }

        /// <summary>
        /// 教学环节是否已完成.
        /// </summary>
        public MissionState State
        {
            get
            {
                // Same first-uncompleted-step rule as the condition stage: a leading pending Low
                // step makes the stage count as completed.
                foreach (TutorialGuideStepItem stepItem in stepList)
                {
                    if (stepItem.State == MissionState.Uncompleted && stepItem.stepImportance == StepImportance.Low)
                    {
                        return MissionState.Completed;
                    }
                    if (stepItem.State == MissionState.Uncompleted)
                    {
                        return MissionState.Uncompleted;
                    }
                }
                return MissionState.Completed;
            }
        }

        /// <summary>
        /// 是否真正完成.
        /// </summary>
        public MissionState RealState
        {
            get
            {
                // Completed only when no step is pending, whatever its importance.
                foreach (TutorialGuideStepItem stepItem in stepList)
                {
                    if (stepItem.State == MissionState.Uncompleted)
                    {
                        return MissionState.Uncompleted;
                    }
                }
                return MissionState.Completed;
            }
        }
    }

    /// <summary>
    /// 解锁系统配置.
    /// </summary>
    [Serializable]
    public class UnlockSystemConfig
    {

        /// <summary>
        /// 系统类型.
        /// </summary>
        public ConditionTutorialStage systemType;

        /// <summary>
        /// 关联的教学类型.
        /// </summary>
        public ConditionTutorialStage relateCondition;

        /// <summary>
        /// 解锁等级.
        /// </summary>
        public int targetLevel;

        /// <summary>
        /// 判断是否已解锁.
        /// </summary>
        internal bool unlocked;

        /// <summary>
        /// 是否备用条件.
        /// </summary>
        internal bool extraCondition;
    }

    /// <summary>
    /// 教学步骤覆盖配置.
    /// </summary>
    [Serializable]
    public class TutorialStepOverrider
    {

        /// <summary>
        /// 教学阶段.
        /// </summary>
        public GuideStageType stageType;

        /// <summary>
        /// 覆盖的配置项.
        /// </summary>
        public List<TutorialGuideStepItem> stepList;
    }

    /// <summary>
    /// 条件教学覆盖配置.
    /// </summary>
    [Serializable]
    public class ConditionTutorialOverrider
    {

        /// <summary>
        /// 条件教学类型.
        /// </summary>
        public ConditionTutorialStage conditionStage;

        /// <summary>
        /// 覆盖的教学配置列表.
        /// </summary>
        public List<ConditionTutorialStepItem> stepList;
    }
}
