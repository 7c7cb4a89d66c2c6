using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using UnityEngine;

/// <summary>
/// Shows the game's message boxes: GameObjects under the manager, found by name. Open shows a box with its
/// arguments, Close hides it; Close with a result (a box's Yes/No) hides it and answers args.resultCallback.
/// PendingOpen queues a box until no other box is open (higher priority first, then first asked).
/// RegisterStateEvent calls enter/exit when the named box opens/closes.
/// The manager is the binding source "MessageBoxManager": the top open box's name and texts, and
/// YesCommand/NoCommand, its buttons.
/// </summary>
public class MessageBoxManager : BindableMonoBehaviour
{
    public class MessageBoxArgs
    {
        public string titleText;
        public string messageText;
        public string yesText;
        public string noText;
        public string frameBgName;
        public string iconBgName;
        public string iconName;
        public string count;
        public string iconObjectName;
        public string level;
        public string iconObjectDesc;
        public Action<MessageBoxResult> resultCallback;
    }

    private class PendingBox
    {
        public string name;
        public MessageBoxArgs args;
        public int priority;
        public int order;
    }

    private class StateEvent
    {
        public Action enter;
        public Action exit;
    }

    public const string BindName = "MessageBoxManager";

    public bool enableDebug = false;

    private static MessageBoxManager instance;

    private readonly Dictionary<string, MessageBoxItem> items = new Dictionary<string, MessageBoxItem>();
    private readonly List<MessageBoxItem> openedList = new List<MessageBoxItem>();
    private readonly List<PendingBox> pendingList = new List<PendingBox>();
    private readonly Dictionary<string, StateEvent> stateEvents = new Dictionary<string, StateEvent>();
    private int pendingOrder;

    public static MessageBoxManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<MessageBoxManager>();
            }
            return instance;
        }
    }

    /// <summary>The name of the open box on top, or empty.</summary>
    public string CurrentMessageBox
    {
        get { return TopBox != null ? TopBox.Name : string.Empty; }
    }

    public string TitleText
    {
        get { return TopBox != null ? TopBox.TitleText : null; }
    }

    public string MessageText
    {
        get { return TopBox != null ? TopBox.MessageText : null; }
    }

    public string YesText
    {
        get { return TopBox != null ? TopBox.YesText : null; }
    }

    public string NoText
    {
        get { return TopBox != null ? TopBox.NoText : null; }
    }

    /// <summary>The top box's Yes button.</summary>
    public ICommand YesCommand { get; private set; }

    /// <summary>The top box's No button.</summary>
    public ICommand NoCommand { get; private set; }

    private MessageBoxItem TopBox
    {
        get { return openedList.Count > 0 ? openedList[openedList.Count - 1] : null; }
    }

    void Awake()
    {
        instance = this;
        YesCommand = new RelayCommand(() => AnswerTopBox(MessageBoxResult.Yes));
        NoCommand = new RelayCommand(() => AnswerTopBox(MessageBoxResult.No));
        BindingManager.Instance.AddSource(this, BindName);

        // The boxes start closed.
        for (int i = 0; i < transform.childCount; i++)
        {
            var box = transform.GetChild(i);
            var item = box.GetComponent<MessageBoxItem>();
            if (item == null)
            {
                item = box.gameObject.AddComponent<MessageBoxItem>();
            }
            items[box.name] = item;
            if (!item.IsOpened)
            {
                box.gameObject.SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
        if (instance == this)
        {
            instance = null;
        }
    }

    private void AnswerTopBox(MessageBoxResult result)
    {
        var top = TopBox;
        if (top == null)
        {
            Debug.LogWarning("MessageBoxManager: no message box is open");
            return;
        }
        Close(top.Name, result);
    }

    /// <summary>The box of that name under the manager, or null.</summary>
    public MessageBoxItem GetMessageBoxItem(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        MessageBoxItem item;
        if (items.TryGetValue(name, out item) && item != null)
        {
            return item;
        }

        var box = UITools.RecursiveSearch(transform, name);
        if (box == null)
        {
            return null;
        }
        item = box.GetComponent<MessageBoxItem>();
        if (item == null)
        {
            item = box.gameObject.AddComponent<MessageBoxItem>();
        }
        items[name] = item;
        return item;
    }

    public bool IsOpened(string name)
    {
        var item = GetMessageBoxItem(name);
        return item != null && item.IsOpened;
    }

    public void Open(string name)
    {
        Open(name, new MessageBoxArgs());
    }

    public void Open(string name, MessageBoxArgs args)
    {
        var item = GetMessageBoxItem(name);
        if (item == null)
        {
            Debug.LogErrorFormat("MessageBoxManager: unknown message box {0}", name);
            return;
        }

        if (enableDebug)
        {
            Debug.LogFormat("MessageBoxManager: open {0}", name);
        }

        RemovePending(name);
        var wasOpened = item.IsOpened;
        openedList.Remove(item);
        openedList.Add(item);
        item.transform.SetAsLastSibling();
        item.Show(args ?? new MessageBoxArgs());
        NotifyAllPropertiesChanged();

        if (!wasOpened)
        {
            StateEvent stateEvent;
            if (stateEvents.TryGetValue(name, out stateEvent) && stateEvent.enter != null)
            {
                stateEvent.enter();
            }
        }
    }

    public void Close(string name)
    {
        Close(name, false);
    }

    /// <summary>Hides the box (the boxes here have no close animation to wait for, so immediate or not, it goes at once).</summary>
    public void Close(string name, bool immediate)
    {
        var item = GetMessageBoxItem(name);
        if (item == null)
        {
            Debug.LogErrorFormat("MessageBoxManager: unknown message box {0}", name);
            return;
        }
        if (!item.IsOpened)
        {
            return;
        }

        if (enableDebug)
        {
            Debug.LogFormat("MessageBoxManager: close {0}", name);
        }

        openedList.Remove(item);
        item.Hide();
        NotifyAllPropertiesChanged();

        StateEvent stateEvent;
        if (stateEvents.TryGetValue(name, out stateEvent) && stateEvent.exit != null)
        {
            stateEvent.exit();
        }

        OpenNextPending();
    }

    /// <summary>Closes the box with an answer: the box is hidden, then its args.resultCallback gets the result.</summary>
    public void Close(string name, MessageBoxResult result)
    {
        var item = GetMessageBoxItem(name);
        if (item == null || !item.IsOpened)
        {
            Debug.LogWarningFormat("MessageBoxManager: message box {0} is not open", name);
            return;
        }

        var args = item.Args;
        Close(name, true);
        if (args != null && args.resultCallback != null)
        {
            args.resultCallback(result);
        }
    }

    /// <summary>Opens the box now if no box is open, else when the open ones are closed.</summary>
    public void PendingOpen(string name, MessageBoxArgs args, int priority)
    {
        if (openedList.Count == 0)
        {
            Open(name, args);
            return;
        }

        RemovePending(name);
        pendingList.Add(new PendingBox { name = name, args = args, priority = priority, order = pendingOrder++ });
    }

    /// <summary>Closes a box opened by PendingOpen, or takes it out of the queue if it is still waiting.</summary>
    public void ClosePending(string name, bool immediate)
    {
        if (RemovePending(name))
        {
            return;
        }
        Close(name, immediate);
    }

    public void RegisterStateEvent(string name, Action enter, Action exit)
    {
        StateEvent stateEvent;
        if (!stateEvents.TryGetValue(name, out stateEvent))
        {
            stateEvent = new StateEvent();
            stateEvents.Add(name, stateEvent);
        }
        stateEvent.enter += enter;
        stateEvent.exit += exit;
    }

    public void UnregisterStateEvent(string name, Action enter, Action exit)
    {
        StateEvent stateEvent;
        if (!stateEvents.TryGetValue(name, out stateEvent))
        {
            return;
        }
        stateEvent.enter -= enter;
        stateEvent.exit -= exit;
    }

    private bool RemovePending(string name)
    {
        return pendingList.RemoveAll(x => x.name == name) > 0;
    }

    private void OpenNextPending()
    {
        if (openedList.Count > 0 || pendingList.Count == 0)
        {
            return;
        }

        PendingBox next = null;
        foreach (var pending in pendingList)
        {
            if (next == null || pending.priority > next.priority || (pending.priority == next.priority && pending.order < next.order))
            {
                next = pending;
            }
        }
        pendingList.Remove(next);
        Open(next.name, next.args);
    }
}
