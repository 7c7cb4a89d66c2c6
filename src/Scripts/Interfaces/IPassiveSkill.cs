/// <summary>
/// Marks a character skill that works by itself, without the player's input.
/// </summary>
public interface IPassiveSkill
{
}
