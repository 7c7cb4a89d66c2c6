/*
 * Backs the avatar and name editing box. It lists every avatar from game data, tracks one local
 * selection, and sends icon and name changes to the server on confirm. Start builds the list
 * before registering itself as a binding source, then subscribes to the server's icon and name
 * replies, which resync the view from PlayerCharacter. Edits stay local until confirmed, and
 * closing reverts both the selection and the name to PlayerCharacter's values. OnDestroy undoes
 * the binding registrations and subscriptions made in Start.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using Gravity.Platform;
using UnityEngine;

public class PlayerChangeAvaterViewModel : BindableMonoBehaviour
{
    private const string BindingName = "PlayerInfoViewModel";

    /// <summary>
    /// The item meant to have IsSelect true; SelectedAvater and SetNewUserIconSuccess keep the two
    /// in step.
    /// </summary>
    private PlayerAvaterItemModel currentAvater;
    /// <summary>
    /// True only if Start registered PlayerCharacter itself, so OnDestroy removes only a source it
    /// added.
    /// </summary>
    private bool addedPlayerSource;
    private ObservableList<PlayerAvaterItemModel> itemModelList;

	private string newName;
	public string NewName
	{
		get
		{
			return newName;
		}
		set
		{
			SetProperty(ref newName, value);
		}
	}

    public ObservableList<PlayerAvaterItemModel> ItemModelList
    {
        get
        {
            return itemModelList;
        }
        set
        {
            SetProperty(ref itemModelList, value);
        }
    }

    public string UserID
    {
        get
        {
            return PlayerCharacter.Instance.PlayerMsg.UserID;
        }
    }
    public ICommand CloseCommand { get; private set; }
    public ICommand ConfirmCommand { get; private set; }
	public ICommand CopyUserIDCommand { get; private set; }

    private void Start()
    {
        // Runs before AddSource and assigns the list field without a change notification, so
        // bindings find the list already filled when they first read it.
        LoadData();
        NewName = PlayerCharacter.Instance.PlayerName;

        CloseCommand = new RelayCommand(ExitHandler);
		ConfirmCommand = new RelayCommand(ChangeNameAction);
		CopyUserIDCommand = new RelayCommand(CopyUserID);

		BindingManager m = BindingManager.Instance;
		if(m != null)
        {
			m.AddSource(this, BindingName);

			// Another screen may already have registered the PlayerInfo source; in that case it is
			// left alone.
			if(m.GetSource("PlayerInfo") == null)
			{
				m.AddSource(PlayerCharacter.Instance, "PlayerInfo");
				addedPlayerSource = true;
			}
		}
		ClientService.Instance.ReplySetUserIconEvent += Instance_ReplySetUserIconEvent;
        ClientService.Instance.ReplySetUsernameEvent += Instance_ReplySetUsernameEvent;
    }



    void OnDestroy()
    {
		BindingManager m = BindingManager.Instance;
		if(m != null)
        {
			m.RemoveSource(this);
			if(addedPlayerSource && PlayerCharacter.Instance != null)
			{
				m.RemoveSource(PlayerCharacter.Instance);
			}
		}

		if(ClientService.Instance != null)
		{
			ClientService.Instance.ReplySetUserIconEvent -= Instance_ReplySetUserIconEvent;
            ClientService.Instance.ReplySetUsernameEvent -= Instance_ReplySetUsernameEvent;
        }
    }



    private void LoadData()
    {
        GameDataSet dataSet = GameDataSet.Instance;
        PlayerAvaterItemModel itemModel = null;
        itemModelList = new ObservableList<PlayerAvaterItemModel>();
        foreach (PlayerAvaterItemData data in dataSet.playerAvaterItemList)
        {
            itemModel = new PlayerAvaterItemModel(data);
            itemModelList.Add(itemModel);
            // A per-item copy is needed because itemModel is declared outside the loop; a lambda
            // capturing it would see only the last item.
            PlayerAvaterItemModel curItem = itemModel;
            itemModel.SelectCommand = new RelayCommand(() => SelectedAvater(curItem));
            // The item matching the player's current icon starts out selected.
            if (itemModel.IconName.Equals(PlayerCharacter.Instance.PlayerIcon))
            {
                currentAvater = itemModel;
                itemModel.IsSelect = true;
            }
        }
    }

    private void SelectedAvater(PlayerAvaterItemModel item)
    {
        if (item == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(item.IconName))
        {
            return;
        }

        // Selecting the item that is already selected changes nothing.
        if (item.IsSelect)
        {
            return;
        }

        if (currentAvater != null)
        {
            currentAvater.IsSelect = false;
        }
        currentAvater = item;
        currentAvater.IsSelect = true;
    }

	private void ChangeNameAction()
	{
        PlayConfirmAudio();

        if (ClientService.Instance == null)
        {
            return;
        }

        PlayerCharacter pc = PlayerCharacter.Instance;
        // The icon request is sent only when the selection differs, whether or not the name turns
        // out to be valid.
        if (pc.PlayerIcon != currentAvater.IconName)
        {
            ClientService.Instance.ServerService.SetUserIcon(currentAvater.IconName);
        }

        // An empty name shows the invalid-username hint and sends no name request; an unchanged
        // name sends nothing either.
        if (string.IsNullOrEmpty(newName))
        {
            InstanceManager im = InstanceManager.Instance;
            if (im)
            {
                im.toast.ShowGeneralText(GameDataSet.Instance.GetAccountResultHintItems(AccountResult.InvalidUsername));
            }
        }
        else
        {
            if (newName != pc.PlayerName)
            {
                ClientService.Instance.ServerService.SetUsername(newName);
            }
        }
	}

    private void Instance_ReplySetUserIconEvent(AccountResult result)
    {
        // On success the selection is rebuilt from PlayerCharacter.PlayerIcon rather than from
        // currentAvater.
        if (result == AccountResult.Success)
        {
            SetNewUserIconSuccess();
        }
        else
        {
            InstanceManager im = InstanceManager.Instance;
            if (im)
            {
                im.toast.ShowGeneralText(GameDataSet.Instance.GetAccountResultHintItems(result));
            }
        }
    }

    private void Instance_ReplySetUsernameEvent(AccountResult result)
    {
        // Reset for both outcomes, so a rejected name reverts to the stored one.
        NewName = PlayerCharacter.Instance.PlayerName;

        if (result != AccountResult.Success)
        {
            InstanceManager im = InstanceManager.Instance;
            if (im)
            {
                im.toast.ShowGeneralText(GameDataSet.Instance.GetAccountResultHintItems(result));
            }
        }
    }

	private void ExitHandler()
	{
        PlayExitAudio();
        // Drops any unconfirmed avatar pick by reselecting the stored icon.
        SetNewUserIconSuccess();

        NewName = PlayerCharacter.Instance.PlayerName;

        MessageBoxManager.Instance.Close("PlayerInfoMessageBox", true);
    }

    private void SetNewUserIconSuccess()
    {
        // Every item is cleared first. If no icon matches, nothing stays selected while
        // currentAvater keeps its old value.
        foreach (PlayerAvaterItemModel itemModel in itemModelList)
        {
            itemModel.IsSelect = false;
            if (itemModel.IconName.Equals(PlayerCharacter.Instance.PlayerIcon))
            {
                itemModel.IsSelect = true;
                currentAvater = itemModel;
            }
        }
    }

	private void CopyUserID()
	{
		string copyText = PlayerCharacter.Instance.PlayerMsg.UserID;
		if(string.IsNullOrEmpty(copyText))
		{
			return;
		}

		SystemUtility.Instance.SetClipboard(copyText);
	}

    private void PlayConfirmAudio()
    {
        // Plays only when an audio manager instance is available.
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }


    private void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance()) GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
    }
}
