/*
 * Backs the friends screen for data binding. It registers itself with BindingManager, and
 * GameStateManager too if no source by that name exists yet, and exposes four tab flags, commands,
 * and flags derived from GameStateManager's friend and notification lists. Start creates every
 * command and the recommend list, so those properties stay null until it has run. Changes to the
 * two shared lists are passed on as change notifications for IsFriendEmpty and
 * IsFriendNotification. The recommend list is rebuilt from a FriendListMessage and shrinks as each
 * entry's invite command runs.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using Gravity.Platform;
using System;
using System.Linq;
using UnityEngine;

public class FriendViewModel : BindableMonoBehaviour
{
    public const string RefuseFriendNotification_Key = "refuseFriendNotification";

    private const string BindingName = "FriendViewModel";

    private ClientNetworkService client;

    private bool enableMyFriendTab;

    private bool enableAcceptFriendTab;

    private bool enableInvateFriendTab;

    /// <summary>
    /// True only when this instance registered GameStateManager as a binding source in Start, so
    /// OnDestroy removes only a source it added itself.
    /// </summary>
    private bool addedStateSource;

    private bool enableRecommendTab;

    private bool isRecommendFriendEmpty;

    private string invateUserID;

    /// <summary>
    /// Edit-mode toggle for the friend list; DeleteAction flips it on each call and copies it to
    /// every current item.
    /// </summary>
    private bool enableDeleteCommand;

    private bool enableDeleteNotificationCommand;

    private GameStateManager gsm;

    /// <summary>
    /// Created in Start, so reading RecommendFriendItemList before Start returns null.
    /// </summary>
    private ObservableList<FriendItemModel> recommendFriendItemList;

    private bool refuseFriendNotification;

    public FriendViewModel()
    {
    }

    #region Property

    public ObservableList<FriendItemModel> RecommendFriendItemList
    {
        get
        {
            return recommendFriendItemList;
        }
    }

    public string InvateUserID
    {
        get
        {
            return invateUserID;
        }
        set
        {
            SetProperty(ref invateUserID, value, "InvateUserID");
        }
    }

    public string SelfUserID
    {
        get
        {
            return PlayerCharacter.Instance.PlayerMsg.UserID;
        }
    }

    public bool EnableMyFriendTab
    {
        get
        {
            return enableMyFriendTab;
        }
        set
        {
            SetProperty(ref enableMyFriendTab, value, "EnableMyFriendTab");
        }
    }

    public bool EnableAcceptFriendTab
    {
        get
        {
            return enableAcceptFriendTab;
        }
        set
        {
            SetProperty(ref enableAcceptFriendTab, value, "EnableAcceptFriendTab");
        }
    }

    public bool EnableInvateFriendTab
    {
        get
        {
            return enableInvateFriendTab;
        }
        set
        {
            SetProperty(ref enableInvateFriendTab, value, "EnableInvateFriendTab");
        }
    }

    public bool EnableRecommendTab
    {
        get
        {
            return enableRecommendTab;
        }
        set
        {
            SetProperty(ref enableRecommendTab, value, "EnableRecommendTab");
        }
    }

    public bool IsRecommendFriendEmpty
    {
        get
        {
            return isRecommendFriendEmpty;
        }
        set
        {
            SetProperty(ref isRecommendFriendEmpty, value, "IsRecommendFriendEmpty");
        }
    }

    public bool IsFriendEmpty
    {
        get
        {
            // True when the shared friend list is empty; FriendItemList_CollectionChanged raises
            // the change notification, since this value has no backing field.
            return gsm.FriendItemList.Count < 1;
        }
    }

    public bool IsFriendNotification
    {
        get
        {
            // True when the notification list is empty, with no notification.
            return gsm.NotificationItemList.Count < 1;
        }
    }

    public bool RefuseFriendNotification
    {
        get
        {
            return refuseFriendNotification;
        }
        set
        {
            // Writes to player prefs only when SetProperty reports a change, so setting the same
            // value again costs no write.
            if (SetProperty(ref refuseFriendNotification, value, "RefuseFriendNotification"))
            {
                GameSettingViewModel.PlayerPrefsSetBool(RefuseFriendNotification_Key, value);
            }
        }
    }
    #endregion

    #region Command

    public ICommand ExitPanelCommand { get; private set; }

    public ICommand EnableMyFriendCommand { get; private set; }

    public ICommand EnableAcceptFriendCommand { get; private set; }

    public ICommand EnableInvateFriendCommand { get; private set; }

    public ICommand InvateFriendCommand { get; private set; }

    public ICommand OpenInvateFriendCommand { get; private set; }

    public ICommand DeleteCommand { get; private set; }

    public ICommand DeleteNotificationCommand { get; private set; }

    public ICommand EnableRecommendCommand { get; private set; }

    public ICommand CopySelfIDCommand { get; private set; }

    public ICommand ChangeAllRecommendCommand { get; private set; }

    public ICommand AddAllRecommendCommand { get; private set; }

    public ICommand RefuseAllFriendCommnad { get; private set; }

    #endregion

    #region Event Method

    private void Start()
    {
        client = ClientNetworkService.Instance;
        gsm = GameStateManager.Instance;
        IsRecommendFriendEmpty = true;
        recommendFriendItemList = new ObservableList<FriendItemModel>();
        // Assigned to the field rather than the property so the loaded value is neither written
        // back to prefs nor announced.
        refuseFriendNotification = GameSettingViewModel.PlayerPrefsGetBool(RefuseFriendNotification_Key);

        ExitPanelCommand = new RelayCommand(ExitAction);
        EnableMyFriendCommand = new RelayCommand(EnableMyFriendAction);
        EnableAcceptFriendCommand = new RelayCommand(EnableAcceptFriendAction);
        EnableInvateFriendCommand = new RelayCommand(EnableInvateFriendAction);
        InvateFriendCommand = new RelayCommand(InvateFriendAction);
        // Delete is only enabled while the shared friend list has at least one entry; the
        // notification delete below follows the same rule.
        DeleteCommand = new RelayCommand(DeleteAction, () => gsm.FriendItemList.Count > 0);
        DeleteNotificationCommand = new RelayCommand(DeleteNotificationAction, () => gsm.NotificationItemList.Count > 0);
        EnableRecommendCommand = new RelayCommand(EnableRecommendHandler);
        CopySelfIDCommand = new RelayCommand(CopySelfIDHandler);
        OpenInvateFriendCommand = new RelayCommand(OpenInvateFriendAction);
        ChangeAllRecommendCommand = new RelayCommand(ChangeAllRecommendAction);
        AddAllRecommendCommand = new RelayCommand(AddAllRecommendAction);
        RefuseAllFriendCommnad = new RelayCommand(RefuseAllFriendAction);

        BindingManager bindingManager = BindingManager.Instance;
        if (bindingManager != null)
        {
            bindingManager.AddSource(this, BindingName);
            // Another view model may already have registered GameStateManager; registering it only
            // when absent avoids a duplicate source.
            if (bindingManager.GetSource("GameStateManager") == null)
            {
                bindingManager.AddSource(GameStateManager.Instance, "GameStateManager");
                addedStateSource = true;
            }
        }
        gsm.FriendItemList.CollectionChanged += FriendItemList_CollectionChanged;
        gsm.NotificationItemList.CollectionChanged += NotificationItemList_CollectionChanged;
    }

    private void OnDestroy()
    {
        BindingManager bindingManager = BindingManager.Instance;
        if (bindingManager != null)
        {
            bindingManager.RemoveSource(this);
            // GameStateManager may already be destroyed during teardown, hence the null check
            // before removing it and before unhooking the list handlers.
            if (addedStateSource && GameStateManager.Instance != null)
            {
                bindingManager.RemoveSource(GameStateManager.Instance);
            }
        }
        if (GameStateManager.Instance != null)
        {
            GameStateManager.Instance.FriendItemList.CollectionChanged -= FriendItemList_CollectionChanged;
            GameStateManager.Instance.NotificationItemList.CollectionChanged -= NotificationItemList_CollectionChanged;
        }
    }

    #endregion

    #region Command Method

    private void EnterPanel()
    {
        EnableMyFriendAction();
    }

    private void ExitPanel()
    {
    }

    private void ExitAction()
    {
        ScreenManager.Instance.ExitCurrentMenu();
    }

    /// <summary>
    /// The four tab actions each set exactly one of the four tab flags true and the other three
    /// false, so only one tab shows at a time.
    /// </summary>
    private void EnableMyFriendAction()
    {
        EnableMyFriendTab = true;
        EnableAcceptFriendTab = false;
        EnableInvateFriendTab = false;
        EnableRecommendTab = false;
    }

    private void EnableAcceptFriendAction()
    {
        EnableMyFriendTab = false;
        EnableAcceptFriendTab = true;
        EnableInvateFriendTab = false;
        EnableRecommendTab = false;
    }

    private void EnableInvateFriendAction()
    {
        EnableMyFriendTab = false;
        EnableAcceptFriendTab = false;
        EnableInvateFriendTab = true;
        EnableRecommendTab = false;
    }

    private void EnableRecommendHandler()
    {
        EnableMyFriendTab = false;
        EnableAcceptFriendTab = false;
        EnableInvateFriendTab = false;
        EnableRecommendTab = true;
    }

    private void CopySelfIDHandler()
    {
    }

    private void OpenInvateFriendAction()
    {
    }

    private void ChangeAllRecommendAction()
    {
    }

    private void AddAllRecommendAction()
    {
        // Each item's InviteCommand calls InviteAction, which removes that item, so every pass
        // shrinks the list by one; the loop depends on that removal to end.
        while (recommendFriendItemList.Count > 0)
        {
            recommendFriendItemList[0].InviteCommand.Execute();
        }
    }

    private void RefuseAllFriendAction()
    {
        foreach (FriendNotificationItemModel item in gsm.NotificationItemList)
        {
            item.RefuseCommand.Execute();
        }
    }

    private void InvateFriendAction()
    {
        if (string.IsNullOrEmpty(InvateUserID))
        {
            return;
        }
    }

    private void DeleteAction()
    {
        // A second call turns edit mode off again. Only items present at the time of the call are
        // updated.
        enableDeleteCommand = !enableDeleteCommand;
        foreach (FriendItemModel item in gsm.FriendItemList)
        {
            item.EditorFriend = enableDeleteCommand;
        }
    }

    private void DeleteNotificationAction()
    {
        // Same toggle as DeleteAction, applied to the notification items' Editor flag.
        enableDeleteNotificationCommand = !enableDeleteNotificationCommand;
        foreach (FriendNotificationItemModel item in gsm.NotificationItemList)
        {
            item.Editor = enableDeleteNotificationCommand;
        }

    }

    private void FriendItemList_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        NotifyPropertyChanged("IsFriendEmpty");
    }

    private void NotificationItemList_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        NotifyPropertyChanged("IsFriendNotification");
    }

    private void client_ReplyGetRecommendedFriendListEvent(FriendListMessage msg)
    {
        FriendItemModel item = null;
        // Set false before the loop however many entries arrive. It goes back to true only through
        // InviteAction once the list is drained.
        IsRecommendFriendEmpty = false;
        recommendFriendItemList.Clear();
        foreach (Friend item1 in msg.list)
        {
            item = new FriendItemModel(item1);
            recommendFriendItemList.Add(item);
            // item is declared outside the loop, so the lambda must capture this per-pass copy;
            // capturing item would bind every command to the last entry.
            FriendItemModel currentItem = item;
            item.InviteCommand = new RelayCommand(() => { InviteAction(currentItem); });
        }
    }

    private void InviteAction(FriendItemModel firend)
    {
        if (firend == null)
        {
            return;
        }
        recommendFriendItemList.Remove(firend);
        // For example, with two entries left, the first invite leaves one (flag false) and the
        // second leaves zero (flag true).
        IsRecommendFriendEmpty = recommendFriendItemList.Count <= 0;
    }
    #endregion
}
