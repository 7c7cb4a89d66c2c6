using Gravity.IxvoVia;

/// <summary>
/// A character or mecha as the reward box shows a new one.
/// </summary>
public interface IGrowthUpItemModel
{
    ItemType ModelItemType { get; }

    string GradeImageName { get; }

    string Name { get; }

    string AssetName { get; }
}
