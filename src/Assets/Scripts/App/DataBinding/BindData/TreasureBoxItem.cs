/*
 * Bindable view data for one treasure box: its name, its icon, its opened flag and the command run
 * when it is clicked, with each setter passing its own property name to SetProperty.
 */
using Gravity.DataBinding;

public class TreasureBoxItem : BindableObject
{
    private string name;
    private string icon;
    private bool isOpened;
    private ICommand clickBoxItem;

    public string Name
    {
        get { return name; }
        set { SetProperty(ref this.name, value, "Name"); }
    }

    public string Icon
    {
        get { return icon; }
        set { SetProperty(ref this.icon, value, "Icon"); }
    }

    public ICommand ClickBoxItem
    {
        get { return clickBoxItem; }
        set { SetProperty(ref this.clickBoxItem, value, "ClickBoxItem"); }
    }

    public bool IsOpened
    {
        get { return isOpened; }
        set { SetProperty(ref this.isOpened, value, "IsOpened"); }
    }
}
