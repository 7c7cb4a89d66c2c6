/*
 * Shows a fragment item in a message box with its icon, its name and the ways to collect it,
 * filling the bound properties from game data before the box opens. Two paths lead here: the
 * client's use-fragment error event and the public OpenCollectFragmentMessageBox call. Both look
 * up the fragment, refill the list and open the same box. Start creates the list and the exit
 * command, then registers the view model with the binding system under BindName. OnDestroy undoes
 * the registration and the event subscription.
 */
using System;
using Gravity.IxvoVia;
using Gravity.DataBinding;

using UnityEngine;

public class CollectFragmentViewModel : BindableMonoBehaviour {

    private ClientService client;

    private ObservableList<CollectWayItemModel> itemCollectList;
    public ObservableList<CollectWayItemModel> ItemCollectList
    {
        get { return itemCollectList; }
        set { this.SetProperty(ref itemCollectList, value, "ItemCollectList"); }
    }

    private string iconName;
    public string IconName
    {
        get { return iconName; }
        set { this.SetProperty(ref iconName, value, "IconName"); }
    }

    private string fragmentName;
    public string FragmentName
    {
        get { return fragmentName; }
        set { this.SetProperty(ref fragmentName, value, "FragmentName"); }
    }

    private string BindName = "CollectFragmentViewModel";

    public ICommand ExitCommand { get; private set; }

    #region MonoBehaviour

    void Start()
    {
        itemCollectList = new ObservableList<CollectWayItemModel>();
        client = ClientService.Instance;

        ExitCommand = new RelayCommand(ExitCollectFragment);

        BindUtility.AddSource(this, BindName);

        client.NotifyUseFragmentErrorEvent += OnNotifyUseFragmentErrorEvent;
    }

    void OnDestroy()
    {
        // client is only set in Start, so this check skips the unsubscribe when Start never ran.
        if (client != null)
        {
            client.NotifyUseFragmentErrorEvent -= OnNotifyUseFragmentErrorEvent;
        }

        BindUtility.RemoveSource(this);
    }

    #endregion

    private void ExitCollectFragment()
    {
        PlayExitAudio();
        MessageBoxManager.Instance.Close("CollectFragmentMessagebox", true);
    }

    private void OnNotifyUseFragmentErrorEvent(string fragmentID, int amount)
    {
        // A null or empty ID leaves the box closed, and amount is not used.
        if (string.IsNullOrEmpty(fragmentID))
            return;

        SetDataWithFragmentItemID(fragmentID);
        MessageBoxManager.Instance.Open("CollectFragmentMessagebox", new MessageBoxManager.MessageBoxArgs());
    }

    private void SetDataWithFragmentItemID(string itemID)
    {
        FragmentItemData fragmentItemData = GameDataSet.Instance.GetFragmentItemData(itemID);
        // When no data is found, the list and the names keep their previous values.
        if (fragmentItemData == null)
        {
            return;
        }

        // Clearing first keeps only this fragment's ways. For example, a fragment with two ways
        // shown after one with three ends with two entries.
        ItemCollectList.Clear();

        IconName = fragmentItemData.IconName;
        FragmentName = fragmentItemData.Name;

        CollectWayItemModel itemModel = null;
        foreach (string way in fragmentItemData.Ways)
        {
            itemModel = new CollectWayItemModel(way);
            itemCollectList.Add(itemModel);
        }
        // Orders the entries by whatever comparison CollectWayItemModel supplies.
        itemCollectList.Sort(); 
    }

    public void OpenCollectFragmentMessageBox(string fragmentID)
    {
        if (string.IsNullOrEmpty(fragmentID))
        {
            return;
        }

        SetDataWithFragmentItemID(fragmentID);
        MessageBoxManager.Instance.Open("CollectFragmentMessagebox", new MessageBoxManager.MessageBoxArgs());
    }

    private void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }
}
