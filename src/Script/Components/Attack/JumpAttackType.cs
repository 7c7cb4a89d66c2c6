/// <summary>
/// The kind of jump attack an Indicator's target takes.
/// </summary>
public enum JumpAttackType
{
    None = 0,
}
