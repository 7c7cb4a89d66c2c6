/*
 * Fourteen item kinds numbered 0 to 13, with None at 0. IItemData and several IServerService item
 * calls take this type.
 */
namespace Gravity.IxvoVia
{
    public enum ItemType
    {
        None,
        Currency,
        Heart,
        Character,
        PowerUpItem,
        PickUpItem,
        Mecha,
        Pet,
        Fragment,
        Gachabox,
        Package,
        FeatureUnlock,
        SpecialItem,
        Weapon,
    }
}
