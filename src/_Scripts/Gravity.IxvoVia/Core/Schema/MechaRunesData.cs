/*
 * Holds a mecha's runes table: the level cap, skill icon and name, per-level currency and
 * rune-stone costs, and per-level effects. It also keeps a final runes price in general and iOS
 * variants. MechaFragment pairs a fragment ID with a price.
 */
using System.Collections.Generic;
using UnityEngine;
using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia 
{   //附魔相关数据
    public class MechaRunesData
    {
        //最大魔
        [DisplayName("最大附魔")]
        public int MaxRunesLevel;
        //附魔技能isconName
        [DisplayName("技能Icon")]
        public string IconName;
        //附魔技能name
        [DisplayName("技能名")]
        public string Name;
        //各级所需花费
        [DisplayName("升级花费")]
        public List<Payment> CostColumn;
        [DisplayName("通用终极进化花费")]
        public Payment GeneralFinalRunesPayment;
        [DisplayName("Ios终极进化花费")]
        public Payment IosFinalRunesPayment;
        //附魔石信息
        [DisplayName("附魔石花费")]
        public List<MechaFragment> CostFragmentColumn;
        //附魔具体效果
        [DisplayName("附魔效果")]
        public List<MechaRunesEffect> MechaRunesEffect;
        #region IItemData
        public string ItemID { get; set; }
        #endregion

        /// <summary>
        /// Returns the general price only; IosFinalRunesPayment is not read by this property.
        /// </summary>
        internal Payment FinalRunesPayment
        {
            get
            {
                return GeneralFinalRunesPayment;
            }
        }

       
    }
    //魔石数据
    public class MechaFragment
    {
        public string ItemID;
        public int Price;
    }
}
