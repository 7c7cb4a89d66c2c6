/*
 * Indexes daily reward rows by integer ID once, on first use of Instance, and returns single rows
 * from that index. The full table comes from ConfigLoader.Config on each call to GetDailyRewards.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardsConfigHelper
{
    public static DailyRewardsConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DailyRewardsConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static DailyRewardsConfigHelper instance;

    private Dictionary<int, DailyRewardsDefine> dic = new Dictionary<int, DailyRewardsDefine>();

    private DailyRewardsConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        DailyRewardsFile confiItem = ConfigLoader.Config.DailyRewards;
        foreach (var item in confiItem.Property)
        {
            // Only the first row for a repeated ID is kept.
            if (!dic.ContainsKey(item.ID))
                dic.Add(item.ID, item);
        }
    }

    public DailyRewardsFile GetDailyRewards()
    {
        if (ConfigLoader.Config == null) return null;

        // Reads the current config rather than the index built in Init.
        DailyRewardsFile confiItem = ConfigLoader.Config.DailyRewards;
        return confiItem;
    }

    public DailyRewardsDefine Get(int id)
    {
        DailyRewardsDefine lists;
        // An ID with no row gives null.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
