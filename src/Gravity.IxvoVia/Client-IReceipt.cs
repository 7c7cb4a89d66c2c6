/*
 * Read-only purchase receipt with product ID, vendor, currency code, numeric price and a
 * preformatted price string.
 */
namespace Gravity.IxvoVia
{
    public interface IReceipt
    {
        string CurrencyCode { get; }
        string FormattedPrice { get; }
        double Price { get; }
        string ProductID { get; }
        string Vendor { get; }
    }
}
