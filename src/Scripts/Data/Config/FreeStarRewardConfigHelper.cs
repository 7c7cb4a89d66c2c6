/*
 * Indexes free star reward rows by their StarID, not by a row ID, on the first read of Instance,
 * and fetches one row per star value. The full table is read from ConfigLoader.Config whenever it
 * is requested.
 */
using gamedef;
using System.Collections.Generic;
using UnityEngine;

public class FreeStarRewardConfigHelper
{
    public static FreeStarRewardConfigHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FreeStarRewardConfigHelper();
                instance.Init();
            }
            return instance;
        }
    }

    private static FreeStarRewardConfigHelper instance;

    private Dictionary<int, FreeStarRewardDefine> dic = new Dictionary<int, FreeStarRewardDefine>();

    private FreeStarRewardConfigHelper()
    {
    }

    private void Init()
    {
        if (ConfigLoader.Config == null) return;

        FreeStarRewardFile confiItem = ConfigLoader.Config.FreeStarReward;
        foreach (var item in confiItem.Property)
        {
            // Rows are keyed by StarID; a repeated StarID keeps its first row.
            if (!dic.ContainsKey(item.StarID))
                dic.Add(item.StarID, item);
        }
    }

    public FreeStarRewardFile GetFreeStarRewardData()
    {
        if (ConfigLoader.Config == null) return null;

        // Reads the live config each call instead of the index.
        FreeStarRewardFile confiItem = ConfigLoader.Config.FreeStarReward;
        return confiItem;
    }

    public FreeStarRewardDefine Get(int id)
    {
        FreeStarRewardDefine lists;
        // A StarID with no row yields null.
        if (dic.TryGetValue(id, out lists))
        {
            return lists;
        }
        return null;
    }
}
