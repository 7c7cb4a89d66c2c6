/// <summary>
/// An enemy that the spawner lets move and switch lanes.
/// </summary>
public interface IMoveable
{
    bool CanMove { set; }

    EenemySwitchDirection SwitchLane { set; }

    bool IsMoving { get; }
}
