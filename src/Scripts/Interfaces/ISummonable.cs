/// <summary>
/// Marks an enemy that a boss can summon.
/// </summary>
public interface ISummonable
{
}
