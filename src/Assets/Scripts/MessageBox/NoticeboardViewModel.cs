/*
 * Shows the noticeboard popup: it binds a title and content text and opens the noticeboard message
 * box when an enabled rich text notice arrives. Start registers the binding source and the reply
 * handler, then replays a notice that was already received during login. That replay happens only
 * if GameStateManager has not yet marked the noticeboard as shown. The exit command closes the
 * box.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

/// <summary>
/// NoticeboardViewModel。
/// </summary>
public class NoticeboardViewModel : BindableMonoBehaviour
{
    #region 字段

    /// <summary>
    /// 绑定名称来注册和注销绑定源。
    /// </summary>
    private const string BindingName = "NoticeboardViewModel";

    /// <summary>
    /// ClientNetworkService引用。
    /// </summary>
    private ClientNetworkService client;

    /// <summary>
    /// 标题文本。
    /// </summary>
    private string title;

    /// <summary>
    /// 内容文本。
    /// </summary>
    private string content;

    #endregion

    #region 构造函数

    /// <summary>
    /// 构造一个NoticeboardViewModel对象。
    /// </summary>
    public NoticeboardViewModel()
    {
    }

    #endregion

    #region 属性

    /// <summary>
    /// 标题文本。
    /// </summary>
    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            SetProperty<string>(ref title, value, "Title");
        }
    }

    /// <summary>
    /// 内容文本。
    /// </summary>
    public string Content
    {
        get
        {
            return content;
        }
        set
        {
            SetProperty<string>(ref content, value, "Content");
        }
    }

    #endregion

    #region Command

    /// <summary>
    /// 玩家退出公告板面板的命令。
    /// </summary>
    public ICommand ExitCommand { get; private set; }

    #endregion

    #region Unity Component

    private void Start()
    {
        client = ClientNetworkService.Instance;

        // 初始化Command。
        ExitCommand = new RelayCommand(ExitAction);

        BindingManager bm = BindingManager.Instance;
        if (bm != null)
        {
            bm.AddSource(this, BindingName);
        }

        // 初始化客户端应答获取公告板请求事件处理。
        if (client != null)
        {
            client.ReplyGetNoticeboardEvent += OnReplyGetNoticeboardEvent;
        }

        // 登录时（进入主菜单之前）已收到的公告板。
        NoticeboardMessage notice = LocalServerService.Instance.NoticeboardMessage;
        // The handler sets IsGetNoticeboard, so a stored notice is replayed at most once while
        // that flag stays set.
        if (notice != null && !GameStateManager.Instance.IsGetNoticeboard)
        {
            // The replay uses the same handler, so a disabled or non-rich-text stored notice is
            // ignored here as well.
            OnReplyGetNoticeboardEvent(notice);
        }
    }

    private void OnDestroy()
    {
        // 注销绑定数据源。
        BindingManager bm = BindingManager.Instance;
        if (bm != null)
        {
            bm.RemoveSource(this);
        }

        // 释放客户端应答获取公告板请求事件处理。
        if (client != null)
        {
            client.ReplyGetNoticeboardEvent -= OnReplyGetNoticeboardEvent;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// 处理客户端应答获取公告板请求。
    /// </summary>
    private void OnReplyGetNoticeboardEvent(NoticeboardMessage msg)
    {
        // 检查公告板是否已启用。
        if (!msg.enabled)
        {
            // Disabled notices change nothing, including the shown flag.
            return;
        }

        if (msg.contentType == NoticeboardContentType.RichText)
        {
            // Title and Content are set before the box opens, so it binds the new notice text; the
            // shown flag is set only on this path.
            Title = msg.title;
            Content = msg.content;
            GameStateManager.Instance.IsGetNoticeboard = true;
            MessageBoxManager.Instance.Open(ScreenStates.NoticeboardMessageBox);
        }
        else if (msg.contentType == NoticeboardContentType.Html)
        {
        }
        else if (msg.contentType == NoticeboardContentType.URL)
        {
        }
    }

    /// <summary>
    /// 退出公告板面板。
    /// </summary>
    private void ExitAction()
    {
        // Closes the same noticeboard box that OnReplyGetNoticeboardEvent opened.
        MessageBoxManager.Instance.Close(ScreenStates.NoticeboardMessageBox, true);
    }

    #endregion
}
