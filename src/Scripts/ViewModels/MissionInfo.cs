/*
 * Bindable mission record with an icon, title, description and three scores; each setter raises a
 * change notification through SetProperty.
 */
using Gravity.DataBinding;

public class MissionInfo : BindableObject {
    private string goalIcon;
    private string mission;
    private string description;
    /// <summary>
    /// ScoreA, ScoreB and ScoreC are independent ints, and no ordering or range between them is
    /// enforced here.
    /// </summary>
    private int scoreA;
    private int scoreB;
    private int scoreC;

    public MissionInfo() {
    }

    public string Mission {
        get { return mission; }
        set { SetProperty(ref mission, value, "Mission"); }
    }

    public string GoalIcon {
        get { return goalIcon; }
        set { SetProperty(ref goalIcon, value, "GoalIcon"); }
    }

    public string Description {
        get { return description; }
        set { SetProperty(ref description, value, "Description"); }
    }

    public int ScoreA {
        get { return scoreA; }
        set { SetProperty(ref scoreA, value, "ScoreA"); }
    }

    public int ScoreB {
        get { return scoreB; }
        set { SetProperty(ref scoreB, value, "ScoreB"); }
    }

    public int ScoreC {
        get { return scoreC; }
        set { SetProperty(ref scoreC, value, "ScoreC"); }
    }
}
