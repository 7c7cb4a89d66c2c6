/*
 * View model for the redeem-code box. Start creates the commands, registers the binding source and
 * subscribes to the gift-redeem reply and to network mode changes. Confirm shows a toast and stops
 * if the code is empty; otherwise it sends the code to the server. The reply either collects the
 * rewards or shows a failure toast, and in both cases it clears the code and closes the box. A
 * change of network mode also closes the box, and Paste fills the code from the clipboard.
 */
using UnityEngine;
using Gravity.IxvoVia;
using Gravity.DataBinding;
using Gravity.Platform;

public class ExchangeCodeViewModel : BindableMonoBehaviour
{
    private const string BindName = "ExchangeCodeViewModel";
    private ClientService clientService;

    private string exchangeCodeString;
    public string ExchangeCodeString
    {
        get
        {
            return exchangeCodeString;
        }
        set
        {
            SetProperty(ref exchangeCodeString, value, "ExchangeCodeString");
        }
    }

    public ICommand ConfrimCommand { get; private set; }
    public ICommand ExitCommand { get; private set; }
    public ICommand PasteCommand { get; private set; }

    void Start()
    {
        ConfrimCommand = new RelayCommand(ConfrimExchange);
        // Exit clears the bound code before closing, which leaves the field empty.
        ExitCommand = new RelayCommand(() =>
        {
            ExchangeCodeString = string.Empty;
            MessageBoxManager.Instance.Close(ScreenStates.ExchangeCodeMessageBox, true);
        });
        PasteCommand = new RelayCommand(PasteCode);

        var dataBindingManager = BindingManager.Instance;
        if (dataBindingManager != null)
        {
            dataBindingManager.AddSource(this, BindName);
        }

        // The service is kept in a field so OnDestroy unsubscribes from the same instance.
        clientService = ClientService.Instance;
        clientService.ReplyRedeemGiftEvent += OnReplyRedeemGiftEvent;

        LocalServerService.Instance.NetworkModeChanged += OnNetworkModeChanged;
    }

    void OnDestroy()
    {
        if (LocalServerService.Instance != null)
        {
            LocalServerService.Instance.NetworkModeChanged -= OnNetworkModeChanged;
        }

        if (clientService != null)
        {
            clientService.ReplyRedeemGiftEvent -= OnReplyRedeemGiftEvent;
        }

        var dataBindingManager = BindingManager.Instance;
        if (dataBindingManager != null)
        {
            dataBindingManager.RemoveSource(this);
        }
    }

    private void OnReplyRedeemGiftEvent(GiftResult result, RewardReplyMessage replyMsg)
    {
        if (result == GiftResult.Success)
        {
            // On success the reward list from the reply is handed to the reward collector with a
            // null second argument.
            InstanceManager.Instance.collectReward.CollectRewardItems(replyMsg.Rewards, null);
        }
        else
        {
            InstanceManager instance = InstanceManager.Instance;
            if (instance)
            {
                instance.toast.ShowGeneralText(GameDataSet.GetHintText("ExchangeFailDesc"));
            }
        }

        // This runs after either branch, so success and failure both end with an empty field and a
        // closed box.
        ExchangeCodeString = string.Empty;
        MessageBoxManager.Instance.Close(ScreenStates.ExchangeCodeMessageBox, true);
    }

    private void ConfrimExchange()
    {
        // A null or empty code never reaches the server; the user gets a toast instead.
        if (string.IsNullOrEmpty(exchangeCodeString))
        {
            InstanceManager instance = InstanceManager.Instance;
            if (instance)
            {
                instance.toast.ShowGeneralText(GameDataSet.GetHintText("ExchangeCodeNotEmpty"));
            }

            return;
        }

        this.clientService.ServerService.RedeemGift(exchangeCodeString);
    }

    void OnNetworkModeChanged()
    {
        MessageBoxManager.Instance.Close(ScreenStates.ExchangeCodeMessageBox, true);
    }

    public void PasteCode()
    {
        SystemUtility systemUtility = SystemUtility.Instance;
        // The clipboard is read through a callback, so the text arrives later in
        // GetUserIDFromClipboard.
        systemUtility.GetClipboard(GetUserIDFromClipboard);
    }

    private void GetUserIDFromClipboard(string text)
    {
        // Empty clipboard text leaves the current code unchanged.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        this.ExchangeCodeString = text;
    }
}
