/*
 * A price is a currency type with an amount: a whole number, or a float for rates.
 */
namespace Gravity.IxvoVia
{
    //价格: 货币类型和数量
    public class Payment
    {
        public CurrencyType Currency;
        public int Price;
    }

    //按单位计的价格(如每分钟)
    public class FloatPayment
    {
        public CurrencyType Currency;
        public float Price;
    }
}
