using Gravity.DataBinding;
using Gravity.IxvoVia;

/// <summary>
/// An item as the bag shows it.
/// </summary>
public interface IItem
{
    ItemType ItemType { get; }

    string ItemID { get; }

    string Name { get; }

    string IconName { get; }

    string IconBgName { get; }

    ICommand ClickIconCommand { get; set; }
}
