/*
 * Bindable description of one minion: category, name, text, icon, star count, selection and equip
 * flags, and two commands. Every setter goes through SetProperty so bound views update. Nothing
 * here ties Selected to Equipped or limits StarNumber.
 */
using Gravity.DataBinding;

public class MinionItem : BindableObject {
    public enum Category {
        Dave,
        Carl,
        Jerry
    }

    private Category minionCategory;
    private string name;
    private string description;
    private string iconName;
    private int starNumber;
    private bool selected;
    private bool equipped;

    /// <summary>
    /// Both commands start null and are never assigned in this class, so the owner must set them.
    /// </summary>
    private ICommand selectCommand;
    private ICommand equipCommand;

    public MinionItem() {
    }

    public Category MinionCategory {
        get { return minionCategory; }
        set { SetProperty(ref minionCategory, value, "MinionCategory"); }
    }

    public string Name {
        get { return name; }
        set { SetProperty(ref name, value, "Name"); }
    }

    public string Description {
        get { return description; }
        set { SetProperty(ref description, value, "Description"); }
    }

    public string IconName {
        get { return iconName; }
        set { SetProperty(ref iconName, value, "IconName"); }
    }

    public int StarNumber {
        get { return starNumber; }
        set { SetProperty(ref starNumber, value, "StarNumber"); }
    }

    public bool Selected {
        get { return selected; }
        set { SetProperty(ref selected, value, "Selected"); }
    }

    public bool Equipped {
        get { return equipped; }
        set { SetProperty(ref equipped, value, "Equipped"); }
    }

    public ICommand SelectCommand {
        get { return selectCommand; }
        set { SetProperty(ref selectCommand, value, "SelectCommand"); }
    }

    public ICommand EquipCommand {
        get { return equipCommand; }
        set { SetProperty(ref equipCommand, value, "EquipCommand"); }
    }
}
