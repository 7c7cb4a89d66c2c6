/*
 * View model for the feedback box. Start creates the exit and submit commands, registers the
 * binding source and subscribes to the service-mail reply. Submit refuses an empty message with a
 * toast; otherwise it sends the message text together with the QQText value as the contact. The
 * reply clears the message only on success and always shows a toast for the result. Exit clears
 * both fields and closes the box.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class FeedbackViewModel : BindableMonoBehaviour
{
    private const string BindName = "FeedbackViewModel";

    private string messageText;
    public string MessageText
    {
        get
        {
            return messageText;
        }
        set
        {
            SetProperty(ref messageText, value, "MessageText");
        }
    }

    private string qqText;
    public string QQText
    {
        get
        {
            return qqText;
        }
        set
        {
            SetProperty(ref qqText, value, "QQText");
        }
    }

    /// <summary>
    /// Read-only: the phone number shown is the hint text stored under "ServicePhoneNumber".
    /// </summary>
    public string PhoneNumber
    {
        get
        {
            return GameDataSet.GetHintText("ServicePhoneNumber");
        }
    }

    public ICommand ExitCommand { get; private set; }
    public ICommand SubmitCommand { get; private set; }

    private float timeOut = 10.0f;

    void Start()
    {
        ExitCommand = new RelayCommand(this.ExitFeedback);
        SubmitCommand = new RelayCommand(this.SubmitMessageText);
        
        BindUtility.AddSource(this, BindName);

        ClientNetworkService.Instance.ReplySendServiceMailEvent += OnReplySendServiceMailEvent;
    }

    void OnDestroy()
    {
        ClientNetworkService.Instance.ReplySendServiceMailEvent -= OnReplySendServiceMailEvent;
        BindUtility.RemoveSource(this);
    }

    private void ExitFeedback()
    {
        MessageText = string.Empty;
        QQText = string.Empty;
        MessageBoxManager.Instance.Close(ScreenStates.FeedbackMessageBox, true);
    }

    private void SubmitMessageText()
    {
        if (string.IsNullOrEmpty(messageText))
        {
            InstanceManager.Instance.toast.ShowGeneralText(GameDataSet.GetHintText("FeedbackMessage_Text"));
            return;
        }

        // qqText may be null or empty; only the message text is checked.
        ServiceMailMessage suggestion = new ServiceMailMessage
        {
            content = this.messageText,
            contact = this.qqText
        };
        ClientNetworkService.Instance.ServerService.SendServiceMail(suggestion);
    }

    private void OnReplySendServiceMailEvent(ServiceMailResult result)
    {
        if (result == ServiceMailResult.Success)
        {
            // Only the message is cleared on success; the contact is kept for a later submission.
            MessageText = string.Empty;
        }

        // The hint key is the enum member's name, so ServiceMailResult.Success looks up the key
        // "Success".
        string strResult = GameDataSet.GetHintText(result.ToString());
        InstanceManager.Instance.toast.ShowGeneralText(strResult);
    }
}
