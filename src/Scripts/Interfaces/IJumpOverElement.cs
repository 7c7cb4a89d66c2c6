/// <summary>
/// An element the player may jump over.
/// </summary>
public interface IJumpOverElement
{
    bool CanJumpOver { get; }
}
