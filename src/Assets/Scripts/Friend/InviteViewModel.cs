/*
 * Backs the invite-by-ID dialog. It holds the typed UserID, copies the player's own ID to the
 * clipboard, and pastes the clipboard into UserID through SystemUtility. Start creates the
 * commands and registers the binding source, and OnDestroy removes it.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using Gravity.Platform;
using UnityEngine;

public class InviteViewModel : BindableMonoBehaviour
{

    private const string BindName = "InviteViewModel";

    private string userID;

    private SystemUtility utility;

    public InviteViewModel()
    {
    }

    #region property
    public string UserID
    {
        get
        {
            return userID;
        }
        set
        {
            SetProperty(ref userID, value, "UserID");
        }
    }

    public string PlayerID
    {
        get
        {
            return PlayerCharacter.Instance.PlayerMsg.UserID;
        }
    }
    #endregion

    #region Command
    public ICommand ExitCommand { get; private set; }

    public ICommand InviteCommand { get; private set; }

    public ICommand CopySelfCommand { get; private set; }

    public ICommand PasteCommand { get; private set; }

    #endregion

    #region wheel method
    private void Start()
    {
        utility = SystemUtility.Instance;
        InviteCommand = new RelayCommand(InviteAction);
        ExitCommand = new RelayCommand(ExitAction);
        CopySelfCommand = new RelayCommand(CopySelfUserID);
        PasteCommand = new RelayCommand(PasteFriendID);
        BindingManager manager = BindingManager.Instance;
        if (manager != null)
        {
            manager.AddSource(this, BindName);
        }
    }

    private void OnDestroy()
    {
        BindingManager manager = BindingManager.Instance;
        if (manager != null)
        {
            manager.RemoveSource(this);
        }
    }
    #endregion

    #region command method

    private void InviteAction()
    {
        if (string.IsNullOrEmpty(UserID))
        {
            return;
        }
    }

    /// <summary>
    /// On success the typed ID is cleared; ExitAction runs whatever the result.
    /// </summary>
    private void Client_ReplyInviteFriendEvent(FriendResult result)
    {
        if (result == FriendResult.Success)
        {
            UserID = string.Empty;
        }
        ExitAction();
    }

    private void ExitAction()
    {
    }

    public void PopMessageBox()
    {
    }

    void GetUserIDFromClipboard(string text)
    {
        // Empty or null clipboard text is ignored, so UserID keeps its previous value.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        UserID = text;
    }
    private void CopySelfUserID()
    {
        utility.SetClipboard(PlayerID);
    }

    public void PasteFriendID()
    {
        // Reads the clipboard asynchronously through a callback: UserID changes only when
        // GetUserIDFromClipboard receives non-empty text.
        utility.GetClipboard(GetUserIDFromClipboard);
    }
    #endregion
}
