namespace Gravity.IxvoVia
{
    //货币
    public class CurrencyItemData : IItemData
    {
        public CurrencyType CurrencyType;
        public int Amount;
        //附赠的货币ID
        public string Extra;

        #region Display
        public string IconName;
        public string Name;
        public string Description;
        #endregion

        #region IItemData
        /// <summary>
        /// Properties rather than fields like the rest, since an interface cannot declare fields.
        /// </summary>
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
        #endregion
    }
}
