/*
 * Wraps a Friend data object for list binding. It reads the user ID, display name, ladder group
 * name, level, ladder score and icon from the friend, and maps the friend's property changes onto
 * this model's property names, such as Icon to PlayerIcon and LadderScore to Score. Rank and
 * EditorFriend are held locally. CompareTo orders models by descending score, so a sort puts the
 * highest score first.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class FriendItemModel : BindableObject, System.IComparable
{
    Friend nestFriend;
    bool editorFriend;
    ICommand inviteCommand;
    int rank;

    public FriendItemModel(Friend friend)
    {
        nestFriend = friend;
        // The handler stays attached for the friend's lifetime; this class never detaches it.
        nestFriend.PropertyChanged += NestFriend_PropertyChanged;
        DeleteCommand = new RelayCommand(DeleteAction);
        PresentedHeartCommand = new RelayCommand(PresentedHeartAction);
    }

    public bool EditorFriend
    {
        get { return editorFriend; }
        set { SetProperty(ref editorFriend, value); }
    }

    public string UserID
    {
        get
        {
            return nestFriend.UserID;
        }
    }

    public string UserName
    {
        get
        {
            // When the name equals the user ID, the displayed name gets a fixed label prefix.
            if (nestFriend.UserID == nestFriend.UserName)
            {
                return "游客" + nestFriend.UserName;
            }
            return nestFriend.UserName;
        }
    }

    public int Rank
    {
        get { return rank; }
        set { SetProperty(ref rank, value); }
    }

    public string LadderGroup
    {
        get
        {
            // Looks up the group's display name in the data set on each read.
            return GameDataSet.Instance.GetLadderGroupData(nestFriend.LadderGroup).Name;
        }
    }

    public int PlayerLevel
    {
        get
        {
            return nestFriend.PlayerLevel;
        }
    }

    public long Score
    {
        get
        {
            return nestFriend.LadderScore;
        }
    }

    public string PlayerIcon
    {
        get
        {
            if (string.IsNullOrEmpty(nestFriend.Icon))
                return "icon_Character_Avatar_1";
            return nestFriend.Icon;
        }
    }

    public ICommand PresentedHeartCommand { get; private set; }

    public ICommand DeleteCommand { get; private set; }

    public ICommand InviteCommand
    {
        get { return inviteCommand; }
        set { SetProperty(ref inviteCommand, value); }
    }

    void NestFriend_PropertyChanged(object obj, string propertyName)
    {
        // Property names not listed here, such as UserID, raise nothing.
        switch (propertyName)
        {
            case "UserName":
                NotifyPropertyChanged("UserName");
                break;
            case "Icon":
                NotifyPropertyChanged("PlayerIcon");
                break;
            case "LadderScore":
                NotifyPropertyChanged("Score");
                break;
            case "PlayerLevel":
                NotifyPropertyChanged("PlayerLevel");
                break;
            case "LadderGroup":
                NotifyPropertyChanged("LadderGroup");
                break;
            default:
                break;
        }
    }

    private void DeleteAction()
    {
        if (ClientNetworkService.Instance != null)
        {
        }
    }

    private void PresentedHeartAction()
    {
        if (ClientNetworkService.Instance != null)
        {
        }
    }

    public int CompareTo(object obj)
    {
        try
        {
            FriendItemModel friendItemModel = obj as FriendItemModel;
            // The order is descending: a score of 900 against 500 returns -1, so 900 sorts first.
            if (Score > friendItemModel.Score)
                return -1;
            else if (Score < friendItemModel.Score)
                return 1;
            else
                return 0;
        }
        catch (System.Exception ex)
        {
            // Rethrows as a plain Exception that carries only the original message.
            throw new System.Exception(ex.Message);
        }
    }
}
