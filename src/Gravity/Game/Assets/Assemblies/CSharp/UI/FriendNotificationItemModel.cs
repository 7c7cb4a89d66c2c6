/*
 * Bindable view of one friend notification, showing the sender's name, a fixed avatar, and a
 * localized hint text for the notification's state. Accept and refuse commands are enabled only
 * while the notification is in the Received state. When the notification's State changes, both
 * State and IsReceived are re-raised, so bound views re-evaluate the text and the button
 * availability.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class FriendNotificationItemModel : BindableObject
{
    FriendNotification nestNotification;
    bool editor;

    public FriendNotificationItemModel(FriendNotification notification)
    {
        nestNotification = notification;

        // The predicate reads IsReceived each time it is checked, so the buttons disable once the
        // state leaves Received.
        AcceptCommand = new RelayCommand(AcceptAcion, () => { return IsReceived; });

        DeleteCommand = new RelayCommand(DeleteAction);

        RefuseCommand = new RelayCommand(RefuseAction, () => { return IsReceived; });
        nestNotification.PropertyChanged += NestNotification_PropertyChanged;
    }

    public bool Editor
    {
        get { return editor; }
        set { SetProperty(ref editor, value); }
    }

    public FriendNotification NestNotification
    {
        get { return nestNotification; }
    }

    public string UserName
    {
        get
        {
            // A name equal to the user ID gets the same fixed label prefix as in the friend list.
            if (nestNotification.UserID == nestNotification.UserName)
            {
                return "游客" + nestNotification.UserName;
            }
            return nestNotification.UserName;
        }
    }

    public string UserIcon
    {
        get
        {
            return "icon_Character_Avatar_1";
        }
    }

    public string State
    {
        get
        {
            switch (nestNotification.State)
            {
                case FriendNotificationState.Accepted:
                    return GameDataSet.GetHintText("FriendNotificationState_Accepted");
                case FriendNotificationState.Received:
                    return GameDataSet.GetHintText("FriendNotificationState_Received");
                case FriendNotificationState.Deleted:
                    return GameDataSet.GetHintText("FriendNotificationState_Deleted");
                case FriendNotificationState.Rejected:
                    return GameDataSet.GetHintText("FriendNotificationState_Rejected");
                default:
                    // States without a hint entry display an empty string.
                    return string.Empty;
            }
        }
    }

    public bool IsReceived
    {
        get { return nestNotification.State == FriendNotificationState.Received; }
    }

    public ICommand AcceptCommand { get; private set; }
    public ICommand DeleteCommand { get; private set; }
    public ICommand RefuseCommand { get; private set; }


    private void AcceptAcion()
    {
        if (ClientNetworkService.Instance != null)
        {
        }
    }

    private void DeleteAction()
    {
        if (ClientNetworkService.Instance != null)
        {
        }
    }

    private void RefuseAction()
    {
        if (ClientNetworkService.Instance != null)
        {
        }
    }

    private void NestNotification_PropertyChanged(object obj, string propertyName)
    {
        // Other notification property changes are ignored.
        if (propertyName == "State")
        {
            NotifyPropertyChanged("State");
            NotifyPropertyChanged("IsReceived");
        }
    }
}
