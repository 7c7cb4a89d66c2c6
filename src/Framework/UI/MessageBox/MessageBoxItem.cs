using UnityEngine;

/// <summary>
/// A message box under the MessageBoxManager: its GameObject, named as the box. While it is open it holds the
/// arguments it was opened with; Yes()/No() answer them (the box's buttons).
/// </summary>
public class MessageBoxItem : MonoBehaviour
{
    public string Name
    {
        get { return gameObject.name; }
    }

    public bool IsOpened { get; private set; }

    public MessageBoxManager.MessageBoxArgs Args { get; private set; }

    public string TitleText
    {
        get { return Args != null ? Args.titleText : null; }
    }

    public string MessageText
    {
        get { return Args != null ? Args.messageText : null; }
    }

    public string YesText
    {
        get { return Args != null ? Args.yesText : null; }
    }

    public string NoText
    {
        get { return Args != null ? Args.noText : null; }
    }

    public void Yes()
    {
        Answer(MessageBoxResult.Yes);
    }

    public void No()
    {
        Answer(MessageBoxResult.No);
    }

    public void Answer(MessageBoxResult result)
    {
        var manager = GetComponentInParent<MessageBoxManager>();
        if (manager == null)
        {
            manager = MessageBoxManager.Instance;
        }
        if (manager != null)
        {
            manager.Close(Name, result);
        }
    }

    internal void Show(MessageBoxManager.MessageBoxArgs args)
    {
        Args = args;
        IsOpened = true;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    internal void Hide()
    {
        IsOpened = false;
        gameObject.SetActive(false);
    }
}
