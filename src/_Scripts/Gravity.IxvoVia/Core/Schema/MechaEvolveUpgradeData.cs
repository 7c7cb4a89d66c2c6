/*
 * Holds a mecha's evolution table: the top evolution level, attack IDs, per-step currency and
 * fragment costs, and a one-time final evolve price kept in general and iOS variants.
 */
using System.Collections.Generic;
using UnityEngine;
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
	//进化数据
    public class MechaEvolveUpgradeData
    {
        //最大进阶等级
        [DisplayName("最大进化等级")]
        public int MaxStarLevel;
        //通用花费
        [DisplayName("通用终极进化花费")]
        public Payment GeneralFinalEvolvePayment;
        //IOS花费
        [DisplayName("IOS终极进化花费")]
        public Payment IOSFinalEvolvePayment;
        //攻击方式
        [DisplayName("攻击方式ID")]
        public List<string> AttackIDs;
        //花费
        [DisplayName("进化消耗货币")]
        public List<Payment> CostColumn;
        //进阶道具
        [DisplayName("进化碎片消耗")]
        public List<MechaEvolveCosts> CostFramentColumn;

        #region IItemData
        public string ItemID { get; set; }
        #endregion

        /// <summary>
        /// Returns the general price only; IOSFinalEvolvePayment is not read by this property.
        /// </summary>
        internal Payment FinalEvolvePayment
        {
            get
            {
                return GeneralFinalEvolvePayment;
            }
        }
    }
    /// <summary>
    /// Wraps one list of fragment costs, so CostFramentColumn is a list of lists, with one group
    /// per entry.
    /// </summary>
    public class MechaEvolveCosts
    {
        public List<MechaFragment> Costs;
    }
}
