/*
 * Holds a maximum and a minimum Vector2 offset as bindable properties that notify views through
 * SetProperty when reassigned.
 */
using Gravity.DataBinding;
using UnityEngine;

public class RectTransformItem : BindableObject {
    private Vector2 offsetMax;
    private Vector2 offsetMin;

    public Vector2 OffsetMax {
        get { return offsetMax; }
        set { SetProperty(ref offsetMax, value, "OffsetMax"); }
    }

    public Vector2 OffsetMin {
        get { return offsetMin; }
        set { SetProperty(ref offsetMin, value, "OffsetMin"); }
    }
}
