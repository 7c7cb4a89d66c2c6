/*
 * Runs the mailbox message box as a bindable view model over the mail state held by
 * GameStateManager. Start caches the network client and state manager, creates the reward list and
 * commands, and registers each mail with the red point utility. It then adds itself as a binding
 * source, and adds GameStateManager too when no source of that name exists yet. Replies to
 * read-mail requests refresh the selected mail's bindings and rewards and open the detail box for
 * rich text. Replies to reward claims show the rewards, refresh the counts and close the detail
 * box. OnDestroy removes the subscriptions and sources, removing GameStateManager only if this
 * instance added it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class MailBoxViewModel : BindableMonoBehaviour
{
    #region 字段

    /// <summary>
    ///  绑定名称来注册和注销绑定源。
    /// </summary>
    private const string BindingName = "MailBoxViewModel";

    /// <summary>
    /// 指示现在的容器是空的
    /// </summary>
    private bool isEmpty;

    /// <summary>
    /// 是否有未读的邮件
    /// </summary>
    private bool isHaveUnreadMail;

    /// <summary>
    /// True only when Start added GameStateManager as a binding source, so OnDestroy removes just
    /// what this instance added.
    /// </summary>
    private bool addedStateSource;

    /// <summary>
    /// 邮件的奖励
    /// </summary>
    private ObservableList<RewardItemModel> rewardItemList;

    /// <summary>
    /// Both references are cached in Start; the properties below dereference gsm on every read.
    /// </summary>
    private ClientNetworkService client;

    private GameStateManager gsm;

    #endregion

    #region 构造函数

    public MailBoxViewModel()
    {
    }

    #endregion

    #region 属性

    /// <summary>
    /// 邮件的奖励
    /// </summary>
    public ObservableList<RewardItemModel> RewardItemList
    {
        get
        {
            return rewardItemList;
        }
        set
        {
            SetProperty<ObservableList<RewardItemModel>>(ref rewardItemList, value, "RewardItemList");
        }
    }

    /// <summary>
    /// 选择的邮件的标题
    /// </summary>
    public string SelectedMailTitle
    {
        // The selected-mail properties are computed on each read; client_ReplyReadMailEvent raises
        // their change notifications after a mail is read.
        get { return gsm.SelectedMailItem.Title; }
    }

    /// <summary>
    /// 选择的邮件的内容
    /// </summary>
    public string SelectedMailContent
    {
        get { return gsm.SelectedMailItem.Description; }
    }

    /// <summary>
    /// 指示是否能够领取奖励
    /// </summary>
    public bool CanGetAward
    {
        get { return gsm.SelectedMailItem.CanClaim; }
    }

    /// <summary>
    /// 指示是否有奖励
    /// </summary>
    public bool IsHaveReward
    {
        get
        {
            // True when the selected mail carries at least one reward item.
            return gsm.SelectedMailItem.RewardItemList.Count > 0;
        }
    }

    /// <summary>
    /// 指示现在的容器是空的
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            return isEmpty;
        }
        set
        {
            SetProperty<bool>(ref isEmpty, value, "IsEmpty");
        }
    }

    /// <summary>
    /// 是否有未读的邮件
    /// </summary>
    public bool IsHaveUnreadMail
    {
        get
        {
            return isHaveUnreadMail;
        }
        set
        {
            SetProperty<bool>(ref isHaveUnreadMail, value, "IsHaveUnreadMail");
        }
    }

    /// <summary>
    /// 系统邮件数量
    /// </summary>
    public string SystemMailCount
    {
        get
        {
            // Count shown against a fixed 30, for example 12 system mails give "12/30".
            return string.Format("{0}/{1}", gsm.SystemMailItemList.Count, 30);
        }
    }

    /// <summary>
    /// 玩家邮件数量
    /// </summary>
    public string UserMailCount
    {
        get
        {
            return string.Format("{0}/{1}", gsm.UserMailItemList.Count, 30);
        }
    }
    #endregion


    #region Command
    /// <summary>
    /// 退出阅读邮件的命令
    /// </summary>
    public ICommand ExitReadMailCommand { get; private set; }

    /// <summary>
    /// 领取奖励的命令
    /// </summary>
    public ICommand GetAwardCommand { get; private set; }

    /// <summary>
    /// 关闭的命令
    /// </summary>
    public ICommand CloseCommand { get; private set; }
    #endregion

    #region Unity Component

    private void Start()
    {
        client = ClientNetworkService.Instance;
        gsm = GameStateManager.Instance;

        RewardItemList = new ObservableList<RewardItemModel>();
        ExitReadMailCommand = new RelayCommand(ExitReadMailAction, null);
        GetAwardCommand = new RelayCommand(GetAwardAction, null);

        CloseCommand = new RelayCommand(ExitMailBoxAction, null);

        // Red point items are registered before the bindings and event handlers are set up.
        LoadData();

        BindingManager bm = BindingManager.Instance;
        if (bm != null)
        {
            bm.AddSource(this, BindingName);
            // GameStateManager is added only when no source named "GameStateManager" exists, and
            // addedStateSource records that this instance did it.
            if (bm.GetSource("GameStateManager") == null)
            {
                bm.AddSource(GameStateManager.Instance, "GameStateManager");
                addedStateSource = true;
            }
        }

        if (client != null)
        {
            // Read replies come from ClientNetworkService, while claim replies come from
            // ClientService.
            client.ReplyReadMailEvent += new Action<MailResult, int>(client_ReplyReadMailEvent);
        }
        ClientService.Instance.ReplyClaimMailRewardEvent += new Action<MailResult,RewardReplyMessage>(client_ReplyClaimMailRewardEvent);

        CheckContentEmpty();
    }

    private void OnDestroy()
    {
        BindingManager bm = BindingManager.Instance;
        if (bm != null)
        {
            bm.RemoveSource(this);

            if (addedStateSource && GameStateManager.Instance != null)
            {
                bm.RemoveSource(GameStateManager.Instance);
            }
        }

        if (client != null)
        {
            // A new delegate over the same method and target compares equal, so this removes the
            // handler added in Start.
            client.ReplyReadMailEvent -= new Action<MailResult, int>(client_ReplyReadMailEvent);
        }
        if (ClientService.Instance != null)
        {
            ClientService.Instance.ReplyClaimMailRewardEvent -= new Action<MailResult, RewardReplyMessage>(client_ReplyClaimMailRewardEvent);
        }
    }

    /// <summary>
    /// Refreshes the empty and unread flags from the current system mail count.
    /// </summary>
    void EnterPanel()
    {
        CheckContentEmpty();
    }

    void ExitPanel()
    {

    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Leaving the mail detail sends ClaimMailReward for the selected mail's ID, when one is
    /// selected, and then closes the detail box.
    /// </summary>
    private void ExitReadMailAction()
    {
        PlayExitAudio();
        if (gsm.SelectedMailItem != null)
        {
            ClientService.Instance.ServerService.ClaimMailReward(gsm.SelectedMailItem.NestMailMsg.MailID);
        }
        MessageBoxManager.Instance.Close("MailInfoMessageBox", true);
    }

    private void ExitMailBoxAction()
    {
        PlayExitAudio();
        MessageBoxManager.Instance.Close("MailBoxMessageBox", true);
    }

    /// <summary>
    /// Runs the selected mail's own claim command only when a mail is selected and it can be
    /// claimed.
    /// </summary>
    private void GetAwardAction()
    {
        PlayConfirmAudio();
        if (gsm.SelectedMailItem != null && gsm.SelectedMailItem.CanClaim)
        {
            gsm.SelectedMailItem.ClaimRewardCommand.Execute();
        }
    }

    /// <summary>
    /// Returns false when no mail is selected; otherwise returns the mail's CanClaim value.
    /// </summary>
    private bool CheckCanGetAward()
    {
        if (gsm.SelectedMailItem == null)
        {
            return false;
        }
        else
        {
            return gsm.SelectedMailItem.CanClaim;
        }
    }

    /// <summary>
    /// 用来检测当前是否无邮件可拿取
    /// </summary>
    private void CheckContentEmpty()
    {
        // Both flags follow the system mail count only: 0 mails give IsEmpty true and
        // IsHaveUnreadMail false, while 3 mails give the reverse. User mails are not counted.
        IsEmpty = gsm.SystemMailItemList.Count < 1;
        IsHaveUnreadMail = gsm.SystemMailItemList.Count > 0;
    }

    #endregion

    #region 事件

    /// <summary>
    /// 查看邮件
    /// </summary>
    private void client_ReplyReadMailEvent(MailResult result, int mailID)
    {
        // Only a successful reply updates anything; a failed reply is ignored.
        if (result == MailResult.Success)
        {
            NotifyPropertyChanged("CanGetAward");
            NotifyPropertyChanged("SelectedMailTitle");
            NotifyPropertyChanged("SelectedMailContent");
            // Cleared before refilling, so rewards from a previously read mail do not stay in the
            // list.
            RewardItemList.Clear();
            if (gsm.SelectedMailItem.RewardItemList != null)
            {
                RewardItemList.AddRange(gsm.SelectedMailItem.RewardItemList);
            }
            ParseMailContent(mailID);

            CheckContentEmpty();
        }
        else
        { }
    }

    /// <summary>
    /// 解析邮件内容
    /// </summary>
    private void ParseMailContent(int mailID)
    {
        // Only a known mail ID with rich text content opens the detail box; HTML, URL and unknown
        // IDs do nothing.
        MailItemModel mailItem = null;
        if (gsm.MailItemDic.TryGetValue(mailID, out mailItem))
        {
            if (mailItem.NestMailMsg.ContentType == MailContentType.RichText)
            {
                var eventargs = new MessageBoxManager.MessageBoxArgs();
                MessageBoxManager.Instance.Open("MailInfoMessageBox", eventargs);
            }
            else if (mailItem.NestMailMsg.ContentType == (MailContentType.Html))
            { }
            else if (mailItem.NestMailMsg.ContentType == (MailContentType.URL))
            { }
        }
        else
        { }
    }

    /// <summary>
    /// On success, shows the received rewards and refreshes the claim flag and both mail counts.
    /// The detail box is closed whatever the result.
    /// </summary>
    void client_ReplyClaimMailRewardEvent(MailResult result,RewardReplyMessage rewardMsg)
    {
        if (result == MailResult.Success)
        {
            InstanceManager.Instance.collectReward.CollectRewardItems(rewardMsg.Rewards,null);

            NotifyPropertyChanged("CanGetAward");
            NotifyPropertyChanged("SystemMailCount");
            NotifyPropertyChanged("UserMailCount");
        }
        else
        { }
        MessageBoxManager.Instance.Close("MailInfoMessageBox", true);
    }
    #endregion

    #region 帮助方法

    /// <summary>
    /// 播放确认音效
    /// </summary>
    private void PlayConfirmAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }

    /// <summary>
    /// 播放退出音效
    /// </summary>
    private void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }

    /// <summary>
    /// 邮件红点
    /// </summary>
    private void LoadData()
    {
        // Adds each mail in the dictionary as a red point item of type MailItem.
        foreach (var item in gsm.MailItemDic.Values)
        {
            RedPointUtility.AddItem(BaseNodeType.MailItem, item);
        }
    }
    #endregion

}
