/*
 * Three ways to apply a KPI value, Add, Overwrite and OverTop, numbered 0 to 2.
 */
namespace Gravity.IxvoVia
{
    public enum KPIValueOperation
    {
        Add,
        Overwrite,
        OverTop,
    }
}
