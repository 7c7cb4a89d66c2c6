/*
 * Holds a hint's icon name and number as bindable properties, plus a public Timer built from the
 * given duration.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

public class MenuHint : BindableObject {
    private string iconName;
    private int number;
    public Timer timer;

    public MenuHint(float duration) {
        this.timer = new Timer(duration, false);
    }

    public string IconName {
        get { return iconName; }
        set { SetProperty(ref iconName, value, "IconName"); }
    }

    public int Number {
        get { return number; }
        set { SetProperty(ref number, value, "Number"); }
    }
}
