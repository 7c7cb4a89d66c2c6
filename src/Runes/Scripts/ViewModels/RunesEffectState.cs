/// <summary>
/// How a runes effect stands for the mecha: not reached, owned now, or the next one.
/// </summary>
public enum RunesEffectState
{
    Locked = 0,
    CurrentOwn = 1,
    NextEffect = 2,
}
