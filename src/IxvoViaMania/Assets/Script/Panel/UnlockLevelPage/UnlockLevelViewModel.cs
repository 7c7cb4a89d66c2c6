/*
 * Drives the chapter-unlock message box: it decides whether a locked chapter should be offered for
 * a paid unlock, keeps that chapter and its unlock Payment, and exposes the icon and price for
 * binding. Both UnlockLevelNode overloads go through CheckChapterNeedUnlock; the page overload
 * also opens the box, while the level overload only prepares the data and returns true.
 * UnlockCommand sends the stored chapter ID to the server, and a successful reply closes the box.
 * PayIcon, PayCount and NeedStarCount read fields set only by a successful UnlockLevelNode call.
 */
using Gravity.DataBinding;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Gravity.IxvoVia;

/// <summary>
/// 关卡解锁界面的模型
/// </summary>
public class UnlockLevelViewModel : BindableMonoBehaviour
{

    /// <summary>
    /// 支付的图标
    /// </summary>
    public string PayIcon
    {
        get { return PlayerCharacter.ConvertMoneyTypeToIconName(paymentData.Currency); }
    }

    /// <summary>
    /// 支付价格
    /// </summary>
    public int PayCount
    {
        // Price per missing star times the missing count. For example, a price of 10 with 3 stars
        // missing gives 30.
        get { return paymentData.Price * NeedStarCount; }
    }

    Payment paymentData;

    /// <summary>
    /// 需要的星星数
    /// </summary>
    public int NeedStarCount
    {
        get
        {
            GameStateManager gameStateManager = GameStateManager.Instance;
            int hasStarCount = gameStateManager.StateMsg.LevelStarAmount;
            LevelChapterData levelChapterData = chapterData.NestLevelChapterData;
            // Missing stars. For example, UnlockStarNumber 30 with 24 owned gives 6. The value can
            // be zero or negative, but CheckChapterNeedUnlock only passes when it is positive.
            int needStarCount = levelChapterData.UnlockStarNumber - hasStarCount;
            return needStarCount;
        }
    }


    /// <summary>
    /// 关卡数据
    /// </summary>
    PageNodeInfo chapterData;

    //解锁关卡按钮的命令
    public ICommand UnlockCommand { get; private set; }
    //关闭按钮的命令
    public ICommand CloseCommand { get; private set; }

    private const string BindName = "UnlockLevelViewModel";
    private const string MessageBoxName = "UnlockLevelMessageBox";
    void Start()
    {
        UnlockCommand = new RelayCommand(UnlockLevelChapter);
        CloseCommand = new RelayCommand(ExitMessagebox);
        if (BindingManager.Instance != null)
            BindingManager.Instance.AddSource(this, BindName);
        if (ClientService.Instance != null)
            ClientService.Instance.ReplyUnlockLevelChapterEvent += OnReplyUnlockLevelChapterEvent;
    }

    void OnDestroy()
    {
        if (ClientService.Instance != null)
            ClientService.Instance.ReplyUnlockLevelChapterEvent -= OnReplyUnlockLevelChapterEvent;
        if (BindingManager.Instance != null)
            BindingManager.Instance.RemoveSource(this);
    }

    /// <summary>
    /// 检查章节是否需要解锁
    /// </summary>
    /// <param name="nodePage"></param>
    /// <returns></returns>
    public bool CheckChapterNeedUnlock(PageNodeInfo nodePage)
    {
        // Each early false means no paid unlock is offered: no page, chapter already unlocked,
        // chapter already reached by UnlockedLevelChapters, or enough stars already owned.
        if (nodePage == null)
            return false;
        //已解锁
        if (nodePage.IsLevelChapterUnlock)
            return false;
        GameStateManager gameStateManager = GameStateManager.Instance;
        StateMessage stateMessage = gameStateManager.StateMsg;
        //是否章节可解锁
        if (stateMessage.UnlockedLevelChapters >= nodePage.ChapterID)
            return false;
        //星星数已经足够
        if (nodePage.NestLevelChapterData.UnlockStarNumber <= gameStateManager.StateMsg.LevelStarAmount)
            return false;
        //所解关卡是否符合解锁要求
        int needLevelCount = Mathf.Min(nodePage.NestLevelChapterData.levelIDs.ToArray());
        needLevelCount = Mathf.Max(needLevelCount - 1, 1);
        //前一个关卡都没有解锁
        if (stateMessage.UnlockedLevels < needLevelCount)
            return false;
        LevelState mostLevelState = null;
        // When that preceding level is exactly the furthest unlocked one, it must have a recorded
        // state with at least one star. If later levels are already unlocked, no star check is
        // made.
        if (stateMessage.UnlockedLevels == needLevelCount)
        {
            if (!stateMessage.LevelStates.TryGetValue(needLevelCount, out mostLevelState))
                return false;
            if (mostLevelState.BestStarLevel == LevelStarNumber.None)
                return false;
        }
        return true;
    }

    /// <summary>
    /// 解锁关卡界面
    /// </summary>
    /// <param name="nodePage"></param>
    public void UnlockLevelNode(PageNodeInfo nodePage)
    {
        bool isNeedUnlock = CheckChapterNeedUnlock(nodePage);
        if (!isNeedUnlock)
            return;    
        //需到解锁数据
        chapterData = nodePage;
        paymentData = chapterData.NestLevelChapterData.UnlockPayment;
        // The three bound values are computed and have no setters, so a single notify-all
        // refreshes them after the new chapter and payment are stored.
        NotifyAllPropertiesChanged();
        MessageBoxManager.Instance.Open(MessageBoxName);
    }

    /// <summary>
    /// 判断结点是否解锁
    /// </summary>
    /// <param name="levelNode"></param>
    /// <returns></returns>
    public bool UnlockLevelNode(LevelNodeInfo levelNode)
    {
        if (levelNode == null)
            return false;
        //没有锁定直接返回
        if (!levelNode.IsLock)
            return false;
        Dictionary<int, PageNodeInfo> dictionary = GameStateManager.Instance.PageNodeDic;
        StateMessage stateMessage = GameStateManager.Instance.StateMsg;
        //获得章节数据
        int chapterID = levelNode.NestLevelData.ChapterID;
        PageNodeInfo nodePage = null;
        // A chapter that is missing from PageNodeDic is reported as not needing an unlock.
        if (!dictionary.TryGetValue(chapterID, out nodePage))
            return false;
        bool needUnlock = CheckChapterNeedUnlock(nodePage);
        if (!needUnlock)
            return false;
        //需到解锁数据
        chapterData = nodePage;
        paymentData = chapterData.NestLevelChapterData.UnlockPayment;
        NotifyAllPropertiesChanged();
        return true;
            

    }
    //解锁章节
    private void UnlockLevelChapter()
    {
        // Uses the chapter stored by the last successful UnlockLevelNode call.
        ClientService.Instance.ServerService.UnlockLevelChapter(chapterData.ChapterID);
    }

    //退出此消息框窗
    private void ExitMessagebox()
    {
        MessageBoxManager.Instance.Close(MessageBoxName, true);
    }

    //解锁章节的返回命令
    private void OnReplyUnlockLevelChapterEvent(LevelResult result, int chapterID)
    {
        // On any other result the box stays open.
        if (result == LevelResult.Success)
            ExitMessagebox();
    }
}
