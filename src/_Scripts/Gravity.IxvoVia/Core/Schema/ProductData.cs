/*
 * Records for billed products: per-store IDs, name, a decimal price and a reference to the granted
 * item's type and numeric ID. IAPData wraps one IItemData.
 */
namespace Gravity.IxvoVia
{
    //计费商品
    public class ProductData
    {
        public string productID;
        public string ckProductID;
        public string iosProductID;
        public int iosProductIndex;
        public string name;
        public decimal price;
        public ProductDataRef itemRef;
    }

    public class ProductDataRef
    {
        public ProductType Type;
        public int ItemID;
    }

    //应用内购买
    public class IAPData
    {
        public IItemData Item;
    }
}
