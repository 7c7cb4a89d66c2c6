/*
 * Describes a shop entry: its category, type, currency, general and iOS prices, the item it sells,
 * a product ID and shop points.
 */
using System;

using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class ShopItemData
    {

        [DisplayName("商品分类")]
        public ShopCategory Category;
        [DisplayName("类型")]
        public ShopType Type;
        [DisplayName("货币类型")]
        public CurrencyType Currency;
        [DisplayName("通用售价")]
        public decimal GeneralPrice;
        [DisplayName("IOS售价")]
        public decimal IosPrice;
        [DisplayName("物品引用")]
        public ItemReferenceData ItemRef;
        public string ProductID;
        public int ShopPoint;

        /// <summary>
        /// Returns GeneralPrice only; IosPrice is not read here.
        /// </summary>
        internal decimal Price
        {
            get
            {
                return GeneralPrice;
            }
        }
        /// <summary>
        /// The decimal-to-int cast truncates toward zero, so 4.99 gives 4 and -1.5 gives -1; a
        /// price outside the int range throws OverflowException.
        /// </summary>
        internal int IntPrice
        {
            get
            {
                return (int)this.Price;
            }
        }
    }
}
