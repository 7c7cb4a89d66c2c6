/*
 * Plain bindable record of a friend's name, icon, score and rank, with each setter raising a
 * change through SetProperty.
 */
using Gravity.DataBinding;

public class FriendItem : BindableObject
{
    private string name;
    private string icon;
    private long score;
    private long rank;

    public string Name
    {
        get { return name; }
        set { SetProperty(ref name, value); }
    }

    public string Icon
    {
        get
        {
            // A null or empty icon falls back to the default avatar name, so views always get a
            // sprite name.
            if (string.IsNullOrEmpty(icon))
                return "icon_Character_Avatar_1";
            return icon;
        }
        set { SetProperty(ref icon, value); }
    }

    public long Score
    {
        get { return score; }
        set { SetProperty(ref score, value); }
    }

    public long Rank
    {
        get { return rank; }
        set { SetProperty(ref rank, value); }
    }
}
