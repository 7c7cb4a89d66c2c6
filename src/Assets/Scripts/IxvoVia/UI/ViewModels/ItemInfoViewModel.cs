/*
 * Fills bound icon, name, description, background and offset properties for an item-info popup,
 * then opens the "ItemInfoMessageBox" message box. The four PopItemInfoMessageBox overloads each
 * set only some of these properties, and the rest keep their earlier values. ExitCommand closes
 * the box again.
 */
using UnityEngine;
using UnityEngine.UI;

using Gravity.DataBinding;

public class ItemInfoViewModel : BindableMonoBehaviour
{
    private const string bindName = "ItemInfoViewModel";

    /// <summary>
    /// Optional. When set, the overloads that take a RectTransform move it to the caller's
    /// position.
    /// </summary>
    public RectTransform itemTransform;

    private string iconName;
    public string IconName
    {
        get { return iconName; }
        set { SetProperty<string>(ref iconName, value, "IconName"); }
    }

    private string iconBGName;
    public string IconBGName
    {
        get { return iconBGName; }
        set { SetProperty<string>(ref iconBGName, value, "IconBGName"); }
    }

    private string itemName;
    public string ItemName
    {
        get { return itemName; }
        set { SetProperty<string>(ref itemName, value, "ItemName"); }
    }

    private string itemDesc;
    public string ItemDesc
    {
        get { return itemDesc; }
        set { SetProperty<string>(ref itemDesc, value, "ItemDesc"); }
    }

    private bool isShowBG;
    public bool IsShowBG
    {
        get { return isShowBG; }
        set { SetProperty<bool>(ref isShowBG, value, "IsShowBG"); }
    }

    private Vector2 itemOffsetMin;
    public Vector2 ItemOffsetMin
    {
        get { return itemOffsetMin;}
        set { SetProperty<Vector2>(ref itemOffsetMin, value, "ItemOffsetMin"); }
    }

    private Vector2 itemOffsetMax;
    public Vector2 ItemOffsetMax
    {
        get { return itemOffsetMax; }
        set { SetProperty<Vector2>(ref itemOffsetMax, value, "ItemOffsetMax"); }
    }

    public ICommand ExitCommand { get; private set; }

    void Start()
    {
        ExitCommand = new RelayCommand(ExitCurrentPanel);

        // Registers this object under "ItemInfoViewModel" once ExitCommand exists.
        BindUtility.AddSource(this, bindName);
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    private void ExitCurrentPanel()
    {
        MessageBoxManager.Instance.Close("ItemInfoMessageBox", true);
    }

    public void PopItemInfoMessageBox(RewardItemModel item, RectTransform transform)
    {
        // A null item leaves the properties unchanged and opens no box.
        if (item == null)
        {
            return;
        }

        IconName = item.IconName;
        IsShowBG = item.CanUseGlowBg;
        IconBGName = item.IconBGName;
        ItemName = item.Name;
        ItemDesc = item.Desc;

        if(itemTransform != null)
        {
            // Only x and y are copied. The Vector2 turns into a Vector3 with z of 0, so a source
            // at (100, 40, 5) puts the item at (100, 40, 0).
            itemTransform.position = new Vector2(transform.position.x, transform.position.y);
        }

        MessageBoxManager.Instance.Open("ItemInfoMessageBox", new MessageBoxManager.MessageBoxArgs());
    }

    public void PopItemInfoMessageBox(string iconName, string iconBGName, string name, string desc, bool isShowBG)
    {
        IconName = iconName;
        IconBGName = iconBGName;
        ItemName = name;
        ItemDesc = desc;
        IsShowBG = isShowBG;
        MessageBoxManager.Instance.Open("ItemInfoMessageBox", new MessageBoxManager.MessageBoxArgs());
    }

    /// <summary>
    /// Sets only the offsets. The icon, text and background flag stay as the last call left them.
    /// </summary>
    public void PopItemInfoMessageBox(Vector2 offsetMin, Vector2 offsetMax)
    {
        ItemOffsetMin = offsetMin;
        ItemOffsetMax = offsetMax;
        MessageBoxManager.Instance.Open("ItemInfoMessageBox", new MessageBoxManager.MessageBoxArgs());
    }

    /// <summary>
    /// Moves the item and reopens the box with whatever content the earlier calls set.
    /// </summary>
    public void PopItemInfoMessageBox(RectTransform transform)
    {
        if(itemTransform != null)
        {
            itemTransform.position = new Vector2(transform.position.x, transform.position.y);
        }

        MessageBoxManager.Instance.Open("ItemInfoMessageBox", new MessageBoxManager.MessageBoxArgs());
    }
}
