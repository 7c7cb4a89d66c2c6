/*
 * Ad configuration rows: each ad item with its category, display text, optional daily view cap and
 * rewards; and the total payment that removes ads.
 */
using System.Collections.Generic;

namespace Gravity.IxvoVia
{
    //广告
    public class AdvertisementItem
    {
        public string ItemID;
        public AdCategory Category;
        public string IconName;
        public string Desc;
        public bool EnableShow;
        //是否限制每日观看次数
        public bool EnableDailyCount;
        public int DailyCount;
        public List<Reward> RewardItems;
    }

    //去广告: 累计付费达到目标
    public class RemoveAdsItem
    {
        public int TargetPayment;
    }
}
