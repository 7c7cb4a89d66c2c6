/*
 * Describes a fragment item: its type, grade, display texts, sell price, the experience it gives
 * as food, the rate at which it trades for another fragment, and where it can be obtained.
 */
using System.Collections.Generic;

namespace Gravity.IxvoVia
{
    //碎片
    public class FragmentItemData : IItemData
    {
        public FragmentType Type;
        /// <summary>
        /// The grade is typed as MechaSlot.
        /// </summary>
        public MechaSlot Grade;

        #region Display
        public string IconName;
        public string IconBGName;
        public string Name;
        public string Description;
        public string BagDesc;
        #endregion

        public int SellPrice;
        //作为宠物食物提供的经验
        public ExpProvideData ExpProvideData;
        //兑换成其他碎片的比例
        public ExchangeRate FragmentExchangeRate;
        //获取途径
        public List<string> Ways;

        #region IItemData
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
        #endregion
    }

    public class ExpProvideData
    {
        public int Exp;
        public int Price;
    }

    public class ExchangeRate
    {
        public string FragmentID;
        /// <summary>
        /// A float, so the exchange ratio may be fractional.
        /// </summary>
        public float Rate;
    }
}
