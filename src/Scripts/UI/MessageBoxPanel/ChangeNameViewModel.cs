/*
 * View model for the change-name box. Start creates the commands, registers the model as a binding
 * source, listens for the server's username reply and suggests a random name. Confirm rejects an
 * empty name by raising IsNameError; otherwise it sends the name to the server. On a successful
 * reply the box closes and a success toast is shown; on failure a toast shows the hint for that
 * result. OnDestroy undoes the binding and the event subscription.
 */
using UnityEngine;
using Gravity.IxvoVia;
using Gravity.DataBinding;

public class ChangeNameViewModel : BindableMonoBehaviour
{
    private const string BindingName = "ChangeNameViewModel";

    private string newName;

    private bool isNameError;

    void Start()
    {
        isNameError = false;

        this.CancelCommand = new RelayCommand(this.CancelAction);
        this.ConfirmCommand = new RelayCommand(this.ConfirmAction);
        this.RandomNameCommand = new RelayCommand(this.RandomPlayerName);

        BindingManager bm = BindingManager.Instance;
        if (bm != null)
        {
            bm.AddSource(this, ChangeNameViewModel.BindingName);           
        }                    

        if (ClientService.Instance != null)
        {
            ClientService.Instance.ReplySetUsernameEvent += Instance_ReplySetUsernameEvent;
        }

        // Fills NewName with a suggestion as soon as the box starts.
        RandomPlayerName();
    }

    void OnDestroy()
    {
        BindingManager bm = BindingManager.Instance;
        if (bm != null)
        {
            bm.RemoveSource(this);
        }

        if (ClientService.Instance != null)
        {
            ClientService.Instance.ReplySetUsernameEvent -= Instance_ReplySetUsernameEvent;
        }
    }

    public string NewName
    {
        get
        {
            return newName;
        }
        set
        {
            this.SetProperty(ref newName, value, "NewName");
        }
    }

    public bool IsNameError
    {
        get
        {
            return isNameError;
        }
        set
        {
            this.SetProperty(ref isNameError, value, "IsNameError");
        }
    }

    public ICommand ConfirmCommand { get; private set; }

    public ICommand CancelCommand { get; private set; }

    public ICommand RandomNameCommand { get; private set; }

    private void ConfirmAction()
    {
        this.PlayConfirmAudio();

        // Only a null or empty name is rejected; a name made only of spaces is sent.
        if (string.IsNullOrEmpty(newName))
        {
            this.IsNameError = true;
        }else
        {
            this.IsNameError = false;
            if (ClientService.Instance != null)
            {
                // The result comes back through ReplySetUsernameEvent and is handled in
                // Instance_ReplySetUsernameEvent.
                ClientService.Instance.ServerService.SetUsername(newName);
            }
        }
    }

    private void CancelAction()
    {
        this.PlayExitAudio();

        // The error flag is cleared so it is not set the next time the box is shown.
        this.IsNameError = false;

        MessageBoxManager.Instance.Close(ScreenStates.PlayerChangeNameMessageBox, true);      
    }

    private void RandomPlayerName()
    {
        var playerNamelist = GameDataSet.Instance.playerNameItems;
        // Random.Range with int arguments excludes the upper bound: a Count of 3 gives 0, 1 or 2.
        // Each list must hold at least one item for the index below to be valid.
        int indexA = Random.Range(0, playerNamelist.AdjectiveItems.Count);
        string strAdjective = playerNamelist.AdjectiveItems[indexA].ItemText;
        int indexN = Random.Range(0, playerNamelist.NounItems.Count);
        string strNoun = playerNamelist.NounItems[indexN].ItemText;
        // The two parts are joined with no separator, so "Swift" and "Fox" become "SwiftFox".
        this.NewName = strAdjective + strNoun;
    }

    void Instance_ReplySetUsernameEvent(AccountResult result)
    {
        if (result == AccountResult.Success)
        {
            // CancelAction is reused to close the box, so the exit click sound plays and the error
            // flag is cleared.
            CancelAction();

            InstanceManager instance = InstanceManager.Instance;
            if (instance)
            {
                instance.toast.ShowGeneralText(GameDataSet.GetHintText("Changename_success"));
            }
        }else
        {
            InstanceManager instance = InstanceManager.Instance;
            if (instance)
            {
                // The toast text is looked up by the failing AccountResult value.
                instance.toast.ShowGeneralText(GameDataSet.Instance.GetAccountResultHintItems(result));
            }
        }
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
