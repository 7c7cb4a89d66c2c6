/*
 * Read-only pairing of an item's ItemType with its string ItemID.
 */
namespace Gravity.IxvoVia
{
    public interface IItemData
    {
        ItemType ItemType { get; }
        string ItemID { get; }
    }
}
