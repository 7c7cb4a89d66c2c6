/*
 * Holds popup settings: rewards per star count, one PopupData per channel with a trigger
 * condition, a daily limit and weighted Config entries, and a per-channel MenuConfig.
 * PopupDataConfig turns a list of Configs into running weight totals once, in its constructor.
 * DrawItem then returns the config whose range of those totals contains a given number.
 */
using System.Collections.Generic;
using Gravity.IxvoVia;
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class FreePopUpData
    {
        [DisplayName("星级")]
        public int StarNumber;
        [DisplayName("奖励")]
        public List<Reward> RewardList;
    }

    public class PopupData
    {
        public class Config
        {
            public string Name;
            public int Weight;
            public PopupCloseButtonType CloseButton;
            public PopupBuyButtonType BuyButton;
        }
        [DisplayName("渠道ID")]
        public string ChannelID;
        [DisplayName("启用")]
        public bool Enabled;
        [DisplayName("触发条件")]
        public PopupCondition Condition;
        /// <summary>
        /// A daily limit stored as a plain int. Counting against it is not done in this class.
        /// </summary>
        [DisplayName("每日触发上限")]
        public int MaxCount;
        /// <summary>
        /// This field has no DisplayName label. Each entry's Weight sets its share of a draw in
        /// PopupDataConfig.
        /// </summary>
        public List<Config> Configs;
    }

    /// <summary>
    /// 主菜单配置
    /// </summary>
    public class MenuConfig
    {
        [DisplayName("渠道ID")]
        public string ChannelID;
        [DisplayName("启用快速购买")]
        public bool EnableQuickPay;
    }

    public class PopupDataConfig
    {
        public class DataItem
        {
            public PopupData.Config config;
            /// <summary>
            /// The running total of weights up to and including this item, set by the
            /// PopupDataConfig constructor. It is declared as float, while the summed total is an
            /// int.
            /// </summary>
            public float TotalWeight;

            public DataItem(PopupData.Config config)
            {
                this.config = config;
            }
        }

        private List<DataItem> items;
        private int totalWeight = 0;

        /// <summary>
        /// Builds the items in list order, then walks them adding up Weight, so each item stores
        /// the total through itself. For example, weights 3, 5 and 2 give totals 3, 8 and 10, and
        /// TotalWeight is 10. An empty list gives a TotalWeight of 0, and a null list throws in the
        /// first foreach.
        /// </summary>
        public PopupDataConfig(List<PopupData.Config> list)
        {
            items = new List<DataItem>();
            foreach (var v in list)
            {
                DataItem item = new DataItem(v);
                items.Add(item);
            }
            totalWeight = 0;
            foreach (var item in items)
            {
                totalWeight += item.config.Weight;
                item.TotalWeight = totalWeight;
            }
        }

        public int TotalWeight
        {
            get { return totalWeight; }
        }

        /// <summary>
        /// Returns the first item whose running total is greater than frequency. With weights 3, 5
        /// and 2, values 0 to 2 pick the first config, 3 to 7 the second and 8 to 9 the third. A
        /// zero-weight config has the same total as the one before it, so a frequency of 0 or more
        /// never picks it, while a negative frequency picks the first item.
        /// </summary>
        public PopupData.Config DrawItem(int frequency)
        {
            foreach (var v in items)
            {
                if (frequency < v.TotalWeight)
                {
                    return v.config;
                }
            }
            // Reached when frequency is at least TotalWeight or there are no items, so the caller
            // gets null instead of a config.
            return null;
        }
    }
}
