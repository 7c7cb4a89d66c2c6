using System.Collections.Generic;
using Gravity.IxvoVia;
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// Vip配置数据
    /// </summary>
    public class VipData
    {
        /// <summary>
        /// Vip等级
        /// </summary>
        [DisplayName("VIP等级")]
        public int VipLevel;
        /// <summary>
        /// 等级Icon
        /// </summary>
        [DisplayName("Icon")]
        public string VipIcon;
        /// <summary>
        /// Vip 文字描述
        /// </summary>
        public string VipTitle;

        /// <summary>
        /// Vip描述
        /// </summary>
        [DisplayName("描述")]
        public string Description;
        /// <summary>
        /// KPI任务类型，
        /// </summary>
        [DisplayName("KPI类型")]
        public KPIType Type;
        /// <summary>
        /// 目标数值
        /// </summary>
        [DisplayName("目标数值")]
        public int TargetValue;

        /// <summary>
        /// The shop package ID is an int while ForeverPackageID is a string, so the two IDs cannot
        /// be swapped.
        /// </summary>
        [DisplayName("福利包商店ID")]
        public int ShopPackageID;

        /// <summary>
        /// 永久特权礼包
        /// </summary>
        [DisplayName("永久特权礼包ID")]
        public string ForeverPackageID;

        /// <summary>
        /// DailyRewards stays null if the row never sets it.
        /// </summary>
        [DisplayName("每日奖励列表")]
        public List<Reward> DailyRewards;
    }
}
