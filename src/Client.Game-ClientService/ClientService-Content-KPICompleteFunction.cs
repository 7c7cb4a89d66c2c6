/*
 * Eight comparison modes, Never through Always, numbered 0 to 7 in declared order.
 */
namespace Gravity.IxvoVia
{
    public enum KPICompleteFunction
    {
        Never,
        Less,
        LessEqual,
        Greater,
        GreaterEqual,
        Equal,
        NotEqual,
        Always,
    }
}
