namespace Gravity.IxvoVia
{
    //体力
    public class HeartItemData : IItemData
    {
        public int Amount;
        //附赠的体力ID
        public string Extra;

        #region Display
        public string IconName;
        public string Name;
        public string Description;
        #endregion

        #region IItemData
        /// <summary>
        /// Properties, as in CurrencyItemData, since an interface cannot declare fields.
        /// </summary>
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
        #endregion
    }
}
