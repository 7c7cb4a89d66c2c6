/// <summary>
/// A mission as the mission lists show it, with the way to its target menu.
/// </summary>
public interface IMissionItemModel
{
    bool IsDone { get; }

    CollectWayItemModel NestWayItem { get; }
}
