/// <summary>
/// Counter input modes: slide, click, click with a counter zone, or multi-touch.
/// </summary>
public enum CounterInputType
{
    Slide,
    Click,
    ClickAndCounterZone,
    MultipleTouch,
}
