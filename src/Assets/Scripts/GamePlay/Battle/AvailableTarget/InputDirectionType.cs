/// <summary>
/// The direction of the player's attack input.
/// </summary>
public enum InputDirectionType
{
    Jump = 0,
    Left = 1,
    Right = 2,
    Down = 3,
}
