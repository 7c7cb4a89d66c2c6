/*
 * Eleven KPI subject categories, Game through Mecha, numbered 0 to 10 in declared order.
 */
namespace Gravity.IxvoVia
{
    public enum KPICategory
    {
        Game,
        Level,
        Character,
        Pet,
        Weapon,
        Equipment,
        Fragment,
        Gachabox,
        Shop,
        Player,
        Mecha,
    }
}
