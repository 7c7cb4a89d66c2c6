/*
 * Holds revive pricing: an integer ItemID, general and iOS payments, and a product ID.
 */
using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia
{   
    public class ReviveItemData 
    {
        public int ItemID;
        [DisplayName("通用消耗货币")]
        public Payment GeneralItemPayment;
        [DisplayName("IOS消耗货币")]
        public Payment IOSItemPayment;
        public string ProductID;

        /// <summary>
        /// Returns the general payment only; IOSItemPayment is not read here.
        /// </summary>
        internal Payment ItemPayment
        {
            get
            {
                return GeneralItemPayment;
            }
        }
    }
}
