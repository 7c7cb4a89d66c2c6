/*
 * Bindable player summary holding name, level, title, experience, stamina, coin, diamond and head
 * icon; every setter raises a change notification through SetProperty.
 */
using Gravity.DataBinding;

public class PlayerInfo : BindableObject {
    private string name;
    /// <summary>
    /// Values are stored as given; nothing here checks ranges, so a negative coin or stamina value
    /// is kept as is.
    /// </summary>
    private int level;
    private string title;
    private int experience;
    private int stamina;
    private int coin;
    private int diamond;
    private string headIcon;

    public PlayerInfo() {
    }

    public string Name {
        get { return name; }
        set { SetProperty(ref name, value, "Name"); }
    }

    public int Level {
        get { return level; }
        set { SetProperty(ref level, value, "Level"); }
    }

    public string Title {
        get { return title; }
        set { SetProperty(ref title, value, "Title"); }
    }

    public int Experience {
        get { return experience; }
        set { SetProperty(ref experience, value, "Experience"); }
    }

    public int Stamina {
        get { return stamina; }
        set { SetProperty(ref stamina, value, "Stamina"); }
    }

    public int Coin {
        get { return coin; }
        set { SetProperty(ref coin, value, "Coin"); }
    }

    public int Diamond {
        get { return diamond; }
        set { SetProperty(ref diamond, value, "Diamond"); }
    }

    public string HeadIcon {
        get { return headIcon; }
        set { SetProperty(ref headIcon, value, "HeadIcon"); }
    }
}
